/*
 * A WinForms list form for refund and exchange documents. It loads a page of rows from the order
 * service into a DevExpress grid, keeps rows checked across reloads, and shows details for the
 * focused row in an embedded XtraOrderBase panel, whose tabs show head and body data or the
 * operation log. Ribbon buttons are dispatched by item name to handlers that read the checked
 * rows' id and pubts values, apply platform and status rules, and post them to HTTP services
 * through PubFuncYH, CommonActionHttp or batched ThreadPoolInvoke calls. Several actions open a
 * dialog first and park the selection in fields (_ids, _tmppara, _failCount, _errMsg,
 * RefundmatchParams), which the dialog's callback reads later, so the selection step must run
 * before that callback. Many completed actions end with RefreshData to reload the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.Portal.Refund;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{

    /// <summary>
    /// The card type passed to the constructor selects which refund list this form serves, and many
    /// handlers below branch on it through _enumcardType (for example converttm, deletetm,
    /// execchange, billQuery and the ship-detail types). Grid access goes through inherited members
    /// such as gridVch_list and gridControl1.
    /// </summary>
    public class FrmRefundList : FrmListBase
    {
        /// <summary>
        /// Copy of the loaded page, taken with DefaultView.ToTable and named "total"; listTable is
        /// derived from it.
        /// </summary>
        private DataTable totalTable;
        /// <summary>
        /// The table bound to the grid by the previous load. LoadData reads its selcol flags before
        /// replacing it, which is how checked rows survive a reload or a page change.
        /// </summary>
        private DataTable listTable;

        /// <summary>
        /// Rebuilt on every LoadData call; its "list" table becomes the grid's DataSource.
        /// </summary>
        private DataSet ds;
        /// <summary>
        /// Last tab page picked in the detail panel, other than page 5. Tab_SelectedPageChanged
        /// restores it when page 5 is picked, and a focused-row change uses it to choose between
        /// loading head/body (0) and the operation log (3).
        /// </summary>
        private int _tabIndex;
        /// <summary>
        /// Column names read from list rows. Requests pair id with pubts in dictionaries keyed by
        /// id, e.g. {"12": "&lt;pubts of row 12&gt;"}.
        /// </summary>
        private const string Field_AutoID = "id";
        private const string Field_Tid = "tid";
        private const string Field_Ufts = "pubts";
        private const string Field_IsClosed = "isClosed";
        private const string Field_Auditer = "cAuditer";
        private const string Field_plat = "plat";
        private const string Field_sysStatus = "sys_status";
        private const string Field_Auditing = "isAuditing";
        private const string Field_bDailyRpt = "bsalerpt";
        private const string Field_inboundStatus = "inbound_status";

        /// <summary>
        /// Ids of checked rows that LoadData collects from the previous listTable. Several action
        /// methods declare a local list with the same name, which hides this field inside them.
        /// </summary>
        private List<string> checkIds;

        /// <summary>
        /// Wait message used by the batch request methods and their result handler; the single-call
        /// actions use _loading from the base form instead.
        /// </summary>
        private WaitForm_SetDescription.Loading loadingShow;

        /// <summary>
        /// Head and body tables from the last refundmatch reply. They are kept so
        /// FrmRefundOnEventSaveColRefresfVoucher can rebuild the match dialog after a column-layout
        /// save.
        /// </summary>
        DataTable _dtHead = null;
        DataTable _dtBody = null;
        /// <summary>
        /// id → pubts of the row sent by Refundmatch. FrmRefund_EventMatchRefundOrderHandle posts
        /// it with the save, so Refundmatch must have filled it first.
        /// </summary>
        Dictionary<string, string> RefundmatchParams = null;
        /// <summary>
        /// Selection handed from Refusemoney, Agreegoods and Refusegoods to the callbacks of the
        /// dialogs they open. Each of these actions sets _ids and _tmppara just before its dialog
        /// opens. Only Refusemoney sets _failCount and _errMsg.
        /// </summary>
        private List<string> _ids;
        private int _failCount;
        private Dictionary<string, string> _tmppara;
        private string _errMsg;
        /// <summary>
        /// Id of the most recently requested head/body load. Only a reply for this id is bound.
        /// </summary>
        private volatile string _bindId;

        /// <summary>
        /// Designer container; InitializeComponent creates it empty and Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// _uOrderBase is created during this constructor by InitTableBody, and the later focus and
        /// tab handlers use it.
        /// </summary>
        public FrmRefundList(enumCardType cardType) : base(cardType)
        {
            InitializeComponent();

            // Bound to this form; RequestHttpService and the batch result handler show and hide
            // it.
            loadingShow = new WaitForm_SetDescription.Loading(this);

            checkIds = new List<string>();
            
            // CheckForIllegalCrossThreadCalls is static, so this turns off the WinForms
            // cross-thread check for every control in the process. Task.Run workers below call
            // CloseWaitDailog from pool threads.
            Control.CheckForIllegalCrossThreadCalls = false;
            //订单基本模块
            InitTableBody();
            
            //GridView复制功能
            GridViewSelItemHelper.setCopy(gridControl1, gridVch_list);
        }


        #region 表头表体
        /// <summary>
        /// 初始化表体
        /// </summary>
        private void InitTableBody()
        {
            // The refund body column layout is cached as XML under SelectFieldInfo. Its key is the
            // refund body group name + RefundVoucherBillnum + the card type name, e.g. group "G",
            // billnum "B" and card type converttm give "GBconverttm".
            DataSet _mainBodyDicDs = new DataSet();
            List<string> bodyList = ConstClass.GetBodyList(EnumTrade, _enumcardType);


            DataTable refundDs = new DataTable();
            refundDs = CardFormFunc.ReadXml(ConstClass.GetRefundBodyList(_enumcardType) + RefundVoucherBillnum + _enumcardType.ToString(), "\\SelectFieldInfo\\");
            // No cached rows means the layout is fetched from the server, split into tables by
            // SetColData, renamed to the cache key and written back, so later opens read the file
            // instead.
            if (refundDs.Rows.Count == 0)
            {
                List<string> groups = new List<string>() { ConstClass.GetRefundBodyList(_enumcardType) };//退换货body
                string refundJsonStr = PubFuncYH.OmsGetViewRetrunJson(RefundVoucherBillnum);
                SetColData s1 = new SetColData(refundJsonStr);
                _mainBodyDicDs = s1.GetBodyCloSet(groups);
                foreach (string str in groups)
                {
                    refundDs = _mainBodyDicDs.Tables[str];
                    refundDs.TableName = str + RefundVoucherBillnum + _enumcardType.ToString();
                    CardFormFunc.WriteXml(str + RefundVoucherBillnum + _enumcardType.ToString(), "\\SelectFieldInfo\\", refundDs);
                }
            }
            else
            {
                // A DataTable can belong to only one DataSet at a time, so a copy of the read
                // table is added.
                _mainBodyDicDs.Tables.Add(refundDs.Copy());
            }

            //表体操作设置
            DataTable tableBodyOperate = CardFormFunc.ReadXml("ec_tradeorder_body_page_operation_data", "\\ConfigFiles\\");
            tableBodyOperate.TableName = "ec_tradeorder_body_page_operation_data";

            _mainBodyDicDs.Tables.Add(tableBodyOperate);

            // The body list from ConstClass is extended with the names of both tables just put
            // into _mainBodyDicDs, and both go to XtraOrderBase together.
            bodyList.Add("ec_tradeorder_body_page_operation_data");
            bodyList.Add(ConstClass.GetRefundBodyList(_enumcardType));

            // Each call builds a new XtraOrderBase and swaps it into the panel, so a
            // column-settings change through OrderColSet rebuilds the whole detail panel and its
            // tab event hookups.
            _uOrderBase = new XtraOrderBase(_mainBodyDicDs, _enumcardType, bodyList);
            _uOrderBase.tab_click_event += new XtraOrderBase.tab_click(Tab_Click);

            _uOrderBase.tab_SelectedPageChanged_event += new XtraOrderBase.tab_SelectedPageChanged(Tab_SelectedPageChanged);

            _uOrderBase.Dock = DockStyle.Fill;
            _uOrderBase.Visible = true;
            // Removes the previous detail panel before the new one is added.
            panelControl1.Controls.Clear();
            panelControl1.Controls.Add(_uOrderBase);
        }

        #endregion

        #region 表体页签

        /// <summary>
        /// Page index 5 acts as a button: picking it switches back to the page held in _tabIndex
        /// and opens the column settings dialog. Entering page 3 reloads the operation log for the
        /// focused row.
        /// </summary>
        void Tab_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {

            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 5)
            {
                ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex = _tabIndex;
                OrderColSet();
            }
            // Read after the restore above, so picking page 5 leaves _tabIndex at the page shown
            // before it.
            _tabIndex = ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex;

            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 3)
            {
                RefreshOperation();
            }
        }

        /// <summary>
        /// Runs the same page-5 redirect for tab clicks.
        /// </summary>
        void Tab_Click(object sender, EventArgs e)
        {



            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 5)
            {
                ((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex = _tabIndex;
                OrderColSet();
            }


            if (((DevExpress.XtraTab.XtraTabControl)sender).SelectedTabPageIndex == 1)
            {
            }
        }


        /// <summary>
        /// Base-page columns come from local XML, with a fallback to the server's list columns when
        /// the file has no rows. They are bound with the focused row, which is null when no row is
        /// focused.
        /// </summary>
        private void RefreshBaseInfo()
        {
            DataTable dtBaseCols = CardFormFunc.ReadXml("ec_tradeorder_base_page_base_data", "\\ConfigFiles\\");

            if (dtBaseCols.Rows.Count == 0)
            {
                string jsonStr = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(EnumTrade, _enumcardType));
                OmsListCloum omsCol = new OmsListCloum(jsonStr);
                dtBaseCols = omsCol.GetListColums();
            }

            DataRow drFocused = gridVch_list.GetFocusedDataRow();
            _uOrderBase.BindBase(dtBaseCols, drFocused);
        }

        /// <summary>
        /// For converttm and deletetm this loads head/body data on a worker thread through bindctr
        /// instead of the log, and returns. Setting _bindId first makes any reply for an earlier
        /// row be dropped.
        /// </summary>
        protected override void RefreshOperation()
        {
            if (this._enumcardType == enumCardType.converttm || this._enumcardType == enumCardType.deletetm)
            {
                // With no focused row, the id "0" is requested.
                string TradeOperationId = gridVch_list.GetFocusedDataRow() == null ? "0" : PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()[Field_AutoID]);
                _bindId = TradeOperationId;

                Thread thbindTmOPer = new Thread(() =>
                {
                    bindctr(TradeOperationId);
                });
                thbindTmOPer.Start();
                return;


            }


            string jsonStr = string.Empty;
            string TradeOperationaId = gridVch_list.GetFocusedDataRow() == null ? "0" : PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()[Field_AutoID]);
            jsonStr = PubFuncYH.GetRefundOperation("refundOrderOperationQuery", TradeOperationaId);
            // The reply is treated as a log only when its text contains both "cuser" and "action".
            // Any other reply, including an empty list "[]", clears the log grid.
            if (jsonStr.Contains("cuser") && jsonStr.Contains("action"))
            {
                try
                {
                    ResultMsg result = JsonConvert.DeserializeObject<ResultMsg>(jsonStr);
                    // result.data holds the list as JSON text. Wrapping it lets OperationLogList
                    // read it, e.g. [{"cuser":…}] becomes {"data":[{"cuser":…}]}.
                    String strJson = "{\"data\":" + result.data + "}";
                    OperationLogList model = JsonConvert.DeserializeObject<OperationLogList>(strJson);


                    DataTable logData = ListMapTable.ListToTable(model.data);
                    _uOrderBase.BindLogData(logData);
                }
                catch (Exception ex)
                {
                    // A failure while parsing or binding is caught here and not shown; the log
                    // grid keeps its previous content.
                    string err = ex.Message;
                }
            }
            else
            {
                _uOrderBase.ClearBindLogData();
            }

        }

        /// <summary>
        /// Synchronous variant of bindctr for the focused row. It uses the same "cuser"/"action"
        /// text gate as RefreshOperation, and on other replies it clears the log grid.
        /// </summary>
        private void bindRefundTmOPeration()
        {
            string jsonStr = string.Empty;
            string TradeOperationaId = gridVch_list.GetFocusedDataRow() == null ? "0" : PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()[Field_AutoID]);
            jsonStr = PubFuncYH.OmsGetHeadAndBodyData(TradeOperationaId, RefundVoucherBillnum);

            if (jsonStr.Contains("cuser") && jsonStr.Contains("action"))
            {
                try
                {
                    _uOrderBase.BindData(jsonStr);


                }
                catch (Exception ex)
                {
                    string err = ex.Message;
                }
            }
            else
            {
                _uOrderBase.ClearBindLogData();
            }
        }

        #endregion
        /// <summary>
        /// 表体-表头设置
        /// </summary>
        private void OrderColSet()
        {
            // Reads the head column settings for this card type's voucher billnum and the refund
            // body group, then opens FrmColset. OK rebuilds the detail panel through InitTableBody
            // and runs FoucsEvent again.
            DataTable dt = new DataTable();
            string jsonStr = PubFuncYH.OmsGetSetCol(ConstClass.GetVoucherBillnum(_enumcardType), ConstClass.GetRefundBodyList());
            SetColData s = new SetColData(jsonStr);
            dt = s.GetHeadColSet();

            FrmColset fclset = new FrmColset(dt, false, TradeEnum.订单, _enumcardType);
            fclset.groupsColSet = new List<string>() { ConstClass.GetRefundBodyList() };
            // Resetting to defaults inside FrmColset calls OrderColSet again, which opens another
            // settings dialog on top of the current one.
            fclset.RefershColsetDefaultEvent += FrmColset_RefershColsetDefaultEvent;
            if (DialogResult.OK == fclset.ShowDialog())
            {
                InitTableBody();
                FoucsEvent();
            }
        }

        private void FrmColset_RefershColsetDefaultEvent()
        {
            OrderColSet();
        }

        protected override void GridVchListOnFocusedRowChanged(object sender,
            FocusedRowChangedEventArgs e)
        {
            // Runs only when the base flags falg and _isFocuEvent allow it and the new handle is a
            // data row; DevExpress uses negative handles for group and special rows. Tab 0 loads
            // head/body on a worker thread, and tab 3 loads the log synchronously.
            if (!falg) return;
            string jsonStr = string.Empty;

            if (_isFocuEvent && e.FocusedRowHandle >= 0)
            {
                if (_tabIndex == 0)
                {
                    string mainid = gridVch_list.GetFocusedDataRow() == null ? "0" : PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()[Field_AutoID]);
                    // _bindId is set before the thread starts, so this id is the one bindctr will
                    // accept.
                    _bindId = mainid;
                    Thread thbind = new Thread(() =>
                    {
                        bindctr(mainid);
                    });
                    thbind.Start();
                }
                if (_tabIndex == 3)
                {
                    RefreshOperation();
                }
            }

        }

        /// <summary>
        /// Runs on a worker thread: the request is made off the UI thread, then Invoke marshals
        /// binding back to the panel's thread. The id == _bindId test drops stale replies. For
        /// example, if row A is focused and then row B, and A's reply arrives last, _bindId is B
        /// and A's data is discarded.
        /// </summary>
        private void bindctr(string id)
        {
            string jsonStr = PubFuncYH.OmsGetHeadAndBodyData(id, RefundVoucherBillnum);
            _uOrderBase.Invoke(new MethodInvoker(() => { if (id == _bindId) _uOrderBase.BindData(jsonStr); }));
        }

        #region 双击修改

        /// <summary>
        /// 双击修改功能
        /// </summary>
        protected override void GridVchListOnDoubleClick(object sender, EventArgs e)
        {
            // Double-click editing is off for billQuery, deletetm and converttm.
            if (this._enumcardType == enumCardType.billQuery) return;
            if (this._enumcardType == enumCardType.deletetm) return;
            if (this._enumcardType == enumCardType.converttm) return;
            _loading.ShowMessage();
            // Only a single-row selection is edited; with several checked rows the user is asked
            // to pick one.
            if (BMultiRowSelected())
            {
                _loading.HideMessage();
                DevTips.ShowMsg("请选择一张单据进行修改", DevTips.MsgType.Information);
            }
            else
            {
                Modify();
                _loading.HideMessage();
            }
        }

        #endregion
        #region 批改
        /// <summary>
        /// Every checked row must be unaudited (cAuditer empty) and not closed (cCloser empty). The
        /// first row that fails stops the whole batch with a message before any dialog opens.
        /// </summary>
        protected override void BatchModifyBody()
        {
            string strvalue = "";
            string tsDstr = "";
            Dictionary<string, string> dicUfts = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    strvalue = GetRowCellValue(i, Field_AutoID);
                    tsDstr = GetRowCellValue(i, Field_Ufts);
                    string cAuditer = GetRowCellValue(i, Field_Auditer);
                    if (!string.IsNullOrEmpty(cAuditer))
                    {
                        DevTips.ShowMsg("单据已审核不允许批改！", DevTips.MsgType.Information);
                        return;
                    }
                    string cCloser = GetRowCellValue(i, "cCloser");
                    if (!string.IsNullOrEmpty(cCloser))
                    {
                        DevTips.ShowMsg("单据已关闭不允许批改！", DevTips.MsgType.Information);
                        return;
                    }

                    // A repeated id keeps the pubts of its first row.
                    if (!dicUfts.ContainsKey(strvalue)) dicUfts.Add(strvalue, tsDstr);
                }
            }

            if (dicUfts.Count > 0)
            {
                // Only the body part of frmBatchModify is shown (ShowHeadCondition off). The
                // update continues only when bClose is true after the dialog returns.
                frmBatchModify frmbatchmodify = new frmBatchModify();
                frmbatchmodify.ShowHeadCondition = false;
                frmbatchmodify.ShowDialog();
                string updateStr = "";
                if (frmbatchmodify.bClose)
                {


                    #region 主表
                    string bodyStr = frmbatchmodify.GetBodySetSql(); ;
                    // An empty fragment or a lone comma means no field was set, so nothing is
                    // posted.
                    if (bodyStr == "" || bodyStr == ",") return;
                    updateStr = bodyStr;




                    #endregion


                    if (updateStr == "") return;
                    // Example payload posted as text:
                    // {"UpdateStr":"<fragment>","AutoidUtfsDic":{"12":"<pubts>"}}. ReturnInfo then
                    // reports success or the error using _postResult and _postErr after PostData.
                    _postUrl = _oriUrl + "/trade/BatchModifyRefund";
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("UpdateStr", updateStr);
                    dic.Add("AutoidUtfsDic", dicUfts);
                    string strJson = JsonConvert.SerializeObject(dic);


                    PostData(strJson, convertType.toString, "");

                    ReturnInfo(_postResult, _postErr, "批改成功!", "批改失败:", false, true);
                }
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
            }

        }


        #region 单据
        /// <summary>
        /// Opens the focused row in a voucher tab; the execchange card type goes through
        /// ShowVoucherJD and every other type through ShowVoucher.
        /// </summary>
        private void Modify()
        {   
            Logger.LogInfo("FrmListBase Modify Begin");
            // Does nothing without a focused data row.
            if (gridVch_list.FocusedRowHandle < 0) return;


            Logger.LogInfo("FrmListBase Modify TaskApply Begin ");

            // Edit permission is passed as true for every row opened from here.
            bool bHasAuth = true;
            String autoid = GetFocusedRowCellValue(Field_AutoID);

            bool isAuditing = PubFuncVoucher.ConvertToBoolean(GetFocusedRowCellValue(Field_Auditing));



            Logger.LogInfo("FrmListBase Modify new FrmVoucher() ");
            if (this._enumcardType == enumCardType.execchange)
            {
                ShowVoucherJD(bHasAuth, autoid, false, isAuditing);
            }
            else
            {
                ShowVoucher(bHasAuth, autoid, false, isAuditing);
            }

        }

        /// <summary>
        /// The voucher is shown only when the parent form is a FormPortal; otherwise it is built
        /// but never displayed. Any open tab with the same caption is closed first, so one refund
        /// voucher tab exists at a time.
        /// </summary>
        private void ShowVoucher(bool bHasAuth, String autoid, bool isNew, bool isAuditing)
        {
            FrmRefundVoucher dlg = new FrmRefundVoucher(this.RefundVoucherBillnum);
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandleSave);
            // The voucher raises this event after saving its column layout, and the handler opens
            // a fresh voucher tab for the id and billnum it receives.
            dlg.EventSaveColRefresfVoucherNotPop += new FrmRefundVoucher.SaveColRefresfVoucherNotPop(FrmRefundOnEventSaveColRefresfVoucherNotPop);
            FormPortal portal = this.ParentForm as FormPortal;

            if (portal != null)
            {

                #region 单据 

                dlg.cardType = this.enumCardType;
                dlg.oriUrl = this._oriUrl;
                dlg.helper = this.helper;
                dlg.bHasAuth = bHasAuth;
                dlg.bAdd = isNew;
                dlg.isAuditing = isAuditing;
                dlg.ParentName = "退换货单列表";
                dlg.m_autoid = autoid;
                portal.OuterTabControlClosePage("退换货单");
                portal.ShowFormInTabPage(dlg, "Refund", "退换货单");
                #endregion
            }
        }

        /// <summary>
        /// Rebuilds the voucher tab for the id and billnum sent back by the voucher. It subscribes
        /// itself again, so the next raise repeats the rebuild. bHasAuth is left at its default
        /// here, while ShowVoucher sets it.
        /// </summary>
        private void FrmRefundOnEventSaveColRefresfVoucherNotPop(string id, bool isAuditing, string billnum)
        {
            _loading.ShowMessage();

            FrmRefundVoucher dlg = new FrmRefundVoucher(billnum);
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandleSave);
            dlg.EventSaveColRefresfVoucherNotPop += new FrmRefundVoucher.SaveColRefresfVoucherNotPop(FrmRefundOnEventSaveColRefresfVoucherNotPop);
            FormPortal portal = this.ParentForm as FormPortal;

            if (portal != null)
            {

                #region 单据 

                dlg.cardType = this.enumCardType;
                dlg.oriUrl = this._oriUrl;
                dlg.helper = this.helper;
                dlg.bAdd = false;
                dlg.isAuditing = isAuditing;
                dlg.ParentName = "退换货单列表";
                dlg.m_autoid = id;

                portal.OuterTabControlClosePage("退换货单");
                portal.ShowFormInTabPage(dlg, "Refund", "退换货单");

                #endregion
            }
            _loading.HideMessage();
        }

        void FrmRefund_EventMatchRefundOrderHandleSave(string jsonStr)
        {
            // The new dictionary is replaced at once by ConstClass.refundModifySavePubts, so that
            // shared dictionary is what goes with "refundModifySave".
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            partParam = ConstClass.refundModifySavePubts;

            CommonActionHttp comnonAction = new CommonActionHttp();
            comnonAction.PostRefundMatchSaveHandle("refundModifySave", partParam, jsonStr);
            DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Information);


        }

        /// <summary>
        /// Same steps as ShowVoucher, with its own tab captions and its own pair of handlers, so a
        /// rebuild after a layout save opens under the same caption.
        /// </summary>
        private void ShowVoucherJD(bool bHasAuth, String autoid, bool isNew, bool isAuditing)
        {
            FrmRefundVoucher dlg = new FrmRefundVoucher(this.RefundVoucherBillnum);
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandleSaveJD);
            dlg.EventSaveColRefresfVoucherNotPop += new FrmRefundVoucher.SaveColRefresfVoucherNotPop(FrmRefundOnEventSaveColRefresfVoucherNotPopJD);
            FormPortal portal = this.ParentForm as FormPortal;





            if (portal != null)
            {
                #region 单据  

                dlg.cardType = this.enumCardType;
                dlg.oriUrl = this._oriUrl;
                dlg.helper = this.helper;
                dlg.bHasAuth = bHasAuth;
                dlg.bAdd = isNew;
                dlg.isAuditing = isAuditing;
                dlg.ParentName = "京东售后单列表";
                dlg.m_autoid = autoid;

                portal.OuterTabControlClosePage("京东售后单");
                portal.ShowFormInTabPage(dlg, "Refund", "京东售后单");

                #endregion
            }
        }

        /// <summary>
        /// Counterpart of FrmRefundOnEventSaveColRefresfVoucherNotPop for ShowVoucherJD; it reopens
        /// the same id under the ShowVoucherJD captions.
        /// </summary>
        private void FrmRefundOnEventSaveColRefresfVoucherNotPopJD(string id, bool isAuditing, string billnum)
        {
            _loading.ShowMessage();
            FrmRefundVoucher dlg = new FrmRefundVoucher(billnum);
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandleSaveJD);
            dlg.EventSaveColRefresfVoucherNotPop += new FrmRefundVoucher.SaveColRefresfVoucherNotPop(FrmRefundOnEventSaveColRefresfVoucherNotPopJD);
            FormPortal portal = this.ParentForm as FormPortal;

            if (portal != null)
            {
                #region 单据
                dlg.cardType = this.enumCardType;
                dlg.oriUrl = this._oriUrl;
                dlg.helper = this.helper;
                dlg.bAdd = false;
                dlg.isAuditing = isAuditing;
                dlg.ParentName = "京东售后单列表";
                dlg.m_autoid = id;

                portal.OuterTabControlClosePage("京东售后单");
                portal.ShowFormInTabPage(dlg, "Refund", "京东售后单");


                #endregion
            }
            _loading.HideMessage();
        }

        /// <summary>
        /// Same save request as FrmRefund_EventMatchRefundOrderHandleSave, registered on vouchers
        /// opened through ShowVoucherJD.
        /// </summary>
        void FrmRefund_EventMatchRefundOrderHandleSaveJD(string jsonStr)
        {

            Dictionary<string, string> partParam = new Dictionary<string, string>();
            partParam = ConstClass.refundModifySavePubts;

            CommonActionHttp comnonAction = new CommonActionHttp();
            comnonAction.PostRefundMatchSaveHandle("refundModifySave", partParam, jsonStr);
            DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Information);

        }

        #endregion
        #endregion

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void RibbonControl_ItemCommonClick(Object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {


            // Matches on the lower-cased item name, so names compare without regard to case; items
            // with no case here do nothing.
            switch (e.Item.Name.ToLower())
            {
                case "add":
                    #region 新增

                    Add();
                    break;
                #endregion
                case "batchadd":
                    #region 批量生成退货入库单
                    RefundOrderBatchAddRef();
                    #endregion
                    break;
                case "tradeexport":
                    #region 导出
                    tradeExport();
                    #endregion
                    break;
                case "download":
                    #region 退换货服务单下载

                    RefundDownload();
                    #endregion
                    break;
                case "open":
                    #region （单据）打开
                    // "open" and "refundsourceopen" send the same service id, as do "close" and
                    // "refundsourceclose".
                    RequestHttpService(ServiceIdEnum.refundsourceopen);
                    #endregion
                    break;
                case "close":
                    #region （单据）关闭
                    RequestHttpService(ServiceIdEnum.refundsourceclose);
                    #endregion
                    break;
                case "delete":
                    #region （单据）作废
                    RequestHttpService(ServiceIdEnum.refundsourcedelete);
                    #endregion
                    break;
                case "refundmatch":
                    #region 退换货服务单转退换货单
                    Refundmatch();
                    #endregion
                    break;
                case "refusemoney":
                    #region 拒绝退款
                    Refusemoney();
                    #endregion
                    break;
                case "agreemoney":
                    #region 同意退款

                    Agreemoney();
                    #endregion
                    break;
                case "agreegoods":
                    #region 同意退货

                    Agreegoods();
                    #endregion
                    break;

                case "refusegoods":
                    #region 拒绝退货

                    Refusegoods();
                    #endregion
                    break;
                case "topsubauthorize":
                    #region 授权

                    TopSubAuthorize();
                    #endregion
                    break;
                case "batchrefundmatch":
                    #region 批量转换退货换货单

                    RequestHttpService(ServiceIdEnum.refundMatchingByAuto);
                    #endregion
                    break;
                case "refundshipdetail":
                    #region 自动登记明细

                    RefundShipDetail();
                    #endregion
                    break;
                case "modify":
                    #region 批改
                    // With several rows checked this becomes a batch body edit; otherwise the
                    // focused row opens for editing.
                    if (BMultiRowSelected())
                    {
                        BatchModifyBody();
                    }
                    else
                        Modify();
                    #endregion
                    break;
                case "refundorderclose":
                    #region 关闭
                    RequestHttpService(ServiceIdEnum.refundclose);
                    #endregion
                    break;
                case "refundorderope":
                    #region 打开
                    RequestHttpService(ServiceIdEnum.refundopen);
                    #endregion
                    break;
                case "print":
                    #region 打印


                    break;
                #endregion
                // "billrelation" falls through to the audit request.
                case "billrelation":
                case "approve":
                    #region 审核

                    RequestHttpService(ServiceIdEnum.RefundOrderAuditing);
                    #endregion
                    break;
                case "unapprove":
                    #region 弃审

                    RequestHttpService(ServiceIdEnum.RefundOrderUnAuditing);
                    #endregion
                    break;
                case "colset":
                    ColSet();
                    break;
                case "confirm":
                    #region 确认退货
                    break;
                #endregion
                case "continueship":
                    #region 继续原平台发货
                    break;
                #endregion
                case "confirmreceive":
                    #region 确认收货退款
                    break;
                #endregion
                case "cancelreceive":
                    #region 取消确认收货  

                    break;
                #endregion
                case "execchange":
                    #region 执行换货

                    break;
                #endregion
                case "deleterefund":
                    #region 删除退换货

                    RequestHttpService(ServiceIdEnum.refunddelete);
                    #endregion
                    break;
                case "refundmatchtm":
                    #region 转换淘貂退货单
                    RequestHttpService(ServiceIdEnum.converttm);
                    #endregion
                    break;
                case "deletetm":
                    RequestHttpService(ServiceIdEnum.tmListdelete);
                    break;
                case "refundsourceclose":
                    #region 关闭淘貂退货申请单
                    RequestHttpService(ServiceIdEnum.refundsourceclose);
                    #endregion
                    break;
                case "refundsourceopen":
                    #region 打开淘貂退货申请单
                    RequestHttpService(ServiceIdEnum.refundsourceopen);
                    #endregion
                    break;
                case "deletejd":
                    #region 京东售后源单作废
                    RequestHttpService(ServiceIdEnum.sourcedeletejd);
                    #endregion
                    break;
                case "refundmatchjd":
                    #region 转换京东售后单
                    RequestHttpService(ServiceIdEnum.sourcematchjd);
                    #endregion
                    break;
                case "inbound":
                    #region 京东预约取件确认

                    // PubFuncYH.refundParamsDic is static state that other actions fill with
                    // dialog values. It is reset here so none of those values go with this
                    // request.
                    PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                    RequestHttpService(ServiceIdEnum.refundConfirmInbound);
                    break;
                    #endregion
                case "uninbound":
                    #region 京东预约取件撤销

                    PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                    RequestHttpService(ServiceIdEnum.refundUnInbound);
                    break;
                    #endregion
                case "refundbatchupdate":
                    #region 批量换货并收款
               
                    refundbatchupdate();
                     break;

                    #endregion
            }
        }

        /// <summary>
        /// The dialog returns a comma-separated list through its event, and the callback sends it
        /// in batches.
        /// </summary>
        private void RefundOrderBatchAddRef()
        {
            FrmBatchReundAddRef frmAddRef = new FrmBatchReundAddRef();
            frmAddRef.excuteRefundBatchAddRefEvent += FrmAddRef_excuteRefundBatchAddRefEvent;
            frmAddRef.ShowDialog();
        }

        private void FrmAddRef_excuteRefundBatchAddRefEvent(string jsonStr, Dictionary<string, object> Dics)
        {
            List<string> tids = new List<string>();
            // Only the comma text is used; Dics is not read. Example: "T1,T2,T2" gives
            // ["T1","T2","T2"], and the repeat is dropped within its batch.
            tids = jsonStr.Split(',').ToList();
            RequestHttpServiceRefundOrderAddRef(ServiceIdEnum.RefundOrderBatchAddRef, tids);
        }

        /// <summary>
        /// Collects the distinct shop_id values of checked rows for FrmRefundBatchUpdate. Its event
        /// then posts the checked rows through RequestHttpService with the dialog's parameters.
        /// Exceptions go only to WriteLogMsg.
        /// </summary>
        private void refundbatchupdate()
        {
            try
            {

                int iSelectedRowCount = 0;
                List<string> shopids = new List<string>();
                gridVch_list.CloseEditor();
                gridVch_list.UpdateCurrentRow();
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {
                        iSelectedRowCount += 1;
                        string shop_id = gridVch_list.GetRowCellValue(i, "shop_id").ToString();
                        if (!shopids.Contains(shop_id))
                        {
                            shopids.Add(shop_id);
                        }
                    }
                }

                if (iSelectedRowCount <= 0)
                {
                    DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                    return;
                }

                FrmRefundBatchUpdate frmrefundbatch = new FrmRefundBatchUpdate(shopids);
                frmrefundbatch.shopids = shopids;
                frmrefundbatch.eventFrmRefundBatchUpdate += Frmrefundbatch_eventFrmRefundBatchUpdate;
                frmrefundbatch.ShowDialog();

            }
            catch (Exception ex)
            {

                WriteLogMsg.Write(ex.Message);
            }
           
        }

        /// <summary>
        /// dicParams travels as reservDic through ThreadPoolInvoke to the service.
        /// </summary>
        private void Frmrefundbatch_eventFrmRefundBatchUpdate(Dictionary<string, object> dicParams)
        {
            RequestHttpService(ServiceIdEnum.RefundBatchUpdate,dicParams);
        }

        #region（退换货服务单下载）
        /// <summary>
        /// Opens a blank voucher with billnum "ec_refundorder_add". If that voucher raises its
        /// reference event with trade data, FrmRefundOnEventRefTradeDataHandle opens a prefilled
        /// "ec_refundorder_ref" voucher instead.
        /// </summary>
        private void Add()
        {
            _loading.ShowMessage();
            FrmRefundVoucher dlg = new FrmRefundVoucher("ec_refundorder_add");
            dlg.EventRefTradeDataHandle += FrmRefundOnEventRefTradeDataHandle;
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandle1);
            dlg.EventSaveColRefresfVoucherNotPopAdd += new FrmRefundVoucher.SaveColRefresfVoucherNotPopAdd(FrmRefundOnEventSaveColRefresfVoucherNotPopAdd);
            FormPortal portal = this.ParentForm as FormPortal;

            if (portal != null)
            {
                dlg.InitRibbonAdd();
                dlg.cardType = this.enumCardType;
                dlg.oriUrl = this._oriUrl;
                dlg.helper = this.helper;
                dlg.bHasAuth = false;
                dlg.bAdd = true;

                dlg.ParentName = "退换货单列表";

                portal.OuterTabControlClosePage("退换货单");
                portal.ShowFormInTabPage(dlg, "Refund", "退换货单");

            }
            _loading.HideMessage();
        }

        /// <summary>
        /// Reopens a blank add voucher after a layout save; id, isAuditing and billnum are not
        /// used.
        /// </summary>
        private void FrmRefundOnEventSaveColRefresfVoucherNotPopAdd(string id, bool isAuditing, string billnum)
        {
            _loading.ShowMessage();
            FrmRefundVoucher dlg = new FrmRefundVoucher("ec_refundorder_add");
            dlg.EventRefTradeDataHandle += FrmRefundOnEventRefTradeDataHandle;
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandle1);
            dlg.EventSaveColRefresfVoucherNotPopAdd += new FrmRefundVoucher.SaveColRefresfVoucherNotPopAdd(FrmRefundOnEventSaveColRefresfVoucherNotPopAdd);
            FormPortal portal = this.ParentForm as FormPortal;

            if (portal != null)
            {
                dlg.InitRibbonAdd();
                dlg.cardType = this.enumCardType;
                dlg.oriUrl = this._oriUrl;
                dlg.helper = this.helper;
                dlg.bHasAuth = false;
                dlg.bAdd = true;


                dlg.ParentName = "退换货单列表";
                portal.OuterTabControlClosePage("退换货单");
                portal.ShowFormInTabPage(dlg, "Refund", "退换货单");
            }
            _loading.HideMessage();

        }
        /// <summary>
        /// Saves a new or referenced refund through "RefundOrderAddSave". When the Head table of
        /// the voucher JSON has oribillid and oribillpubts columns, the first row's pair is added
        /// to reservDic. A parse failure is ignored, and the save goes ahead with an empty
        /// reservDic. partParams stays empty.
        /// </summary>
        void FrmRefund_EventMatchRefundOrderHandle1(string jsonStr)
        {
            Dictionary<string, string> partParams = new Dictionary<string, string>();
            Dictionary<string, object> reservDic = new Dictionary<string, object>();
            try
            {
                DataSet Ds = new DataSet();
                Ds = JsonHelper.GetJsonToDataSet(jsonStr);
                DataTable head = Ds.Tables["Head"];
                if (head != null && head.Rows.Count > 0 && head.Columns.Contains("oribillid") && head.Columns.Contains("oribillpubts"))
                {
                    if (head.Rows[0]["oribillid"] != null && head.Rows[0]["oribillpubts"] != null)
                    {
                        reservDic.Add(head.Rows[0]["oribillid"].ToString(), head.Rows[0]["oribillpubts"]);
                    }
                }
            }
            catch (Exception)
            { }

            CommonActionHttp comnonAction = new CommonActionHttp();
            comnonAction.PostRefundMatchSaveHandle("RefundOrderAddSave", partParams, jsonStr, reservDic);
            DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Information);
        }

        /// <summary>
        /// Opens a voucher prefilled with head and body tables referenced from a trade, passed
        /// through dtHeadRef and dtbodyRef. It subscribes itself, so referencing again from that
        /// voucher opens another one the same way.
        /// </summary>
        void FrmRefundOnEventRefTradeDataHandle(DataTable dtHead, DataTable dtBody)
        {

            _loading.ShowMessage();
            FrmRefundVoucher dlg = new FrmRefundVoucher("ec_refundorder_ref");
            dlg.EventRefTradeDataHandle += FrmRefundOnEventRefTradeDataHandle;
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandle1);
            dlg.EventSaveColRefresfVoucherNotPopRef += new FrmRefundVoucher.SaveColRefresfVoucherNotPopRef(FrmRefundOnEventSaveColRefresfVoucherNotPopRef);
            FormPortal portal = ParentForm as FormPortal;

            if (portal != null)
            {
                dlg.InitRibbonAdd();
                dlg.cardType = enumCardType;
                dlg.oriUrl = _oriUrl;
                dlg.helper = helper;
                dlg.bHasAuth = false;
                dlg.bAdd = true;

                dlg.ParentName = "退换货单列表";

                dlg.dtHeadRef = dtHead;
                dlg.dtbodyRef = dtBody;

                portal.OuterTabControlClosePage("退换货单");
                portal.ShowFormInTabPage(dlg, "Refund", "退换货单");
            }
            _loading.HideMessage();
        }

        /// <summary>
        /// Rebuilds the referenced voucher from the same head and body tables after a layout save.
        /// </summary>
        private void FrmRefundOnEventSaveColRefresfVoucherNotPopRef(DataTable dtHead, DataTable dtBody)
        {
            _loading.ShowMessage();
            FrmRefundVoucher dlg = new FrmRefundVoucher("ec_refundorder_ref");
            dlg.EventRefTradeDataHandle += FrmRefundOnEventRefTradeDataHandle;
            dlg.EventMatchRefundOrderHandle += new FrmRefundVoucher.MatchRefundOrderHandle(FrmRefund_EventMatchRefundOrderHandle1);
            dlg.EventSaveColRefresfVoucherNotPopRef += new FrmRefundVoucher.SaveColRefresfVoucherNotPopRef(FrmRefundOnEventSaveColRefresfVoucherNotPopRef);
            FormPortal portal = ParentForm as FormPortal;

            if (portal != null)
            {
                dlg.InitRibbonAdd();
                dlg.cardType = enumCardType;
                dlg.oriUrl = _oriUrl;
                dlg.helper = helper;
                dlg.bHasAuth = false;
                dlg.bAdd = true;

                dlg.ParentName = "退换货单列表";
                dlg.dtHeadRef = dtHead;
                dlg.dtbodyRef = dtBody;

                portal.OuterTabControlClosePage("退换货单");
                portal.ShowFormInTabPage(dlg, "Refund", "退换货单");
            }

            _loading.HideMessage();
        }



        private void RefundDownload()
        {
            // 下载窗口按平台认：天猫换货原单、京东售后原单、其余为退款单
            FrmDownLoading dlg = new FrmDownLoading(this.enumCardType == enumCardType.TMexchange ? enumCardType.天猫换货 : this.enumCardType == enumCardType.refundsourceJD ? enumCardType.京东退款 : enumCardType.天猫退款);
            // Removing before adding keeps a single subscription of the reload handler on this
            // dialog; a download then reloads the grid.
            dlg.eventFrmDownloadReresh -= Frmdown_eventFrmDownloadReresh;
            dlg.eventFrmDownloadReresh += Frmdown_eventFrmDownloadReresh;
            dlg.ShowDialog();

        }

        private void Frmdown_eventFrmDownloadReresh()
        {
            RefreshData();
        }
        #endregion

        #region 转退换货单
        string _errPar = string.Empty;
        string _errMatch = string.Empty;
        /// <summary>
        /// Converts exactly one checked source row. Its id → pubts pair goes into the field
        /// RefundmatchParams, read later by the save handler, and into a local partParam for this
        /// first request.
        /// </summary>
        private void Refundmatch()
        {
            string jsonStr = string.Empty;
            RefundmatchParams = new Dictionary<string, string>();
            // This local list hides the checkIds field.
            List<string> checkIds = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    string id = gridVch_list.GetRowCellValue(i, Field_AutoID).ToString();
                    string ts = gridVch_list.GetRowCellValue(i, Field_Ufts).ToString();

                    if (!checkIds.Contains(id))
                    {
                        checkIds.Add(id);
                        RefundmatchParams.Add(id, ts);
                        partParam.Add(id, ts);
                    }
                }
            }
            if (checkIds.Count > 0)
            {
                if (checkIds.Count == 1)
                {
                    try
                    {

                        _loading.ShowMessage();
                        string tids = string.Join(",", checkIds.ToArray());
                        // If this post throws, the warning is shown and jsonStr stays empty, so
                        // the "200" test below fails and the else branch shows the empty reply and
                        // reloads.
                        jsonStr = PubFuncYH.PostRefundHandle(tids, "refundmatch", partParam);
                        _loading.HideMessage();
                    }
                    catch (Exception ex)
                    {
                        DevTips.ShowMsg(ex.Message, DevTips.MsgType.Warning);
                        _loading.HideMessage();
                    }

                    // Success is judged by the text "200" appearing anywhere in the reply.
                    if (jsonStr.Contains("200"))
                    {
                        ResultMsg result = JsonConvert.DeserializeObject<ResultMsg>(jsonStr);
                        // With no data, the message is shown and the list reloads. Data containing
                        // both shop_id and refundOrderDetail opens the match dialog; any other
                        // data just shows the message.
                        if (string.IsNullOrEmpty(result.data))
                        {
                            DevTips.ShowMsg(result.message, DevTips.MsgType.Information);
                            RefreshData();
                        }
                        else
                        {

                            if (result.data.Contains("shop_id") && result.data.Contains("refundOrderDetail"))
                            {
                                DataSet Ds = new DataSet();
                                Ds = JsonHelper.GetJsonToDataSet(result.data);

                                // The "root" and "refundOrderDetail" tables from JsonHelper's
                                // DataSet serve as head and body. Both are also kept in _dtHead
                                // and _dtBody for the layout-refresh handler.
                                DataTable dtRoot = Ds.Tables["root"];
                                DataTable dtDetail = Ds.Tables["refundOrderDetail"];
                                _dtHead = dtRoot;
                                _dtBody = dtDetail;

                                RefConfig.IsPopBill = true;
                                FrmRefundVoucher dlg = new FrmRefundVoucher("ec_refundorder_match", dtRoot, dtDetail);
                                dlg.EventMatchRefundOrderHandle += FrmRefund_EventMatchRefundOrderHandle;
                                dlg.EventSaveColRefresfVoucher += FrmRefundOnEventSaveColRefresfVoucher;
                                dlg.Text = "转单";
                                dlg.actionMatch = "refundmatch";
                                dlg.cardType = this.enumCardType;
                                dlg.oriUrl = this._oriUrl;
                                dlg.helper = this.helper;
                                dlg.InitRibbonMatch();
                                dlg.ShowDialog();
                            }
                            else
                            {
                                DevTips.ShowMsg(result.message, DevTips.MsgType.Information);
                                RefreshData();
                            }

                        }

                    }
                    else
                    {
                        DevTips.ShowMsg(jsonStr, DevTips.MsgType.Warning);
                        RefreshData();
                    }
                }
                else
                {
                    DevTips.ShowMsg("每次仅能转一单！", DevTips.MsgType.Warning);
                }


            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
            }
        }

        /// <summary>
        /// id is not used; the dialog is rebuilt from the cached _dtHead and _dtBody.
        /// </summary>
        void FrmRefundOnEventSaveColRefresfVoucher(string id, string billnum)
        {
            RefConfig.IsPopBill = true;
            FrmRefundVoucher dlg = new FrmRefundVoucher(billnum, _dtHead, _dtBody);
            dlg.EventMatchRefundOrderHandle += FrmRefund_EventMatchRefundOrderHandle;
            dlg.EventSaveColRefresfVoucher += FrmRefundOnEventSaveColRefresfVoucher;
            dlg.Text = "转单";
            dlg.actionMatch = "refundmatch";
            dlg.cardType = this.enumCardType;
            dlg.oriUrl = this._oriUrl;
            dlg.helper = this.helper;
            dlg.InitRibbonMatch();
            dlg.ShowDialog();
        }
        /// <summary>
        /// Posts "refundmatchsave" with the RefundmatchParams left by the last Refundmatch, then
        /// reloads the list.
        /// </summary>
        void FrmRefund_EventMatchRefundOrderHandle(string jsonStr)
        {

            Dictionary<string, string> partParam = new Dictionary<string, string>();
            partParam = RefundmatchParams;
            CommonActionHttp comnonAction = new CommonActionHttp();
            comnonAction.PostRefundMatchSaveHandle("refundmatchsave", partParam, jsonStr);
            DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Information);
            RefreshData();

        }
        #endregion

        #region（售后，原退货单表）授权
        private void TopSubAuthorize()
        {
            FrmSubAuthorize frmsubauth = new FrmSubAuthorize();
            frmsubauth.WindowState = FormWindowState.Normal;
            frmsubauth.ShowDialog();
        }
        #endregion

        #region（自动登记明细）
        /// <summary>
        /// Opens FrmTwoLists on the return details of checked rows. Only audited rows qualify. Each
        /// unaudited row adds a line to msg, and msg only chooses between two warnings when no row
        /// qualifies.
        /// </summary>
        private void RefundShipDetail()
        {
            string id = "";
            string msg = "";
            string ufts = "";
            int iSelectedRowCount = 0;
            List<string> checkIds = new List<string>(); ;
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            Dictionary<string, string> dicDrPrt = new Dictionary<string, string>();
            string strbDailyRpt = "0";
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string strPrt = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    iSelectedRowCount++;
                    id = gridVch_list.GetRowCellValue(i, Field_AutoID).ToString();
                    ufts = gridVch_list.GetRowCellValue(i, Field_Ufts).ToString();
                    string tid = "";
                    tid = gridVch_list.GetRowCellValue(i, Field_Tid).ToString();//退换货、售后

                    bool bIsAuditing = PubFuncVoucher.ConvertToBoolean(GetRowCellValue(i, Field_Auditing));
                    strbDailyRpt = gridVch_list.GetRowCellValue(i, Field_bDailyRpt).ToString();
                    if (!bIsAuditing)
                    {
                        msg = msg + "交易编号[" + tid + "]未审核,无退货明细.\r\n";
                    }
                    else if (!checkIds.Contains(id))
                    {
                        // Ids accumulate as "5,9,"; the trailing comma is cut below, giving "5,9"
                        // for InitListPara.
                        strPrt = strPrt + id + ",";
                        checkIds.Add(id);
                        partParam.Add(id, ufts);
                        // Maps each id to the bsalerpt value of its row.
                        dicDrPrt.Add(id, strbDailyRpt);
                    }
                }
            }

            if (checkIds.Count > 0)
            {
                FrmTwoLists frmtwolist = new FrmTwoLists();

                EnumListType paraType = EnumListType.退货明细;
                if (strPrt.Length > 1)
                {
                    strPrt = strPrt.Substring(0, strPrt.Length - 1);
                }

                // refundOrderShipDetail and afterSaleShipDetail open the list read-only with
                // different enumcardType strings; every other card type opens it editable.
                if (this._enumcardType == enumCardType.refundOrderShipDetail)
                {
                    frmtwolist.SetInitVoucherState(EBVoucherState.View);
                    frmtwolist.enumcardType = "TradePostedDoc";
                }
                else if (this._enumcardType == enumCardType.afterSaleShipDetail)
                {
                    frmtwolist.SetInitVoucherState(EBVoucherState.View);
                    frmtwolist.enumcardType = "AllDoc";
                }
                else
                {
                    frmtwolist.SetInitVoucherState(EBVoucherState.Modify);
                }
                frmtwolist.partParam = partParam;
                frmtwolist.dicbDailyRpt = dicDrPrt;
                frmtwolist.bAdmin = PubFuncYH.bAdmin;
                frmtwolist.authCodes = PubFuncYH.authCodeList;
                frmtwolist.InitListPara(paraType, strPrt);
                frmtwolist.eventSaveItem += FrmListOnEventSaveItem;
                frmtwolist.Width = this.Width;

                frmtwolist.ShowDialog();

                // The static flag CardFormFunc.bNeedRefresh decides whether the grid reloads, and
                // is reset after being read.
                if (CardFormFunc.bNeedRefresh) RefreshData();
                CardFormFunc.bNeedRefresh = false;

            }
            else
            {
                if (string.IsNullOrEmpty(msg))
                {
                    DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                }
                else
                {
                    DevTips.ShowMsg("请勾选已审核数据再进行操作！", DevTips.MsgType.Warning);

                }

            }

        }

        private void FrmListOnEventSaveItem(string saveJson, Dictionary<string, string> partParam)
        {
            CommonActionHttp comnonAction = new CommonActionHttp();
            // The post runs on a pool thread, which then calls CloseWaitDailog. The message is
            // read from comnonAction after ShowWaitDialog returns.
            Task.Run(() =>
            {
                comnonAction.PostRefundMatchSaveHandle("refundShipdetailModifySave", partParam, saveJson);
                CloseWaitDailog(true);
            });

            ShowWaitDialog(true);

            DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Information);

        }


        #endregion

        #region（拒绝退款）
        /// <summary>
        /// Refuses a refund for one row. The row must not have platform code 4, which gets its own
        /// message; any code other than 1 is refused; and sys_status must be "refund_wait_agree". A
        /// closed row (isClosed) is not refused here but counted as a failure, with its message in
        /// errMsg.
        /// </summary>
        private void Refusemoney()
        {
            int iSelectedRowCount = 0;
            int failCount = 0;
            string errMsg = string.Empty;
            List<string> checkIds = new List<string>(); ;
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            List<string> kplatform = new List<string>();
            List<DataRow> drSelect = new List<DataRow>();


            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {


                    iSelectedRowCount++;
                    drSelect.Add(gridVch_list.GetDataRow(i));
                    if (drSelect.Count > 1)
                    {
                        DevTips.ShowMsg("拒绝退款一次仅能操作一张单子！", DevTips.MsgType.Warning);
                        return;

                    }

                    string id = GetRowCellValue(i, Field_AutoID);
                    string tid = GetRowCellValue(i, Field_Tid);


                    string ufts = GetRowCellValue(i, Field_Ufts);



                    string platform = GetRowCellValue(i, Field_plat);
                    if (!kplatform.Contains(platform))
                    {
                        kplatform.Add(platform);
                        // Compares the first platform seen with the latest, so all rows stay on
                        // one platform.
                        if (kplatform[0] != kplatform.Last())
                        {
                            DevTips.ShowMsg("请选择同一平台进行操作!", DevTips.MsgType.Warning);
                            return;
                        }
                    }
                    if (platform == "4")
                    {
                        DevTips.ShowMsg("U商城退款原单请在U商城后台处理！", DevTips.MsgType.Warning);
                        return;
                    }
                    if (platform != "1")
                    {
                        DevTips.ShowMsg("拒绝退款仅支持淘宝、天猫平台的单据,请检查！", DevTips.MsgType.Warning);
                        return;
                    }


                    string sysStatus = GetRowCellValue(i, Field_sysStatus);
                    if (sysStatus != "refund_wait_agree")
                    {
                        DevTips.ShowMsg("平台状态不是等待卖家同意,无法进行操作！", DevTips.MsgType.Warning);
                        return;
                    }


                    string sMsg = TradeIsClosed(i);
                    if (!string.IsNullOrEmpty(sMsg))
                    {
                        errMsg = errMsg + sMsg;
                        failCount++;
                    }
                    else if (!partParam.ContainsKey(id))
                    {
                        checkIds.Add(id);
                        partParam.Add(id, ufts);

                    }


                }
            }



            if (iSelectedRowCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;

            }
            // These are stored in fields because FrmRefundRefuse reports its values through an
            // event after ShowDialog. If the only row was closed, _ids is empty and _failCount is
            // 1, so TransactionProcessing shows only _errMsg.
            _ids = checkIds;
            _tmppara = partParam;
            _failCount = failCount;
            _errMsg = errMsg;
            FrmRefundRefuse frmRefusemoney = new FrmRefundRefuse(drSelect.First());
            frmRefusemoney.Text = "拒绝退款";
            frmRefusemoney.EventFrmSaveReturnParams += FrmRefundRefuseOnEventFrmSaveReturnParams;
            frmRefusemoney.ShowDialog();


        }

        private void FrmRefundRefuseOnEventFrmSaveReturnParams(Dictionary<string, object> paramsDic)
        {
            // The dialog's values become the request's extra parameters before the
            // ServiceIdEnum.Refusemoney post.
            PubFuncYH.refundParamsDic = paramsDic;
            TransactionProcessing(ServiceIdEnum.Refusemoney, _ids, _failCount, _tmppara, _errMsg);
        }

        #endregion

        #region 同意退款
        /// <summary>
        /// Accepts any number of checked rows, each with platform code 1 (code 4 gets its own
        /// message). Rows whose wmsCancleStatus equals the name of that WMSCAnCElStATUS member are
        /// listed in a Yes/No prompt, and No cancels the whole action.
        /// </summary>
        private void Agreemoney()
        {
            int iSelectedRowCount = 0;

            List<string> checkIds = new List<string>(); ;
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            List<DataRow> shops_id = new List<DataRow>();

            PubFuncYH.refundParamsDic = new Dictionary<string, object>();

            List<DataRow> checkboxRow = new List<DataRow>();

            string strmsg = string.Empty;
            List<string> ls = new List<string>();
            Dictionary<string, string> partParam1 = new Dictionary<string, string>();


            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {

                    iSelectedRowCount++;
                    checkboxRow.Add(gridVch_list.GetDataRow(i));
                    string platform = GetRowCellValue(i, Field_plat);
                    if (platform == "4")
                    {
                        DevTips.ShowMsg("U商城退款原单请在U商城后台处理！", DevTips.MsgType.Warning);
                        return;
                    }
                    if (platform != "1")
                    {
                        DevTips.ShowMsg("同意退款仅支持淘宝、天猫平台的单据,请检查！", DevTips.MsgType.Warning);
                        return;
                    }
                    if (!string.IsNullOrEmpty(gridVch_list.GetRowCellValue(i, "shop_id").ToString()))
                    {
                        shops_id.Add(gridVch_list.GetDataRow(i));
                    }

                    string id = GetRowCellValue(i, Field_AutoID);
                    string ufts = GetRowCellValue(i, Field_Ufts);
                    if (gridVch_list.GetRowCellValue(i, "wmsCancleStatus") != null && gridVch_list.GetRowCellValue(i, "wmsCancleStatus").ToString() == (WMSCAnCElStATUS.拦截失败.ToString()))
                    {
                        strmsg = strmsg + "交易编号:【" + gridVch_list.GetRowCellValue(i, Field_Tid).ToString() + "】,WMS拦截失败,是否继续退款 \r\n";

                        if (!partParam1.ContainsKey(id))
                        {
                            ls.Add(id);
                            partParam1.Add(id, ufts);
                        }
                    }
                    // Every row that passed the platform checks, flagged or not, is added here.
                    if (!partParam.ContainsKey(id))
                    {
                        checkIds.Add(id);
                        partParam.Add(id, ufts);

                    }
                }
            }

            if (iSelectedRowCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;

            }
            if (!string.IsNullOrEmpty(strmsg))
            {

                if (DevTips.ShowMsgBox(strmsg + "?", "确认", DevTips.MsgType.YesNo) == DialogResult.Yes)
                {
                    checkIds.AddRange(ls);
                    partParam = ComMethod.MergeDictionary(partParam, partParam1);
                }
                else
                {
                    return;
                }
            }
            if (checkIds.Count > 0)
            {
                string strJson = string.Empty;
                string returninfo = string.Empty;
                // Cleared before the first post so no dialog values from other actions are sent.
                PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                string tids = string.Join(",", checkIds.ToArray());
                _loading.ShowMessage();
                strJson = PubFuncYH.PostRefundHandle(tids, "agreemoney", partParam);
                _loading.HideMessage();

                //淘宝退款，需要输入验证码
                if (strJson.Contains("SEND_CODE_SUCC"))
                {
                    // The user types the code, which is posted again as refundParamsDic {"code":
                    // …} with the same ids; ResultMsg then reports and reloads. Closing the code
                    // dialog without OK skips the second post.
                    FrmRefundInputCode frmOmsCode = new FrmRefundInputCode();
                    frmOmsCode.ShowDialog();
                    if (frmOmsCode.DialogResult == DialogResult.OK)
                    {



                        Dictionary<string, object> dicCode = new Dictionary<string, object>();
                        dicCode.Add("code", frmOmsCode.code);
                        PubFuncYH.refundParamsDic = dicCode;
                        _loading.ShowMessage();
                        strJson = PubFuncYH.PostRefundHandle(tids, "agreemoney", partParam);
                        _loading.HideMessage();
                        // Reset after the second post so the code does not go with later requests.
                        PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                        ResultMsg(strJson);

                    }

                }
                else
                {
                    if (strJson.Contains("isv.invalid-parameter:code.sent"))
                    {

                        // The same code prompt, for a reply that carries this error text instead.
                        FrmRefundInputCode frmOmsCode = new FrmRefundInputCode();
                        frmOmsCode.ShowDialog();
                        if (frmOmsCode.DialogResult == DialogResult.OK)
                        {
                            Dictionary<string, object> dicCode = new Dictionary<string, object>();
                            dicCode.Add("code", frmOmsCode.code);
                            PubFuncYH.refundParamsDic = dicCode;
                            _loading.ShowMessage();
                            strJson = PubFuncYH.PostRefundHandle(tids, "agreemoney", partParam);
                            _loading.HideMessage();
                            ResultMsg(strJson);
                        }
                    }
                    else
                    {
                        // Any other reply is read as ResultMsg, and its message is shown below as
                        // a warning.
                        ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(strJson);

                        returninfo += resultMsg.message;
                    }
                }






                if (returninfo != null && !"".Equals(returninfo))
                {
                    DevTips.ShowMsg(returninfo, DevTips.MsgType.Warning);
                }

                // Reloads after every post path.
                RefreshData();

            }



        }

        #endregion

        /// <summary>
        /// 同意退换货多次弹窗
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<DataTable> SelectedDataToProcess(DataTable dt)
        {
            // Delegates grouping on the shop_id key column to DataTableHelper.GetTables and
            // returns the list it gives back.
            List<DataTable> listDt = new List<DataTable>();


            string[] keyColumns = new string[] { "shop_id" };

            listDt = DataTableHelper.GetTables(dt, keyColumns);

            return listDt;

        }

        /// <summary>
        /// Field&lt;T&gt; converts each cell: DBNull yields null for a reference or nullable T, and
        /// a T that does not match the stored type throws InvalidCastException.
        /// </summary>
        public List<T> GetColumnValues<T>(DataTable dtSource, string filedName)
        {
            // 根据指定的字段名称获得指定字段的值
            return (from r in dtSource.AsEnumerable()
                    select r.Field<T>(filedName)).ToList();
        }
        #region （同意退货）

        /// <summary>
        /// Uses the same one-row, platform and status checks as Refusemoney, without the closed
        /// check. The row itself goes to FrmRefundAgree, whose event posts "agreegoods".
        /// </summary>
        private void Agreegoods()
        {
            int iSelectedRowCount = 0;
            List<string> checkIds = new List<string>(); ;
            List<DataRow> shops_id = new List<DataRow>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {

                    iSelectedRowCount++;
                    shops_id.Add(gridVch_list.GetDataRow(i));
                    if (shops_id.Count > 1)
                    {
                        DevTips.ShowMsg("同意退货一次仅能操作一张单据！", DevTips.MsgType.Warning);
                        return;
                    }

                    string id = GetRowCellValue(i, Field_AutoID);
                    string ufts = GetRowCellValue(i, Field_Ufts);



                    string platform = GetRowCellValue(i, Field_plat);
                    if (platform == "4")
                    {
                        DevTips.ShowMsg("U商城退款原单请在U商城后台处理！", DevTips.MsgType.Warning);
                        return;
                    }
                    if (platform != "1")
                    {
                        DevTips.ShowMsg("同意退货仅支持淘宝、天猫平台的单据,请检查！", DevTips.MsgType.Warning);
                        return;
                    }

                    string sysStatus = GetRowCellValue(i, Field_sysStatus);
                    if (sysStatus != "refund_wait_agree")
                    {
                        DevTips.ShowMsg("平台状态不是等待卖家同意,无法进行操作！", DevTips.MsgType.Warning);
                        return;
                    }

                    if (!partParam.ContainsKey(id))
                    {
                        checkIds.Add(id);
                        partParam.Add(id, ufts);

                    }
                }
            }

            if (iSelectedRowCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;

            }
            _ids = checkIds;
            _tmppara = partParam;
            FrmRefundAgree frmRefAgree = new FrmRefundAgree(shops_id.First());
            frmRefAgree.Text = "同意退货";
            frmRefAgree.EventFrmSaveBackParams += FrmRefundAgreeOnEventFrmSaveBackParams;
            frmRefAgree.ShowDialog();
        }

        private void FrmRefundAgreeOnEventFrmSaveBackParams(Dictionary<string, object> paramsDic)
        {
            PubFuncYH.refundParamsDic = paramsDic;
            // Posts the stored selection with the dialog's values as refundParamsDic; ResultMsg
            // shows the reply and reloads.
            if (_ids.Count > 0)
            {
                string httpReturnStr = string.Empty;
                string tids = string.Join(",", _ids.ToArray());
                _loading.ShowMessage();
                httpReturnStr = PubFuncYH.PostRefundHandle(tids, "agreegoods", _tmppara);
                _loading.HideMessage();
                ResultMsg(httpReturnStr);

            }

        }
        #endregion

        #region （拒绝退货）
        /// <summary>
        /// Uses the same single-row, platform and status checks before FrmRefundRefuseGoods opens.
        /// The dialog's event posts "refusegoods" with the stored selection.
        /// </summary>
        private void Refusegoods()
        {
            int iSelectedRowCount = 0;


            List<string> checkIds = new List<string>(); ;
            Dictionary<string, string> partParam = new Dictionary<string, string>();


            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {

                    iSelectedRowCount++;
                    // The count is tested as each row is reached, so a second checked row stops
                    // the action before its own checks run.
                    if (iSelectedRowCount > 1)
                    {
                        DevTips.ShowMsg("拒绝退货一次仅能操作一张单据！", DevTips.MsgType.Warning);
                        return;
                    }
                    string id = GetRowCellValue(i, Field_AutoID);
                    string ufts = GetRowCellValue(i, Field_Ufts);
                    string platform = GetRowCellValue(i, Field_plat);
                    if (platform == "4")
                    {
                        DevTips.ShowMsg("U商城退款原单请在U商城后台处理！", DevTips.MsgType.Warning);
                        return;
                    }
                    if (platform != "1")
                    {
                        DevTips.ShowMsg("拒绝退货仅支持天猫平台的单据,请检查！", DevTips.MsgType.Warning);
                        return;
                    }
                    string sysStatus = GetRowCellValue(i, Field_sysStatus);
                    if (sysStatus != "refund_wait_agree")
                    {
                        DevTips.ShowMsg("平台状态不是等待卖家同意,无法进行操作！", DevTips.MsgType.Warning);
                        return;
                    }

                    if (!partParam.ContainsKey(id))
                    {
                        checkIds.Add(id);
                        partParam.Add(id, ufts);

                    }
                }
            }

            if (iSelectedRowCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;

            }
            _ids = checkIds;
            _tmppara = partParam;
            FrmRefundRefuseGoods frmRefuseGoods = new FrmRefundRefuseGoods();
            frmRefuseGoods.EventFrmSaveRefuseGoodsReturnParams += FrmRefundRefuseGoodsOnEventFrmSaveRefuseGoodsReturnParams;
            frmRefuseGoods.ShowDialog();
        }

        private void FrmRefundRefuseGoodsOnEventFrmSaveRefuseGoodsReturnParams(Dictionary<string, object> paramsDic)
        {
            if (_ids.Count > 0)
            {

                PubFuncYH.refundParamsDic = paramsDic;
                string httpReturnStr = string.Empty;
                string tids = string.Join(",", _ids.ToArray());
                _loading.ShowMessage();
                httpReturnStr = PubFuncYH.PostRefundHandle(tids, "refusegoods", _tmppara);
                _loading.HideMessage();
                ResultMsg(httpReturnStr);

            }

        }



        #endregion

        /// <summary>
        /// Returns an error line naming the tid when the row's isClosed column converts to true,
        /// and an empty string otherwise; callers treat a non-empty result as a failed row.
        /// </summary>
        private string TradeIsClosed(int i)
        {
            string strMsg = string.Empty;
            //单据编号
            string tid = GetRowCellValue(i, Field_Tid);


            //已财务关闭
            bool bIsClosed = PubFuncVoucher.ConvertToBoolean(GetRowCellValue(i, Field_IsClosed));



            if (bIsClosed)
            {
                strMsg = "交易编号[" + tid + "]的已关闭,请先打开订单.\r\n";
            }

            return strMsg;
        }

        /// <summary>
        /// Posts the comma-joined ids with the service id on a pool thread. result is read after
        /// ShowWaitDialog returns; the worker writes it before calling CloseWaitDailog. A "200"
        /// reply shows its message, or Pop_FailMsg when some rows were skipped. Any other reply is
        /// shown raw and the list is not reloaded.
        /// </summary>
        private void TransactionProcessing(ServiceIdEnum serviceId, List<string> ids, int failCount, Dictionary<string, string> partParam, string errMsg)
        {
            string result = string.Empty;
            if (ids.Count > 0)
            {
                string idsStr = string.Join(",", ids.ToArray());

                Task.Run(() =>
                {
                    result = PubFuncYH.OmsHttpRequest(serviceId, idsStr, partParam, null);

                    CloseWaitDailog(true);
                });

                ShowWaitDialog(true);



                if (result.Contains("200"))
                {
                    ResultMsg returnJson = JsonConvert.DeserializeObject<ResultMsg>(result);

                    if (string.IsNullOrEmpty(errMsg))
                        DevTips.ShowMsg(returnJson.message, DevTips.MsgType.Information);

                    else

                        Pop_FailMsg(returnJson.message, failCount.ToString(), errMsg);

                }

                else

                {
                    DevTips.ShowMsg(result, DevTips.MsgType.Warning);
                    return;
                }

                RefreshData();
            }

            else if (!string.IsNullOrEmpty(errMsg))
            {
                DevTips.ShowMsg(errMsg, DevTips.MsgType.Warning);
            }

        }

        /// <summary>
        /// 弹窗提示失败的单据编号
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="failCount"></param>
        /// <param name="errMsg"></param>
        private void Pop_FailMsg(string msg, string failCount, string errMsg)
        {
            // Example: msg "done" and failCount "1" give "done", a line break, the failure-count
            // sentence with 1, another break, then the lines of errMsg.
            DevTips.ShowMsg(msg + "\r\n本次含有" + failCount + "张失败：\r\n" + errMsg, DevTips.MsgType.Information);
        }

        #region （按钮）导出
        /// <summary>
        /// FilterIndex is 1-based, so 2 is the CSV entry. For CSV, the grid's DataSource is first
        /// replaced by the table DataTableHelper.UpdateDataTable returns. Cancelling the save
        /// dialog does nothing.
        /// </summary>
        private void tradeExport()
        {
            try
            {



                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.Title = "导出Excel";
                saveFile.Filter = "Excel文件(*.xls)|*.xls|CSV（逗号分隔）(*.csv)|*.csv";

                DialogResult result = saveFile.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    if (saveFile.FilterIndex == 2)
                    {
                        gridControl1.DataSource = DataTableHelper.UpdateDataTable(gridControl1.DataSource as DataTable);

                        CsvExportOptions csvOptions = new CsvExportOptions();

                        gridControl1.ExportToCsv(saveFile.FileName, csvOptions);
                    }
                    else
                    {
                        XlsExportOptions options = new XlsExportOptions();


                        gridControl1.ExportToXls(saveFile.FileName);

                    }

                    XtraMessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {


            }
        }
        #endregion

        #region 共用方法
        /// <summary>
        /// The method shares its name with the ResultMsg type; in declarations here, ResultMsg
        /// means the type. It classifies by text: "200" gives an information message, else "999"
        /// gives a warning with the message, else the raw reply is shown as a warning. A reply
        /// containing both codes takes the first branch. It always reloads.
        /// </summary>
        private void ResultMsg(string httpReturnStr)
        {
            if (httpReturnStr.Contains("200"))
            {
                ResultMsg returnJson = JsonConvert.DeserializeObject<ResultMsg>(httpReturnStr);
                DevTips.ShowMsg(returnJson.message, DevTips.MsgType.Information);
            }
            else if (httpReturnStr.Contains("999"))
            {
                ResultMsg returnJson = JsonConvert.DeserializeObject<ResultMsg>(httpReturnStr);
                DevTips.ShowMsg(returnJson.message, DevTips.MsgType.Warning);
            }
            else
            {
                DevTips.ShowMsg(httpReturnStr, DevTips.MsgType.Warning);
            }

            RefreshData();
        }

        #endregion
        /// <summary>
        /// Builds the filter conditions, fetches one page, adds the selcol check column, carries
        /// check marks over from the previous listTable, builds the grid table and label pictures,
        /// then binds through Invoke. It does nothing before the window handle exists.
        /// </summary>
        protected override void LoadData(int pageSize, int current, bool reCreateColumns, bool needRefresh = false)
        {
            if (!IsHandleCreated) return;

            _sysyemSwitches = Common.ReadSwitch.GetSysSwitches(ConstClass.GetSysSwitchDic());

            int count = 0;

            List<SystemCondition> systemCondition = new List<SystemCondition>();
            List<Dictionary<string, object>> ebFilterCtrl1Condition = ebFilterCtrl1.GetConditions();
            Dictionary<string, object> EBBatchCondition = ebFilterCtrl1.GetBatchConditions();

            // After a jump from the index card, the filters are replaced by one batch condition on
            // id holding _cardIds. The finally block sets ConstClass.INDEXTOCARDFlAG to "no" +
            // _cardName, so the next load of this card uses normal filters; e.g. _cardName "r1"
            // leaves the flag "nor1".
            if (_cardName == ConstClass.INDEXTOCARDFlAG)
            {
                systemCondition = new List<SystemCondition>();
                ebFilterCtrl1Condition = new List<Dictionary<string, object>>();
                EBBatchCondition = new Dictionary<string, object>();
                EBBatchCondition.Add(Field_AutoID, _cardIds);
            }



            // Shape sent to the service:
            // {"systemConditions":[...],"ebFilterConditions":[...],"ebBatchConditions":{...}}.
            // systemConditions is always an empty list here.
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions.Add("systemConditions", systemCondition);
            conditions.Add("ebFilterConditions", ebFilterCtrl1Condition);
            conditions.Add("ebBatchConditions", EBBatchCondition);



            Control.CheckForIllegalCrossThreadCalls = false;

            LoggerUtils.Logger("******************加载列表数据开始[" + DateTime.Now + "]");
            iSelectedRowCount = 0;
            iSelectedRowCount = 0;

            DateTime date = DateTime.Now;
            ds = new DataSet();


            // count comes back by reference as the total row count and feeds ResetPageInfo.
            DataTable result = OmsBillData.GetListData(enumCardType, conditions, pageSize, current, ref count, EnumTrade);

            try
            {


                // A null result is treated as an empty table; during an index-card jump the load
                // ends here, and the finally block still runs.
                if (result == null)
                {
                    result = new DataTable();
                    if (_cardName == ConstClass.INDEXTOCARDFlAG)
                    {
                        CloseWaitDailog(true);
                        return;
                    }
                }
                // selcol is the check-box column; its default "0" means unchecked.
                DataColumn dc = new DataColumn("selcol", typeof(string));

                dc.DefaultValue = "0";
                result.Columns.Add(dc);


                ResetPageInfo(count);
                DataTable dtSource = result;



                // This must run before listTable is replaced below, because it reads the checks of
                // the previous load. Example: if ids 7 and 8 were checked and the new page has 8
                // and 9, row 8 gets selcol "1".
                checkIds.Clear();
                if (listTable != null && listTable.Rows.Count > 0)
                {
                    List<DataRow> rowSource = listTable.Select("selcol ='true' or selcol = '1' or selcol = 'True'").ToList();
                    foreach (DataRow drr in rowSource)
                    {
                        if (drr[Field_AutoID] != null)
                        {
                            checkIds.Add(drr[Field_AutoID].ToString());
                        }
                    }
                }
                // Skipped when isHandSearch is true. The count shown is every carried id,
                // including ids not on this page. billQuery writes iSelectedRowCount; other card
                // types write iSelectedRowCountRefund.
                if (checkIds.Count > 0 && !isHandSearch)
                {


                    var rowsow = from val in result.AsEnumerable()
                                 select val;
                    foreach (DataRow dr in rowsow)
                    {
                        if (checkIds.Contains(dr.Field<string>(Field_AutoID)))
                        {
                            dr.SetField("selcol", "1");
                        }

                    }

                    if (ConstClass.EnumCardType == enumCardType.billQuery)
                    {

                        iSelectedRowCount = checkIds.Count;
                        setSelectCount(checkIds.Count);
                    }
                    else
                    {
                        iSelectedRowCountRefund = checkIds.Count;
                        setSelectCount(checkIds.Count);
                    }

                }

                // ToTable copies the rows in the current view order, so later changes to result do
                // not reach totalTable.
                totalTable = dtSource.DefaultView.ToTable();

                if (totalTable == null) return;
                totalTable.TableName = "total";

                listTable = findSpecifiedColumnsTable(totalTable, "list");

                // Second pass, skipped when isHandSearch1 is true. It counts only carried ids
                // found in result; in the example above icount is 1, and that count replaces the
                // earlier one.
                if (checkIds.Count > 0 && !isHandSearch1)
                {
                    int icount = 0;
                    var rowsow = from val in result.AsEnumerable()
                                 select val;
                    foreach (DataRow dr in rowsow)
                    {
                        if (checkIds.Contains(dr.Field<string>(Field_AutoID)))
                        {
                            dr.SetField("selcol", "1");
                            icount++;
                        }

                    }
                    if (ConstClass.EnumCardType == enumCardType.billQuery)
                    {

                        iSelectedRowCount = icount;
                        setSelectCount(icount);
                    }
                    else
                    {
                        iSelectedRowCountRefund = icount;
                        setSelectCount(icount);
                    }
                }

                AddTableToDs(ds, listTable, "list", String.Empty);

                #region 组合标记

                // For each row with a non-empty lablecolumn, the shown text loses its last
                // character, and a picture name is built from the full text. 款, 退, 拒 and 换 each
                // add "1" or "0" in that order and, when present, add money, refund, refuse or
                // exchange. Text with 退 and 换 gives "sh0101", made from refund.png and
                // exchange.png.
                if (listTable == null)
                    listTable = new DataTable();
                foreach (DataRow dr in listTable.Rows)
                {
                    string newlablecolumn = string.Empty;
                    string defaultname = string.Empty;
                    if (dr != null && listTable.Columns.Contains("lablecolumn") && dr["lablecolumn"] != null)
                    {
                        string lablecolumn = dr["lablecolumn"].ToString();
                        newlablecolumn = lablecolumn;
                        if (!string.IsNullOrEmpty(lablecolumn))
                        {
                            // Substring keeps all but the last character, e.g. "退换," becomes "退换".
                            dr["lablecolumn"] = lablecolumn.Substring(0, lablecolumn.Length - 1);
                        }
                        else
                        {
                            continue;
                        }

                        List<string> piclist = new List<string>();


                        if (newlablecolumn.Contains("款"))
                        {
                            defaultname += "1";
                            piclist.Add("money");
                        }
                        else
                        {
                            defaultname += "0";
                        }


                        if (newlablecolumn.Contains("退"))
                        {
                            defaultname += "1";
                            piclist.Add("refund");
                        }
                        else
                        {
                            defaultname += "0";
                        }

                        if (newlablecolumn.Contains("拒"))
                        {
                            piclist.Add("refuse");
                            defaultname += "1";

                        }
                        else
                        {
                            defaultname += "0";
                        }

                        if (newlablecolumn.Contains("换"))
                        {
                            piclist.Add("exchange");
                            defaultname += "1";
                        }
                        else
                        {
                            defaultname += "0";
                        }


                        List<FileInfo> piclistinfo = new List<FileInfo>();
                        // A row with none of the four characters gets no picture.
                        if (piclist.Count == 0)
                        {
                            continue;
                        }


                        foreach (string b in piclist)
                        {
                            piclistinfo.Add(new FileInfo(PubFuncYH.StartupPath + "\\Pictures\\lablerefund\\" + b + ".png"));
                        }

                        defaultname = "sh" + defaultname;

                        PicMerge pm = new PicMerge();
                        // Merges the pictures side by side into SelectFieldInfo; the file is
                        // written again for every row that needs it.
                        pm.CombineImages(piclistinfo.ToArray(), PubFuncYH.StartupPath + "\\SelectFieldInfo\\" + defaultname + ".png", ImageMergeOrientation.Horizontal, 5);
                    }



                }

                #endregion


                // Binding is marshalled with Invoke onto the grid's thread.
                gridControl1.Invoke((MethodInvoker)delegate { gridControl1.DataSource = ds.Tables["list"]; gridControl1.RefreshDataSource(); });

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ConstClass.INDEXTOCARDFlAG = "no" + _cardName;
                CloseWaitDailog(true);
            }

        }

        #region 显示小标签
        /// <summary>
        /// Paints the focused row Khaki except its lablecolumn cell, which stays transparent.
        /// lablecolumn cells rebuild the same four-flag name from the displayed text and draw the
        /// matching picture, offset by 3 pixels, hiding the text with a transparent ForeColor. When
        /// no file exists, the text shows as usual.
        /// </summary>
        protected override void GridVchListOnCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            if (gridVch_list.GetDataRow(e.RowHandle) == null) return;
            if (e.RowHandle == gridVch_list.FocusedRowHandle && e.Column.FieldName != "lablecolumn")
            {
                e.Appearance.BackColor = Color.Khaki;
            }

            if (e.RowHandle == gridVch_list.FocusedRowHandle && e.Column.FieldName == "lablecolumn")
            {
                e.Appearance.BackColor = Color.Transparent;
            }


            if (e.Column.FieldName == "lablecolumn")
            {
                string buildtext = e.DisplayText;
                string defaultname = string.Empty;

                if (string.IsNullOrEmpty(buildtext)) return;

                if (buildtext.Contains("款"))
                {
                    defaultname += "1";
                }
                else
                {
                    defaultname += "0";
                }


                if (buildtext.Contains("退"))
                {
                    defaultname += "1";

                }
                else
                {
                    defaultname += "0";
                }

                if (buildtext.Contains("拒"))
                {
                    defaultname += "1";

                }
                else
                {
                    defaultname += "0";
                }

                if (buildtext.Contains("换"))
                {
                    defaultname += "1";

                }
                else
                {
                    defaultname += "0";
                }


                // defaultname always has four characters here, so this branch always runs.
                if (!string.IsNullOrEmpty(defaultname))
                {
                    defaultname = "sh" + defaultname;
                    string imagepath = PubFuncYH.StartupPath + "\\SelectFieldInfo\\" + defaultname + ".png";
                    if (File.Exists(imagepath))
                    {

                        e.Appearance.ForeColor = Color.Transparent;

                        // The image is loaded for each paint and disposed right after drawing;
                        // Image.FromFile keeps the file locked until disposal, which would block
                        // LoadData from rewriting it.
                        using (Image img = Image.FromFile(imagepath))
                        {
                            e.Cache.DrawImage(img, e.Bounds.X + 3, e.Bounds.Y + 3);
                        }

                    }
                }
            }
        }

        #endregion


        #region FocueRow

        /// <summary>
        /// A null cell gives ""; DBNull's ToString also gives "", so missing values read as empty
        /// strings, which callers test with IsNullOrEmpty or compare directly.
        /// </summary>
        protected string GetRowCellValue(int i, string field)
        {
            if (gridVch_list.GetRowCellValue(i, field) == null) return ""; else return gridVch_list.GetRowCellValue(i, field).ToString();
        }

        private string GetFocusedRowCellValue(string field)
        {
            if (gridVch_list.GetFocusedRowCellValue(field) == null) return ""; else return gridVch_list.GetFocusedRowCellValue(field).ToString();
        }

        #endregion

        #region 转化请求数据

        /// <summary>
        /// Splits checked rows into batches of ConstClass.groupReqNum id → pubts pairs, keyed "1",
        /// "2", … For example, groupReqNum 3 with 7 checked rows gives "1" and "2" with 3 each and
        /// "3" with 1. Duplicate ids are only caught inside the current batch, because checkIds is
        /// cleared with it.
        /// </summary>
        private void RequestHttpService(ServiceIdEnum enumService)
        {
            int iSelectedRowCount = 0;
            int batchCount = 0;
            List<string> checkIds = new List<string>(); ;
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> dicBatchSelected = new Dictionary<string, Dictionary<string, string>>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            try
            {


                loadingShow.ShowMessage();
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {

                        iSelectedRowCount++;
                        string id = gridVch_list.GetRowCellValue(i, Field_AutoID).ToString();
                        string ufts = gridVch_list.GetRowCellValue(i, Field_Ufts).ToString();

                        if (!checkIds.Contains(id))
                        {
                            checkIds.Add(id);
                            partParam.Add(id, ufts);
                        }

                        if (checkIds.Count >= ConstClass.groupReqNum)
                        {
                            batchCount += 1;
                            // DeepCopy keeps the stored batch intact when partParam is cleared on
                            // the next line.
                            dicBatchSelected.Add(batchCount.ToString(), ComMethod.DeepCopy(partParam));
                            partParam.Clear();
                            checkIds.Clear();
                        }

                    }
                }

                // With nothing checked, the user is prompted and the finally block hides the wait
                // message.
                if (iSelectedRowCount <= 0)
                {
                    DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                    return;

                }
                // Sends the last, partly filled batch as well.
                if (checkIds.Count > 0) //不足指定几个，也要处理
                {
                    batchCount += 1;
                    dicBatchSelected.Add(batchCount.ToString(), ComMethod.DeepCopy(partParam));
                }

                if (batchCount > 0)
                {


                    //ThreadPoolInvoke 投递
                    ThreadPoolInvoke createThreadPoolInvoke = new ThreadPoolInvoke();
                    // Results come back through EventThreadPoolEndResult, whose handler shows the
                    // message and reloads when asked.
                    createThreadPoolInvoke.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    createThreadPoolInvoke.InitStartThreadPool(enumService, dicBatchSelected, null);

                    // Hidden once the batches are handed over; the finally block hides it again on
                    // every path.
                    loadingShow.HideMessage();
                }
            }



            catch (Exception ex)
            {
                WriteLogMsg.Write("发生异常：" + ex.Message);
                loadingShow.HideMessage();
            }
            finally
            {
                loadingShow.HideMessage();
            }

        }
        /// <summary>
        /// Same batching as the overload above, with reservDic passed through to every batch
        /// request.
        /// </summary>
        private void RequestHttpService(ServiceIdEnum enumService, Dictionary<string, object> reservDic)
        {
            int iSelectedRowCount = 0;
            int batchCount = 0;
            List<string> checkIds = new List<string>(); ;
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> dicBatchSelected = new Dictionary<string, Dictionary<string, string>>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            try
            {


                loadingShow.ShowMessage();
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {

                        iSelectedRowCount++;
                        string id = gridVch_list.GetRowCellValue(i, Field_AutoID).ToString();
                        string ufts = gridVch_list.GetRowCellValue(i, Field_Ufts).ToString();

                        if (!checkIds.Contains(id))
                        {
                            checkIds.Add(id);
                            partParam.Add(id, ufts);
                        }

                        if (checkIds.Count >= ConstClass.groupReqNum)
                        {
                            batchCount += 1;
                            dicBatchSelected.Add(batchCount.ToString(), ComMethod.DeepCopy(partParam));
                            partParam.Clear();
                            checkIds.Clear();
                        }

                    }
                }

                if (iSelectedRowCount <= 0)
                {
                    DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                    return;

                }
                if (checkIds.Count > 0) //不足指定几个，也要处理
                {
                    batchCount += 1;
                    dicBatchSelected.Add(batchCount.ToString(), ComMethod.DeepCopy(partParam));
                }

                if (batchCount > 0)
                {


                    //ThreadPoolInvoke 投递
                    ThreadPoolInvoke createThreadPoolInvoke = new ThreadPoolInvoke();
                    createThreadPoolInvoke.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    createThreadPoolInvoke.InitStartThreadPool(enumService, dicBatchSelected, reservDic);

                    loadingShow.HideMessage();
                }
            }


            catch (Exception ex)
            {
                WriteLogMsg.Write("发生异常：" + ex.Message);
                loadingShow.HideMessage();
            }
            finally
            {
                loadingShow.HideMessage();
            }

        }

        /// <summary>
        /// Batches trade ids the same way as RequestHttpService, but each tid is both key and
        /// value, since there are no grid rows or pubts here.
        /// </summary>
        private void RequestHttpServiceRefundOrderAddRef(ServiceIdEnum enumService, List<string> tids)
        {
            int batchCount = 0;
            List<string> checkIds = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> dicBatchSelected = new Dictionary<string, Dictionary<string, string>>();


            try
            {
                loadingShow.ShowMessage();
                for (int i = 0; i < tids.Count; i++)
                {
                    if (!checkIds.Contains(tids[i]))
                    {
                        checkIds.Add(tids[i]);
                        partParam.Add(tids[i], tids[i]);
                    }
                    if (checkIds.Count >= ConstClass.groupReqNum)
                    {
                        batchCount += 1;
                        dicBatchSelected.Add(batchCount.ToString(), ComMethod.DeepCopy(partParam));
                        partParam.Clear();
                        checkIds.Clear();
                    }
                }
                if (checkIds.Count > 0) //不足指定几个，也要处理
                {
                    batchCount += 1;
                    dicBatchSelected.Add(batchCount.ToString(), ComMethod.DeepCopy(partParam));
                }

                if (batchCount > 0)
                {
                    //ThreadPoolInvoke 投递
                    ThreadPoolInvoke createThreadPoolInvoke = new ThreadPoolInvoke();
                    createThreadPoolInvoke.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    createThreadPoolInvoke.InitStartThreadPool(enumService, dicBatchSelected, null);

                    loadingShow.HideMessage();
                }
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write("发生异常：" + ex.Message);
                loadingShow.HideMessage();
            }
            finally
            {
                loadingShow.HideMessage();
            }

        }

        #endregion
        /// <summary>
        /// 批量请求完成后的结果返回
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isFreshen"></param>
        /// <param name="reservDic"></param>
        private void ThreadPoolInvoke_EventThreadPoolEndResult(string msg, bool isFreshen, Dictionary<string, object> reservDic)
        {

            loadingShow.HideMessage();
            DevTips.ShowMsg(msg, DevTips.MsgType.Information);

            if (isFreshen)
            {
                RefreshData();
            }
        }

        #region 释放资源


        /// <summary>
        /// Designer dispose pattern: components is released only on an explicit dispose, then the
        /// base form disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region 代码区


        /// <summary>
        /// Only creates the empty container; the form's visible controls come from the base form
        /// and InitTableBody.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion



    }
}
