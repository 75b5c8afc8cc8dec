/*
 * Sets up and drives the order list screen of FrmMain. InitForm stores the card type, the view
 * names and the service URL, and attaches the matching Load handler. When the filter-control
 * worker finishes, FilterControl_RunWorkerCompleted configures ebFilterCtrl1 for that card type
 * and wires its search, solution and resize events. Searches and column changes all lead to
 * RefreshData, which reloads the grid on a worker thread behind a modal wait form, restores the
 * grid position and calls FoucsEvent to bind the focused order into _uOrderBase. Row check boxes
 * lock and unlock orders through TradeLockAndUnLock, PostData leaves its outcome in _postResult
 * and _postErr, and double-clicking a row opens the order in a FrmVoucher tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using log4net;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        #region 订单方案
        /// <summary>
        /// Runs when a filter-control BackgroundWorker completes. It picks the filter id for the
        /// current card type, configures and initialises ebFilterCtrl1, optionally runs a saved
        /// solution or a reference search, hooks the filter events, logs the elapsed time and then
        /// removes the worker from bwsFrm.
        /// </summary>
        private void FilterControl_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The logger is looked up by the declaring type found through reflection, so this
            // handler's log lines are filed under FrmMain.
            MethodBase currentMethodInfo = MethodInfo.GetCurrentMethod();

            Type currentType = currentMethodInfo.DeclaringType;

            ILog logger = LogManager.GetLogger(currentType);

            // beginTime starts the timing that is written to the log at the end of the handler.
            DateTime beginTime = DateTime.Now;

            #region 初始化控件
            string filterId;
            // Each card type maps to one filter id. For example, enumBackOrderAudit and
            // enumPreSaleOrderAudit share "UnApprovedDoc", and any card type not listed here falls
            // through to an empty id.
            switch (enumCardType)   
            {
                case enumCardType.enumPreSaleOrderAudit:
                case enumCardType.enumBackOrderAudit:
                    filterId = "UnApprovedDoc";
                    break;
                case enumCardType.enumNoFinanceOrderAudit:
                    filterId = "UnFinApprovedDoc";
                    break;
                case enumCardType.enumOrderAduited:
                    filterId = "ApprovedDoc";
                    break;
                case enumCardType.enumOrderPrinted:
                    filterId = "PrintDoc";
                    break;
                case enumCardType.enumOrderUnShipped:
                    filterId = "UnShippedDoc";
                    break;
                case enumCardType.enumOrderShipped:
                    filterId = "ShippedDoc";
                    break;
                case enumCardType.enumOrderHold:
                    filterId = "HoldDoc";
                    break;
                case enumCardType.enumOrderUnRegPost:
                    filterId = "TradePostDoc";
                    break;
                case enumCardType.enumOrderRegPosted:
                    filterId = "TradePostedDoc";
                    break;
                case enumCardType.all:
                    filterId = "AllDoc";
                    break;
                // The service-customer list hides the solution list, batch search, the clear
                // button and the advanced conditions.
                case enumCardType.enumServiceCustomerOrder:
                    filterId = "ServicecustomerDoc";
                    ebFilterCtrl1.IsShowSolution = false;
                    ebFilterCtrl1.IsShowBatchSearchButton = false;
                    ebFilterCtrl1.isNotShowBtnClear = true;
                    ebFilterCtrl1.IsShowAdvCodition = false;
                    break;
                case enumCardType.enumRefundRefTrade:   //存在订单参考方案
                    // The order-reference filter hides the solution list and the batch-search
                    // button, but it keeps the clear button and the advanced conditions.
                    filterId = "RefundRefTrade";
                    ebFilterCtrl1.IsShowSolution = false;
                    ebFilterCtrl1.IsShowBatchSearchButton = false;
                    break;
                default:
                    filterId = "";
                    break;
            }
            // The same filter id also becomes the grid view's Name. For example, the back-order
            // audit list's view is named "UnApprovedDoc".
            ebFilterCtrl1.FilterId = filterId;
            gridVch_list.Name = filterId;
            ebFilterCtrl1.DataUrl = oriUrl;
            // Captions are 60 wide, editors 148 and margins 5, with 7 advanced conditions.
            // m_Helper passes the shared PubFuncYH.helper to the control. All of these are
            // assigned before Init() is called.
            ebFilterCtrl1.CellCaptionWidth = 60;
            ebFilterCtrl1.CellEditorWidth = 148;
            ebFilterCtrl1.CellMarginWidth = 5;
            ebFilterCtrl1.AdvConditionCount = 7;
            ebFilterCtrl1.m_Helper = PubFuncYH.helper;
            ebFilterCtrl1.Init();

            // _solutionName is set only by the solution-taking InitForm overload. When it is
            // present, that named solution is loaded and searched using the waitDoTime value read
            // from the config.
            if (!string.IsNullOrEmpty(_solutionName))
            {
                string waitDoTime = ReadConfig.GetConfig("waitDoTime");
                ebFilterCtrl1.GetSolutionAndSearch(_solutionName, waitDoTime);
            }
            // For the order-reference list with a value in TidRef, the search runs with the
            // one-entry condition dictionary {"tid": TidRef} under the "refundRefTrade" key.
            if (enumCardType == enumCardType.enumRefundRefTrade && !string.IsNullOrEmpty(TidRef))
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("tid", TidRef);
                ebFilterCtrl1.GetSolutionAndSearchForRef(enumCardType, "refundRefTrade", dic);//传入平台单号检索
            }
            // SolutionClick is hooked only when solutions are shown, so a hidden solution list
            // never triggers RefreshData.
            if (ebFilterCtrl1.IsShowSolution)
            {
                ebFilterCtrl1.SolutionClick += EbFilterCtrl1_SolutionClick;
            }
            // Batch search and resize are hooked for every card type. A batch search refreshes the
            // list, and a resize keeps the table row below at the control's height.
            ebFilterCtrl1.BatchSearchClick += EbFilterCtrl1_BatchSearchClick;
            ebFilterCtrl1.Resize += EbFilterCtrl1_Resize;
            // Row 1 of tableLayoutPanel1 switches to an absolute height equal to the filter
            // control's height after Init. EbFilterCtrl1_Resize keeps the two matched afterwards.
            tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;
            #endregion

            #region
            DateTime j = DateTime.Now;
            TimeSpan span2 = j.Subtract(beginTime);
            // The logged figure is the time in milliseconds from beginTime to the end of the setup
            // above.
            logger.Info(string.Format("FilterControl_RunWorkerCompleted总共花费{0}ms.\r\n", span2.TotalMilliseconds));
            #endregion

            // The finished worker is taken out of bwsFrm.
            bwsFrm.Remove(sender as BackgroundWorker);
        }

        /// <summary>
        /// Ignores reserveDic and simply runs RefreshData.
        /// </summary>
        private void EbFilterCtrl1_RefresfDataHanleEvent(Dictionary<string, object> reserveDic)
        {
            RefreshData();
        }
        #endregion
        
        /// <summary>
        /// Returns the column layout of the order-reference list. The XML cache named
        /// ec_tradeorderlist_all under \SelectFieldInfo\ is used when it has rows. Otherwise the
        /// layout is fetched from the OMS view, named, and written back, so the next call reads it
        /// from the cache.
        /// </summary>
        private DataTable GetRefTradeListCol()
        {
            DataTable uDt = new DataTable();

            // The empty table created above is replaced by whatever ReadXml returns.
            uDt = CardFormFunc.ReadXml("ec_tradeorderlist_all", @"\SelectFieldInfo\");
            // Zero rows counts as a missing cache, so an empty cached file also triggers a fetch.
            if (uDt.Rows.Count == 0)
            {
                string json = PubFuncYH.OmsGetViewRetrunJson("ec_tradeorderlist_all");
                OmsBill.OmsListCloum listCol = new OmsBill.OmsListCloum(json);
                uDt = listCol.GetListColums();
                uDt.TableName = "ec_tradeorderlist_all";
                CardFormFunc.WriteXml("ec_tradeorderlist_all", @"\SelectFieldInfo\", uDt);
            }

            return uDt;
        }

        /// <summary>
        /// Same read-then-fetch-and-cache pattern as the list columns. The cache key joins the
        /// group name, the view name and the 订单审核 card type (the key XtraOrderBase reads), so the
        /// fetch and the write must use the same key.
        /// </summary>
        private DataTable GetRefTradeBodyCol()
        {
            DataTable uDt = new DataTable();

            uDt = CardFormFunc.ReadXml("ec_tradeorder_body_page_base_dataec_tradeorder_audit" + enumCardType.订单审核.ToString(), @"\SelectFieldInfo\");
            if (uDt.Rows.Count == 0)
            {
                List<string> groupNames = new List<string>() { "ec_tradeorder_body_page_base_data" };

                string json = PubFuncYH.OmsGetViewRetrunJson("ec_tradeorder_audit");
                SetColData setColData = new SetColData(json);
                // GetBodyCloSet's result is stored in the form field ds, so this fetch also
                // replaces the DataSet held there. Only the ec_tradeorder_body_page_base_data
                // group is requested and taken from it.
                ds = setColData.GetBodyCloSet(groupNames);
                uDt = ds.Tables["ec_tradeorder_body_page_base_data"];
                uDt.TableName = "ec_tradeorder_body_page_base_dataec_tradeorder_audit" + enumCardType.订单审核.ToString();
                CardFormFunc.WriteXml("ec_tradeorder_body_page_base_dataec_tradeorder_audit" + enumCardType.订单审核.ToString(), @"\SelectFieldInfo\", uDt);
            }

            return uDt;
        }

        /// <summary>
        /// Keeps row 1 of tableLayoutPanel1 exactly as tall as the filter control whenever the
        /// control changes size.
        /// </summary>
        private void EbFilterCtrl1_Resize(object sender, EventArgs e)
        {
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;

        }

        /// <summary>
        /// A batch search reloads the list through RefreshData.
        /// </summary>
        private void EbFilterCtrl1_BatchSearchClick(object sender, EventArgs e)
        {
            RefreshData();
        }


        /// <summary>
        /// Clicking a solution reloads the list in the same way as a batch search.
        /// </summary>
        private void EbFilterCtrl1_SolutionClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RefreshData();

        }

        /// <summary>
        /// Stores the connection helper, card type, view names and service URL in fields. It must
        /// run before the form is shown, because the Load handler is attached here. The card type
        /// is also written to the static ConstClass.EnumCardType, so the most recent InitForm call
        /// sets it for every reader of that value.
        /// </summary>
        public void InitForm(SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper, enumCardType enumcardType, string cardNumber,
                             string listKey, string listviewName, string headviewName, string bodyviewName, string localeId, string oriUrl, string speVoucher = "")
        {
            // For enumRefundRefTrade no Load handler is attached. Its rows come from the reference
            // search that FilterControl_RunWorkerCompleted starts when TidRef is set.
            if (enumcardType != enumCardType.enumRefundRefTrade)    //非存在参考可以在load时获取数据
            {
                Load += FrmDemo_Load;
            }
            specVoucher = speVoucher;
            this.helper = helper;
            this.cardNumber = cardNumber;
            cKey = listKey;
            this.listviewName = listviewName;
            this.headviewName = headviewName;
            this.bodyviewName = bodyviewName;
            this.localeId = localeId;
            this.oriUrl = oriUrl;
            this.enumCardType = enumcardType;
            ConstClass.EnumCardType = enumcardType;
        }

        /// <summary>
        /// This variant always attaches FrmDemo_Loadref. It also stores toCardName and orderIds in
        /// CardName and CardIds alongside the usual settings.
        /// </summary>
        public void InitForm(string toCardName, List<string> orderIds, SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper, enumCardType enumcardType, string cardNumber,
                             string listKey, string listviewName, string headviewName, string bodyviewName, string localeId, string oriUrl, string speVoucher = "")
        {
            Load += FrmDemo_Loadref;
            specVoucher = speVoucher;
            this.helper = helper;
            this.cardNumber = cardNumber;
            cKey = listKey;
            this.listviewName = listviewName;
            this.headviewName = headviewName;
            this.bodyviewName = bodyviewName;
            this.localeId = localeId;
            this.oriUrl = oriUrl;
            this.enumCardType = enumcardType;
            ConstClass.EnumCardType = enumcardType;
            CardName = toCardName;
            CardIds = orderIds;
        }

        /// <summary>
        /// 带订单方案的参照窗体
        /// </summary>
        /// <param name="solutionName">订单方案名称</param>
        public void InitForm(string solutionName, SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper, enumCardType enumcardType, string cardNumber,
                             string listKey, string listviewName, string headviewName, string bodyviewName, string localeId, string oriUrl, string speVoucher = "")
        {
            // Unlike the first overload, this one attaches the reference Load handler whatever the
            // card type.
            Load += FrmDemo_Loadref;
            specVoucher = speVoucher;
            this.helper = helper;
            this.cardNumber = cardNumber;
            cKey = listKey;
            this.listviewName = listviewName;
            this.headviewName = headviewName;
            this.bodyviewName = bodyviewName;
            this.localeId = localeId;
            this.oriUrl = oriUrl;
            this.enumCardType = enumcardType;
            ConstClass.EnumCardType = enumcardType;
            // FilterControl_RunWorkerCompleted later loads and searches the solution stored here.
            _solutionName = solutionName;
        }

        private void ShowMemoAndMsg(enumCardType cardtype)
        {
            //订单审核，所有订单单独显示客户信息
            if (cardtype == enumCardType.enumBackOrderAudit || cardtype == enumCardType.all)
            {
                // For any other card type, the split control of _uOrderBase is left as it is.
                _uOrderBase.setSplitControl();
            }
        }

        //订单加锁接口
        private void TradeLock(string id, bool isLock)
        {
            // The call does nothing unless isLockActionExcute allows locking for this card type
            // and these switches.
            if (!isLockActionExcute()) return;
            //获取所选订单的快递公司 
            string codepcomp = string.Empty;
            // The order's cshipcode value is sent with its id as a one-entry map from id to
            // cshipcode.
            codepcomp = GetFieldValue(id, "cshipcode");

            Dictionary<string, object> kv = new Dictionary<string, object>();
            kv.Add(id, codepcomp);
            if (isLock)
            {
                // isLock chooses between lockOrder and unLockOrde. Exceptions from either call
                // reach the caller, and RiCheckEdit_CheckStateChanged relies on them to roll the
                // check box back.
                TradeLockAndUnLock.lockOrder(id, kv);
            }
            else
            {
                TradeLockAndUnLock.unLockOrde(id, kv);
            }

        }

        /// <summary>
        /// Batch form of TradeLock. It returns null when locking does not apply; otherwise it
        /// returns the TradeLocReturnInfo from the batch lock or unlock call.
        /// </summary>
        private Model.TradeLocReturnInfo TradeLockAll(List<string> ids, bool isLock)
        {
            if (!isLockActionExcute()) return null;

            Dictionary<string, object> kv = new Dictionary<string, object>();
            // kv gets one entry per id. A repeated id in ids makes Add throw ArgumentException
            // before any lock call is made.
            foreach (string id in ids)
            {
                //获取所选订单的快递公司 
                string codepcomp = string.Empty;
                codepcomp = GetFieldValue(id, "cshipcode");
                kv.Add(id, codepcomp);
            }

            if (isLock)
            {
                return TradeLockAndUnLock.LockOrderAll(ids, kv);
            }
            else
                return TradeLockAndUnLock.UnLockOrdeAll(ids, kv);
        }

        /// <summary>
        /// Decides whether lock calls are made. The card type must be all or enumBackOrderAudit,
        /// and at least one of the TradeOrderAuth and isAuditByMQ switches must be on. For example,
        /// enumBackOrderAudit with only isAuditByMQ on returns true, while enumOrderShipped always
        /// returns false.
        /// </summary>
        private bool isLockActionExcute()
        {
            if ((enumCardType != enumCardType.all && enumCardType != enumCardType.enumBackOrderAudit))
                return false;

            if (!_sysyemSwitches.TradeOrderAuth && !_sysyemSwitches.isAuditByMQ)
                return false;
            return true;
        }

        /// <summary>
        /// Locks the focused order when its row box is checked and unlocks it when the box is
        /// unchecked, keeping iSelectedRowCount and the status text in step. A failed lock or
        /// unlock resets the box in code, which fires this handler again. checkFlag and unCheckFlag
        /// mark that echo so it returns without making a second lock call.
        /// </summary>
        private void RiCheckEdit_CheckStateChanged(object sender, EventArgs e)
        {
            CheckEdit ce = new CheckEdit(); TextEdit t = new TextEdit();
            ce = sender as CheckEdit;
            string id = string.Empty;
            if (iSelectedRowCount < 0)     //解决系统isSelectColumn引起的bug
                iSelectedRowCount = 0;
            if (ce.Checked)
            {
                try
                {
                    if (unCheckFlag)        //取消单个锁定，防止重复锁定
                    {
                        unCheckFlag = false;
                        return;
                    }

                    id = gridVch_list.GetFocusedDataRow()["id"].ToString();
                    TradeLock(id, true);
                    // The count is raised only when TradeLock returned without throwing, which
                    // includes the case where isLockActionExcute made it skip the lock.
                    iSelectedRowCount++;
                }
                catch (Exception)
                {
                    // checkFlag is raised before the box is unchecked. The unchecked event this
                    // causes then takes the early return below instead of unlocking an order that
                    // was never locked.
                    checkFlag = true;
                    ce.Checked = false;
                    CommonCls.DevTips.ShowMsg("当前单据锁定,请稍后重试！", CommonCls.DevTips.MsgType.Warning);
                }
            }
            else
            {
                try
                {
                    if (checkFlag)     //锁定订单失败取消选中状态 防止继续执行解锁
                    {
                        checkFlag = false;
                        return;
                    }

                    id = gridVch_list.GetFocusedDataRow()["id"].ToString();
                    TradeLock(id, false);
                    iSelectedRowCount--;
                }
                catch (Exception)
                {
                    // A failed unlock re-checks the box. unCheckFlag makes the resulting checked
                    // event return without locking again, and no message is shown in this case.
                    unCheckFlag = true;
                    ce.Checked = true;
                }
            }
            // The flagged echo events return before reaching this line, so the status text changes
            // only after a real lock or unlock attempt, including a failed one.
            toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount);
        }

        /// <summary>
        /// Maps a cell value to a check state. Null or DBNull is read as "False". After
        /// lowercasing, true, yes and 1 give checked, and false, no and 0 give unchecked. Any other
        /// text, such as "Y" or "2", is shown as checked.
        /// </summary>
        private void riCheckEdit_QueryCheckStateByValue(object sender, QueryCheckStateByValueEventArgs e)
        {
            string strv;
            if (e.Value != null && e.Value != DBNull.Value)
            {
                strv = e.Value.ToString();
            }
            else
            {
                strv = "False";
            }
            switch (strv.ToLower())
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
            // Handled tells the editor to use the state set here instead of its own value mapping.
            e.Handled = true;
        }

        /// <summary>
        /// 关闭等待界面
        /// </summary>
        private void CloseWaitDailog(bool isDailog = false)
        {
            try
            {
                // The work goes to RunMethod with this form only when isDailog is set or a wait
                // form exists. Inside the action, mWaitDailog is tested for null again before it
                // is used.
                if (isDailog || mWaitDailog != null)
                {

                    RunMethod(new Action(() =>
                    {
                        if (mWaitDailog == null) return;
                        // For a modal wait form, setting DialogResult to OK ends its ShowDialog
                        // call, and the form is then disposed. A modeless form is just closed. In
                        // both cases the field is cleared, so ShowWaitDialog creates a new form
                        // next time.
                        if (isDailog)
                        {
                            mWaitDailog.DialogResult = DialogResult.OK;
                            mWaitDailog.Dispose();
                            mWaitDailog = null;
                        }
                        else
                        {
                            mWaitDailog.Close();
                            mWaitDailog = null;
                        }
                    }), this);
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.Error);
            }
        }

        /// <summary>
        /// 显示等待界面
        /// </summary>
        private void ShowWaitDialog(bool isDailog = false)
        {
            try
            {
                // A visible wait form is closed here, but a new one is created only when
                // mWaitDailog is null.
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }
                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    mWaitDailog.WindowState = FormWindowState.Normal;
                    mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");
                    // With isDailog the form is shown modally, so ShowDialog blocks the calling
                    // thread until the form is closed.
                    if (isDailog)
                    {
                        mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        mWaitDailog.TopLevel = true;  //要设置成true  否则会显示的明细列表已经打开的错误信息

                        mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Error);
            }
        }

        //订单批量修改、拆分--订单等待
        private void ShowWaitDialog(string groupNo, bool isDailog = false)
        {
            try
            {
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }
                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    // The text names the batch group; for example, groupNo "3" gives "第3 组数据正在处理
                    // ...". Apart from this text and not setting WindowState, it works like the
                    // parameterless overload.
                    mWaitDailog.SetFrmWaitValue("请稍候", "第" + groupNo + " 组数据正在处理 ...");
                    if (isDailog)
                    {
                        mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        mWaitDailog.TopLevel = true;  //要设置成true  否则会显示的明细列表已经打开的错误信息
                        mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                        mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Error);
            }
        }
        /// <summary>
        /// 内部接口访问。
        /// </summary>
        /// <param name="jsonpara">转换后的json字符串</param>
        /// <param name="ctype">转换类型</param>
        public void PostData(string jsonpara, convertType ctype)
        {
            string res = string.Empty;
            // _postResult is cleared first. It therefore stays null when the post returns "error",
            // when the reply is rejected, or when the reply cannot be parsed.
            _postResult = null;
            res = helper.post(postUrl, "", jsonpara);

            // A reply of exactly "error" from helper.post skips all parsing, and no error text is
            // set for it.
            if (res != "error")
            {
                try
                {

                    // ctype selects the type the reply is parsed into. In most branches, success
                    // needs code 1 and an empty msg, and a failure stores msg in _postErr.
                    if (ctype == convertType.toDataTable)
                    {
                        JsonResult<DataTable> rt = HttpHelper.ParseTools.Parsemsg<DataTable>(res);
                        if (rt.code == 1 && string.IsNullOrEmpty(rt.msg))
                        {
                            _postResult = rt.data;
                        }
                        else
                        {

                            _postErr = rt.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toDataSet)
                    {
                        JsonResult<DataSet> rt = HttpHelper.ParseTools.Parsemsg<DataSet>(res);
                        if (rt.code == 1 && string.IsNullOrEmpty(rt.msg))
                        {
                            _postResult = rt.data;
                        }
                        else
                        {
                            _postErr = rt.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toDictionary)
                    {
                        // The dictionary branch accepts code 1 even when msg is not empty. It
                        // returns the data and also passes msg on through _postErr.
                        JsonResult<Dictionary<string, string>> rt = HttpHelper.ParseTools.Parsemsg<Dictionary<string, string>>(res);
                        if (rt.code == 1)
                        {
                            _postResult = rt.data;
                            _postErr = rt.msg;
                        }
                        else
                        {
                            _postErr = rt.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toString)
                    {
                        // Code 1 with an empty msg returns data. Code 1 with a non-empty msg but
                        // empty data returns msg as the result; for example, msg "ok" and data ""
                        // give _postResult "ok". Code 1 with both msg and data set counts as a
                        // failure.
                        JsonResult<string> rt = HttpHelper.ParseTools.Parsemsg<string>(res);
                        if (rt.code == 1 && string.IsNullOrEmpty(rt.msg))
                        {
                            _postResult = rt.data;
                        }
                        else if (rt.code == 1 && string.IsNullOrEmpty(rt.data))
                        {
                            _postResult = rt.msg;
                        }
                        else
                        {
                            _postErr = rt.msg;
                            _postResult = null;
                        }
                    }
                    else if (ctype == convertType.toBoolean)
                    {
                        JsonResult<bool> rt = HttpHelper.ParseTools.Parsemsg<bool>(res);
                        if (rt.code == 1 && string.IsNullOrEmpty(rt.msg))
                        {
                            _postResult = rt.data;
                        }
                        else
                        {
                            _postErr = rt.msg;
                            _postResult = null;
                        }
                    }
                }
                catch (Exception)
                {
                    // A parse failure sets only the error text. _postResult stays cleared.
                    _postErr = "返回数据转换失败，请检查调用是否出错";
                }
            }
        }

        /// <summary>
        /// 当内部接口访问参数有多个，将多个参数装成字典传入，生成JSON后再调用内部接口
        /// </summary>
        /// <param name="para">字典类型</param>
        /// <param name="ctype">转换类型</param>
        public void PostData(Dictionary<string, string> para, convertType ctype)
        {
            // Json.NET serializes the dictionary into one JSON object, for example {"id":"5"},
            // which is then posted like a ready-made string.
            string jsonpara = Newtonsoft.Json.JsonConvert.SerializeObject(para);
            PostData(jsonpara, ctype);
        }

        /// <summary>
        /// 刷新界面数据。
        /// </summary>
        public void RefreshData()
        {
            // Runs on the UI thread. It remembers the top visible row and the focused row, reloads
            // on a worker thread, rebuilds the check-box and column editors, and then restores the
            // grid position.
            DoActionBefore();
            focusRow = gridVch_list.TopRowIndex;
            int focusRowHandle = gridVch_list.FocusedRowHandle;
            // _isFocuEvent stays false until the grid position is restored, and FoucsEvent is then
            // called once directly.
            _isFocuEvent = false;
            try
            {
                // LoadData and then DoActionAfter run on this new thread, not on the UI thread.
                Thread t = new Thread(() =>
                {
                    // The order-reference list reads its orders as the list data knows it, MergeList.
                    LoadData(enumCardType == enumCardType.enumRefundRefTrade ? enumCardType.MergeList : enumCardType, pageSize, pageCurrent, true, true);
                    DoActionAfter();
                });
                t.Start();
                // When a new wait form is created here it is modal, so this method does not
                // continue until that form is closed.
                ShowWaitDialog(true);
            }
            catch (Exception ex)
            {
                LoggerUtils.Logger("*********数据刷新异常：[" + ex.Message + ";" + ex.StackTrace + "]*********");
                CloseWaitDailog(true);
                DevTips.ShowMsg("数据刷新出现错误！", DevTips.MsgType.Info);
            }

            // The wait form is closed again after the try, so the grid restoration below runs
            // whether or not an error was reported.
            CloseWaitDailog(true);

            setGridCheckBox();
            SetListColumnEdit();

            // The scroll position and focused handle saved before the reload are put back here.
            gridVch_list.TopRowIndex = focusRow;
            gridVch_list.FocusedRowHandle = focusRowHandle;
            _isFocuEvent = true;
            FoucsEvent();
        }

        /// <summary>
        /// 获取列表选中行并且加载到单据表体
        /// </summary>
        private void FoucsEvent()
        {
            try
            {
                // A disposed voucher panel stops the binding and shows a retry warning.
                if (_uOrderBase.IsDisposed)
                {
                    DevTips.ShowMsg("请重试加载！", DevTips.MsgType.Warning);
                    return;
                }
                //默认不自动定位第一行数据
                if (!falg) return;
                // An empty list clears whatever the panel showed, so it does not keep an order
                // that is no longer listed.
                if (gridVch_list.RowCount <= 0)
                {
                    _uOrderBase.ClearBindData(_enValue);
                    return;
                }
                try
                {
                    // An empty id ends the method. So does a missing focused row or id column,
                    // which throws here and is swallowed.
                    if (string.IsNullOrEmpty(gridVch_list.GetFocusedDataRow()["id"].ToString())) return;

                }
                catch (Exception)
                {

                    return;
                }

                string id = gridVch_list.GetFocusedDataRow()["id"].ToString();
                if (enumCardType == enumCardType.enumRefundRefTrade)    //参考订单是单表头模式，需要特殊处理
                {
                    setCheckBox();
                    BindRefTrdeBodyData(id);
                }
                else
                {
                    // Other card types fetch head and body JSON for the id using the card type's
                    // voucher bill number. When chkLookCL is checked, BindDataStock binds that
                    // JSON instead of BindData.
                    string json = PubFuncYH.OmsGetHeadAndBodyData(id, ConstClass.GetVoucherBillnum(enumCardType));
                    if (chkLookCL.Checked)
                    {
                        _uOrderBase.BindDataStock(json, _enValue, true, null);
                    }
                    else
                    {
                        _uOrderBase.BindData(json, _enValue);

                    }
                    RefreshBaseInfo();
                }
                // A second thread reads seller_memo and buyer_message from the focused row, each
                // only if listTable has that column, and uses an empty string otherwise. bindMsg
                // then receives both values.
                Thread t1 = new Thread(() =>
                {
                    string sellerMemo = string.Empty;
                    string buyerMessage = string.Empty;
                    //获取客户信息和备注信息
                    if (listTable.Columns.Contains("seller_memo"))
                    {
                        sellerMemo = gridVch_list.GetFocusedDataRow() == null ? "" : PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()["seller_memo"]);
                    }
                    if (listTable.Columns.Contains("buyer_message"))
                    {
                        buyerMessage = gridVch_list.GetFocusedDataRow() == null ? "" : PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()["buyer_message"]);
                    }
                    bindMsg(sellerMemo, buyerMessage);
                });
                t1.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 订单列表列设置
        /// </summary>
        private void TradeColSet()
        {

            // Opens the column setup dialog for the Table_3 group of the current list. When the
            // dialog closes with OK, it rebuilds the grid columns from the cached layout and
            // reloads the list.
            DataTable uColDt = new DataTable();
            string json = PubFuncYH.OmsGetSetCol(ConstClass.GetSetColBiinum(_enValue, enumCardType), "Table_3");
            SetColData setcol = new SetColData(json);
            uColDt = setcol.GetHeadColSet();
            FrmColset frm = new FrmColset(uColDt, true, _enValue, enumCardType);
            frm.groupsColSet = new List<string>() { "Table_3" };
            frm.RefershColsetDefaultEvent += FrmColset_RefershColsetDefaultEvent;

            if (DialogResult.OK == frm.ShowDialog())
            {
                // CacheFilterDt rebuilds the filter-solution cache on a BackgroundWorker while the
                // columns are rebuilt here.
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += CacheFilterDt;
                worker.RunWorkerAsync();

                WaitForm_SetDescription.Loading spLoading = new Loading(this);
                try
                {
                    try
                    {
                        // The cached column list is read back under the bill-number-plus-card-type
                        // key. A "selcol" check column captioned 选择 is then appended with order 1
                        // and width 33, shown and not summed, before the grid columns are built
                        // from the list.
                        DataTable dtList = CardFormFunc.ReadXml(ConstClass.GetSetColBiinum(_enValue, enumCardType) + enumCardType.ToString(), @"\SelectFieldInfo\");
                        DataRow row = dtList.NewRow();
                        row["cName"] = "selcol";
                        row["cShowCaption"] = "选择";
                        row["cCaption"] = "选择";
                        row["iOrder"] = "1";
                        row["iColWidth"] = "33";
                        row["bShowit"] = "True";
                        row["cSubId"] = "EC";
                        row["bNeedSum"] = "0";
                        dtList.Rows.Add(row);
                        _selectDt_list = dtList;
                        // enumKV is passed by ref, so InitColumns can replace the form's copy of
                        // it.
                        GridViewSelItemHelper.InitColumns(enumCardType, dtList, gridVch_list, true, ref enumKV);

                        setGridCheckBox();
                        SetListColumnEdit();
                    }
                    catch (Exception ex)
                    {

                        throw ex;
                    }
                }
                finally
                {
                }

                // The list is reloaded so the rebuilt columns are filled with data.
                RefreshData();
            }

        }

        /// <summary>
        /// When the column dialog asks to restore its defaults, the whole column setup runs again
        /// through TradeColSet.
        /// </summary>
        private void FrmColset_RefershColsetDefaultEvent()
        {
            TradeColSet();
        }

        /// <summary>
        /// Rebuilds the cached filter-solution data for the audit order list. The list's filter id
        /// comes from the view-and-model JSON, and that id's filter info yields the solution combo
        /// table. The table is then written under ec_tradeorderlist_auditfilterDt in the
        /// SelectFieldInfo cache.
        /// </summary>
        public void CacheFilterDt(object sender, DoWorkEventArgs e)
        {
            //方案记忆化
            DataTable uFilterDt = new DataTable();
            string gFilterId = string.Empty;
            string json = PubFuncYH.OmsGetViewAndModelRetrunJson("ec_tradeorderlist_audit");
            OmsBill.OmsListCloum omsListCloum = new OmsBill.OmsListCloum(json);
            gFilterId = omsListCloum.GetGFilterId();
            OmsFilter.FilterDataHandle filterData =
                new OmsFilter.FilterDataHandle(
                    PubFuncYH.GetFilterInfo("ec_tradeorderlist_audit", gFilterId));

            uFilterDt = filterData.GetSoulutionComData();
            CardFormFunc.WriteXml("ec_tradeorderlist_auditfilterDt", @"\SelectFieldInfo\", uFilterDt);
        }

        /// <summary>
        /// Reference lists cannot be edited here. Otherwise, a multi-row selection opens batch head
        /// modification, and a single row opens that order for editing.
        /// </summary>
        private void gridList_DoubleClick(object sender, EventArgs e)
        {
            //参照订单不让修改
            if (enumCardType == enumCardType.enumRefundRefTrade) return;
            if (BMultiRowSelected())
                tradeBatModHead();//批量修改订单              
            else
                tradeModify(); //修改订单
        }

        /// <summary>
        /// Opens the focused order in a FrmVoucher tab for single editing. It does so only when a
        /// data row is focused, IsCanModify allows it and, if TradeOrderAuth is on, the order is
        /// not locked.
        /// </summary>
        private void tradeModify()
        {
            try
            {
                Logger.LogInfo("FrmDemo tradeModify Begin");
                string pageName = string.Empty;
                // A negative row handle means no data row is focused, so nothing is opened.
                if (gridVch_list.FocusedRowHandle < 0) return;
                if (!IsCanModify()) return;
                Logger.LogInfo("FrmDemo tradeModify TaskApply Begin ");

                bool bHasAuth = true;

                #region 订单单独修改加锁
                Dictionary<string, string> trade = new Dictionary<string, string>();
                string trade_id = gridVch_list.GetRowCellValue(gridVch_list.FocusedRowHandle, "id").ToString();
                string pubts = gridVch_list.GetRowCellValue(gridVch_list.FocusedRowHandle, "pubts").ToString();
                trade.Add(trade_id, pubts);
                #endregion
                // Lock status is checked only when the TradeOrderAuth switch is on. A locked order
                // shows a warning and is not opened.
                if (_sysyemSwitches != null && _sysyemSwitches.TradeOrderAuth)
                {
                    //判断单据是否被别人锁定
                    if (TradeLockAndUnLock.checkLockStauts(trade_id, null))
                    {
                        DevTips.ShowMsg("订单已被别人锁定,请操作其他单据！", DevTips.MsgType.Warning);
                        return;
                    }
                }

                Logger.LogInfo("FrmDemo tradeModify new FrmVoucher()");
                FrmVoucher frm = new FrmVoucher(ConstClass.GetVoucherBillnum(enumCardType), trade_id, enumCardType);
                frm.eventSaveJson += FrmOnEventSaveJson;
                frm.EventSaveColRefresfVoucher += FrmOnEventSaveColRefresfVoucher;
                FormPortal fpForm = ParentForm as FormPortal;
                PubFuncYH.SortFilterString = gridVch_list.ActiveFilterString;
                // The row's pubts is passed to the voucher as VoucherUtfs, together with the
                // tradesinglemodify action.
                frm.VoucherUtfs = pubts;
                frm.Action = "tradesinglemodify";
                pageName = GetPageName(enumCardType);
                frm.PageName = pageName;
                frm.ParentName = ParentName;
                frm.cardType = enumCardType;
                frm.bHasAuth = bHasAuth;
                frm.Init(trade_id);
                // Any tab with the same page name is closed first, so only one voucher page per
                // page name is open at a time.
                fpForm.OuterTabControlClosePage(pageName);
                Logger.LogInfo("FrmDemo tradeModify frm.ShowDialog Begin");
                fpForm.ShowFormInTabPage(frm, enumCardType.ToString(), pageName);
                Logger.LogInfo("FrmDemo tradeModify frm.ShowDialog End");
            }
            catch (Exception ex)
            {
                // Any exception in these steps, including the null fpForm that results when the
                // parent form is not a FormPortal, is shown as an error message.
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Error);
            }
        }

        /// <summary>
        /// 保存并刷新单据
        /// </summary>
        /// <param name="id"></param>
        private void FrmOnEventSaveColRefresfVoucher(string id)
        {
            // Reopens the voucher tab for the given id after a save, wiring the same save events
            // so the reopened page can trigger this handler again. Unlike tradeModify, it skips
            // the IsCanModify and lock checks, and it reads pubts from the list's focused row.
            string pageName = string.Empty;
            bool bHasAuth = true;
            FrmVoucher frm = new FrmVoucher(ConstClass.GetVoucherBillnum(enumCardType), id, enumCardType);
            frm.eventSaveJson += FrmOnEventSaveJson;
            frm.EventSaveColRefresfVoucher += FrmOnEventSaveColRefresfVoucher;
            FormPortal fpForm = ParentForm as FormPortal;
            PubFuncYH.SortFilterString = gridVch_list.ActiveFilterString;
            frm.Action = "tradesinglemodify";
            pageName = GetPageName(enumCardType);
            frm.PageName = pageName;
            frm.ParentName = ParentName;
            frm.cardType = enumCardType;
            frm.bHasAuth = bHasAuth;
            frm.VoucherUtfs = gridVch_list.GetRowCellValue(gridVch_list.FocusedRowHandle, "pubts").ToString();
            frm.Init(id);
            fpForm.OuterTabControlClosePage(pageName);
            fpForm.ShowFormInTabPage(frm, enumCardType.ToString(), pageName);
        }
    }
}
