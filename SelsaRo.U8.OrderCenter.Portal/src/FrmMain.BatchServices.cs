/*
 * Handles the order list's actions in FrmMain: it opens new-order voucher tabs and posts what
 * those vouchers save, splits the ticked grid rows into groups of id-to-pubts pairs for batch
 * server services, runs batch unapprove behind a reason dialog, drives the paging toolbar, and
 * turns right-click menu items on or off by card type, selection size and permission codes. Each
 * new FrmVoucher has its events wired back to handlers here, so saving or referencing from one
 * voucher opens the next one. Shared state includes the tradecode field set by GetNewTradeCode,
 * the pageCurrent, pageCount and pageSize values, and the frmUnApproveReasonIsCancel flag. Most
 * actions end with RefreshData reloading the list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using WaitForm_SetDescription;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Maps a card type to its tab page name and, as a side effect, sets the ParentName field
        /// to the matching menu group. A card type with no case returns an empty string and leaves
        /// ParentName as it was.
        /// </summary>
        private string GetPageName(enumCardType cardType)
        {
            string pageName = string.Empty;
            // Several card types share one page, for example backVoucher, tradeship and ShippedDoc
            // all map to the same shipping page as sendVoucher.
            switch (cardType)
            {
                case enumCardType.cReview:////订单客审
                case enumCardType.tradeaudit:
                    pageName = "订单客审单据";
                    ParentName = "订单客审";
                    break;
                case enumCardType.fReview: ////订单财审
                case enumCardType.tradefin:
                    pageName = "订单财审单据";
                    ParentName = "订单财审";
                    break;
                case enumCardType.printVoucher: ////订单打印
                case enumCardType.tradeprint:
                    pageName = "单据打印单据";
                    ParentName = "单据打印";
                    break;
                case enumCardType.sendVoucher: ////订单发货
                case enumCardType.backVoucher: //退货单
                case enumCardType.tradeship:
                case enumCardType.ShippedDoc:
                    pageName = "订单发货单据";
                    ParentName = "订单发货";
                    break;
                case enumCardType.queryVoucher: ////订单查询
                case enumCardType.tradelist:
                    pageName = "订单列表单据";
                    ParentName = "订单列表";
                    break;
            }
            return pageName;
        }

        /// <summary>
        /// Handler for a voucher's eventSaveJson. It acts only when bclosed is true. It posts the
        /// JSON as a modify or an add request depending on action, records the tab page as closed
        /// in the portal, and reloads the list.
        /// </summary>
        private void FrmOnEventSaveJson(string jsondata, bool bclosed, string id, string pubts, string pageName, string action)
        {
            if (bclosed)
            {
                string json = jsondata;
                // An empty object or null JSON returns early, so no request is made, the page is
                // not recorded as closed and the list is not refreshed.
                if (json == "{}" || json == null) return;
                string result = string.Empty;

                FormPortal fromPortal = (ParentForm as FormPortal);
                if (action == "tradesinglemodify")
                {
                    Dictionary<string, string> partParam = new Dictionary<string, string>();
                    // The modify request carries the single order id paired with its pubts value,
                    // which is the same id-to-pubts shape that the batch services build.
                    partParam.Add(id, pubts);
                    CommonActionHttp comnonAction = new CommonActionHttp();
                    comnonAction.RequestHttpTradeModify(id, action, json, partParam, null);
                    DevTips.ShowMsg(comnonAction.GetMsgPop());
                    if (comnonAction.msgmodels.Count > 0)
                    {
                        // Only the first entry of the first message group is inspected, and only
                        // when its action name is the order-modify action.
                        if (comnonAction.msgmodels[0].msgmodels.Count > 0 && comnonAction.msgmodels[0].msgmodels[0].actionName.Equals("订单修改"))
                        {
                            if (comnonAction.msgmodels[0].msgmodels[0].failCount == "1")
                            {
                                // The exception goes back to whoever raised eventSaveJson, so
                                // SaveClosedTapge and RefreshData below are skipped after a failed
                                // modify.
                                throw new Exception("修改失败请勿关闭");
                            }
                        }
                    }
                    
                }
                else if (action == "tradeaddone")
                {
                    CommonActionHttp comnonAction = new CommonActionHttp();
                    comnonAction.RequestHttpTradeAdd(action, json, null);
                    DevTips.ShowMsg(comnonAction.GetMsgPop());
                }
                // Runs for any action value, including ones that match neither branch above. In
                // that case nothing is posted, but the page is still recorded as closed and the
                // list is refreshed.
                fromPortal.SaveClosedTapge(pageName);
                RefreshData();
            }
        }

        /// <summary>
        /// Asks the server for a new trade code. On a "200" result it returns the data and also
        /// stores it in the tradecode field. Any other code returns an empty string and leaves the
        /// field unchanged.
        /// </summary>
        private string GetNewTradeCode()
        {
            string tradeCode = "";
            string strcode = PubFuncYH.PostTradesingleadd("gettradecode", "");
            ResultMsg result = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMsg>(strcode);
            if (result.code == "200")
            {
                tradeCode = result.data;
                // FrmOnEventTradeRefTradeDataHandle reads this field instead of requesting a fresh
                // code, so it gets whichever code was fetched last.
                this.tradecode = tradeCode;
            }
            return tradeCode;
        }

        #region 订单相关
        /// <summary>
        /// Opens FrmUpdateRapid modally with oriUrl as its token parameter. After the dialog
        /// returns, it acts only if the form set bclosed.
        /// </summary>
        private void batchupdateexpresscode()
        {
            string tokenParam = oriUrl;
            FrmUpdateRapid frmUpdateExpressCode = new FrmUpdateRapid();
            frmUpdateExpressCode.InitForm(tokenParam);
            frmUpdateExpressCode.ShowDialog();
            if (frmUpdateExpressCode.bclosed)
            {
                // A null or whitespace-only errMsg shows no message box, but the list is still
                // refreshed.
                if (frmUpdateExpressCode.errMsg != null && frmUpdateExpressCode.errMsg.Trim() != "")
                {
                    MessageBox.Show(frmUpdateExpressCode.errMsg);
                }
                RefreshData();
            }
        }

        /// <summary>
        /// Opens a blank new-order voucher in a portal tab. Its three events are wired to this
        /// form's handlers. Any existing new-order tab is closed first, so only one is open at a
        /// time. hasAuth is always true here.
        /// </summary>
        private void TradeAdd()
        {
            try
            {
                Logger.LogInfo("FrmDemo tradeAdd Begin");

                Logger.LogInfo("FrmDemo tradeAdd TaskApply Begin ");
                bool hasAuth = true;

                Logger.LogInfo("FrmDemo tradeAdd new FrmVoucher() ");
                // This local shadows the tradecode field, but GetNewTradeCode also writes the
                // field on success.
                string tradecode = this.GetNewTradeCode();
                FrmVoucher frm = new FrmVoucher(tradecode);
                frm.eventSaveJson += FrmOnEventSaveJson;
                frm.EventSaveColRefresfVoucher += FrmOnEventSaveColRefresfVoucherAa;
                frm.EventTradeRefTradeDataHandle += FrmOnEventTradeRefTradeDataHandle;
                FormPortal fromPortal = (ParentForm as FormPortal);
                // Copies the grid's current filter into the shared PubFuncYH.SortFilterString
                // before the voucher opens.
                PubFuncYH.SortFilterString = gridVch_list.ActiveFilterString;
                frm.Action = "tradeaddone";
                frm.PageName = "订单新增";
                frm.ParentName ="订单客审";
                frm.cardType = this.enumCardType;
                frm.bHasAuth = hasAuth;
                fromPortal.OuterTabControlClosePage("订单新增");
                Logger.LogInfo("FrmDemo tradeAdd frm.ShowDialog Begin");
                fromPortal.ShowFormInTabPage(frm, "tradeadd", "订单新增");
                Logger.LogInfo("FrmDemo tradeAdd frm.ShowDialog End");
            }
            catch (Exception ex)
            {
                // Shows both the exception message and its stack trace to the user.
                PubFuncVoucher.MsgBox("打开订单新增界面失败，请稍后重试！异常信息：" + ex.Message + ";\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reopens the new-order tab, prefilled from the referenced header and body tables. It
        /// reuses the tradecode field from the last successful GetNewTradeCode rather than fetching
        /// a new code.
        /// </summary>
        private void FrmOnEventTradeRefTradeDataHandle(DataTable dtHead, DataTable dtBody)
        {
            try
            {
                bool hasAuth = true;
                FrmVoucher frm = new FrmVoucher(tradecode, dtHead, dtBody);
                frm.eventSaveJson += FrmOnEventSaveJson;
                frm.EventSaveColRefresfVoucher += FrmOnEventSaveColRefresfVoucherAa;
                frm.EventTradeRefTradeDataHandle += FrmOnEventTradeRefTradeDataHandle;
                FormPortal fromPortal = (ParentForm as FormPortal);
                PubFuncYH.SortFilterString = gridVch_list.ActiveFilterString;
                frm.Action = "tradeaddone";
                frm.PageName = "订单新增";
                frm.ParentName = "订单客审";
                frm.cardType = this.enumCardType;
                frm.bHasAuth = hasAuth;
                fromPortal.OuterTabControlClosePage("订单新增");
                fromPortal.ShowFormInTabPage(frm, "tradeadd", "订单新增");
            }
            catch (Exception ex)
            {
                PubFuncVoucher.MsgBox("参照返回失败，请稍后重试！异常信息：" + ex.Message + ";\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Opens a fresh new-order tab with a newly fetched trade code, using the same wiring as
        /// TradeAdd. Unlike TradeAdd it has no try/catch, so exceptions reach whoever raised
        /// EventSaveColRefresfVoucher.
        /// </summary>
        private void FrmOnEventSaveColRefresfVoucherAa(string id)
        {
            
            bool hasAuth = true;
            string tradecode = this.GetNewTradeCode();
            FrmVoucher frm = new FrmVoucher(tradecode);
            frm.eventSaveJson += FrmOnEventSaveJson;
            frm.EventSaveColRefresfVoucher += FrmOnEventSaveColRefresfVoucherAa;
            frm.EventTradeRefTradeDataHandle += FrmOnEventTradeRefTradeDataHandle;
            FormPortal fromPortal = (ParentForm as FormPortal);
            PubFuncYH.SortFilterString = gridVch_list.ActiveFilterString;
            frm.Action = "tradeaddone";
            frm.PageName = "订单新增";
            frm.ParentName = "订单客审";
            frm.cardType = this.enumCardType;
            frm.bHasAuth = hasAuth;
            Logger.LogInfo("FrmDemo tradeAdd frm.ShowDialog Begin");
            fromPortal.OuterTabControlClosePage(frm.PageName);
            fromPortal.ShowFormInTabPage(frm, "tradeadd", "订单新增");
            Logger.LogInfo("FrmDemo tradeAdd frm.ShowDialog End");
            
        }

        

        /// <summary>
        /// Returns an empty string for any Auth_ID and makes no request.
        /// </summary>
        public string TaskApply(string Auth_ID)
        {
            return "";
        }

        /// <summary>
        /// Returns an empty string for any Auth_ID and makes no request.
        /// </summary>
        public string TaskFree(string Auth_ID)
        {
            return "";
        }

        /// <summary>
        /// 服务处理,批量审核、批量弃审、批量保留、批量释放、批量作废、批量中止、批量关闭、批量激活、批量打印
        /// </summary>
        /// <param name="enumService"></param>
        private void RequestHttpService(ServiceIdEnum enumService)
        {
            int iRowSelectCount = 0;
            int iGroup = 0;
            List<string> ids = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> jsonGroup
                = new Dictionary<string, Dictionary<string, string>>();

            // True when enumService is in ConstClass.HasShipCodeOnlyOneHttpList. In that case only
            // the first selected row for each non-empty shipping code is sent. Rows with no
            // shipping code are always sent.
            bool hasShipCodeOnlyOne = ConstClass.HasShipCodeOnlyOneHttpList().Contains(enumService);
            //出库服务如果有快递单号，则过滤部分数据
            List<string> groupShipCodes = new List<string>();
            // Commits any in-progress cell edit to the row before the selection and cell values
            // are read.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            try
            {
                _loadingShow.ShowMessage();
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {
                        iRowSelectCount += 1;
                        string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                        string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        // A repeated id within the current group is skipped, but it still counts
                        // toward iRowSelectCount.
                        if (!ids.Contains(id))
                        {
                            #region 出库服务如果有快递单号，则过滤部分数据
                            if (hasShipCodeOnlyOne)
                            {
                                string shippingCode = string.Empty;
                                shippingCode = GetFieldValue(id, "cshipcode");
                                if (string.IsNullOrEmpty(shippingCode))
                                {
                                    ids.Add(id);
                                    partParam.Add(id, pubts);
                                }
                                else
                                {
                                    // groupShipCodes is never cleared during the call, so a
                                    // shipping code already sent in an earlier group is filtered
                                    // out in later groups too.
                                    if (!groupShipCodes.Contains(shippingCode))
                                    {
                                        ids.Add(id);
                                        partParam.Add(id, pubts);
                                        groupShipCodes.Add(shippingCode);
                                    }
                                }
                            }
                                #endregion
                            else
                            {
                                ids.Add(id);
                                partParam.Add(id, pubts);
                            }
                        }
                        // Flushes a full group. For example, if groupReqNum were 50, then 120
                        // distinct selected rows would give groups "1" and "2" of 50 each, and a
                        // leftover group "3" of 20 would be added after the loop.
                        if (ids.Count >= ConstClass.groupReqNum)
                        {
                            iGroup += 1;
                            // A deep copy is stored because partParam is cleared and reused for
                            // the next group right after.
                            jsonGroup.Add(iGroup.ToString(), ComMethod.DeepCopy(partParam));
                            partParam.Clear();
                            ids.Clear();
                        }
                    }
                }
                //筛出来不够一组的串放进字典
                if (ids.Count == 0 && iRowSelectCount == 0)
                {
                    DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Tip);
                    return;
                }
                // Adds the final partial group. When the selection size is an exact multiple of
                // groupReqNum, ids is already empty and no extra group is added.
                if (ids.Count > 0)
                {
                    iGroup += 1;
                    jsonGroup.Add(iGroup.ToString(), ComMethod.DeepCopy(partParam));
                }
                if (iGroup > 0)
                {
                    // The groups are handed to ThreadPoolInvoke along with
                    // externalDataForUnHoldNew. The outcome comes back through
                    // ThreadPoolInvoke_EventThreadPoolEndResult, which shows the message and may
                    // refresh.
                    ThreadPoolInvoke threadPoolInvoke = new ThreadPoolInvoke();
                    threadPoolInvoke.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    threadPoolInvoke.InitStartThreadPool(enumService, jsonGroup, externalDataForUnHoldNew);
                    _loadingShow.HideMessage();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged and the loading overlay is hidden. The user sees no
                // message.
                WriteLogMsg.Write(@"发生异常：" + ex.Message);
                _loadingShow.HideMessage();
            }
            finally
            {
                // Also runs on the early return for an empty selection, so the overlay shown above
                // is always hidden.
                _loadingShow.HideMessage();
            }
        }

        /// <summary>
        /// Hides the loading overlay and shows the summary message. It reloads the list only when
        /// isFreshen is true, and reservDic is not read.
        /// </summary>
        private void ThreadPoolInvoke_EventThreadPoolEndResult(string msg, bool isFreshen,Dictionary<string,object> reservDic)
        {
            _loadingShow.HideMessage();
            DevTips.ShowMsg(msg);
            if (isFreshen)
            {
                RefreshData();
            }
        }
        

        /// <summary>
        /// 批量弃审
        /// </summary>
        private void tradeUnApprove()
        {
            // Collects the ticked rows the same way as RequestHttpService, but under the
            // UnBizapprove shipping-code rule. It asks for a reason once per call, then sends
            // "unapprove" requests in groups on background tasks. All groups share the same
            // externalData and CommonActionHttp instance.
            string id = "";
            string tid = "";
            string pubts = "";
            int iRowSelectCount = 0;
            string cUnApproveReason = string.Empty;
            List<string> ids = new List<string>();
            bool isCall = true;
            int iGroup = 0;
            bool is_bizaudited=false;
            CommonActionHttp comnonAction = new CommonActionHttp();
            Dictionary<string, object> externalData = new Dictionary<string, object>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();

            // Decides the shipping-code filtering by ServiceIdEnum.UnBizapprove, whichever batch
            // action led here.
            bool hasShipCodeOnlyOne = ConstClass.HasShipCodeOnlyOneHttpList().Contains(ServiceIdEnum.UnBizapprove);
            List<string> groupShipCodes = new List<string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
                if (IsRowSelected(i))
                {
                    iRowSelectCount += 1;
                    id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();

                    pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    is_bizaudited = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "isbizaudited").ToString());
                    bool isConfirm = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "isfinaudited").ToString());
                    bool isHold = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "isHold").ToString());

                    //收集ID
                    if (!ids.Contains(id))
                    {
                        #region 出库服务如果有快递单号，则过滤部分数据
                        if (hasShipCodeOnlyOne)
                        {
                            string shippingCode = string.Empty;
                            shippingCode = GetFieldValue(id, "cshipcode");
                            if (string.IsNullOrEmpty(shippingCode))
                            {
                                ids.Add(id);
                                partParam.Add(id, pubts);
                            }
                            else
                            {
                                if (!groupShipCodes.Contains(shippingCode))
                                {
                                    ids.Add(id);
                                    partParam.Add(id, pubts);
                                    groupShipCodes.Add(shippingCode);
                                }
                            }
                        }
                        #endregion
                        else
                        {
                            ids.Add(id);
                            partParam.Add(id, pubts);
                        }
                    }

                    // isCall is true only until the reason dialog has been answered, so the dialog
                    // opens once, on the first selected row.
                    if (isCall)
                    {
                        // If a cancel event left the flag set from before, this call clears it and
                        // stops before showing the dialog or sending anything.
                        if (this.frmUnApproveReasonIsCancel)
                        {
                            this.frmUnApproveReasonIsCancel = false;
                            return;
                        }
                        else
                        {
                            this.frmUnApproveReasonIsCancel = false;
                            //弹出审核意见窗体
                            FrmUnApproveReason approvalReason = new FrmUnApproveReason();
                            approvalReason.eventFrmUnApproveReasonIsCancel += HoldReason_eventFrmUnApproveReasonIsCancel;
                            approvalReason.bFlag = "挂起";
                            approvalReason.ShowDialog();
                            // When the dialog reports bclosed, the method returns without sending
                            // any request.
                            if (approvalReason.bclosed)
                                return;
                             // The reason text and the three clear-status choices, converted to
                             // integer strings, go under the "data" key of externalData for every
                             // group's request.
                             Dictionary<string, object> dic1 = null;
                             dic1 = new Dictionary<string, object>();
                            dic1.Add("cUnApproveReason", approvalReason.Result);
                            dic1.Add("bClearShipStatus", PubFuncVoucher.ConvertBoolToInt(approvalReason.ClearShipStatus).ToString());
                            dic1.Add("bClearExpressStatus", PubFuncVoucher.ConvertBoolToInt(approvalReason.ClearExpressStatus).ToString());
                            dic1.Add("bClearPickupStatus", PubFuncVoucher.ConvertBoolToInt(approvalReason.ClearPickupStatus).ToString());
                            externalData.Add("data", dic1);
                            isCall = false;
                        }
                    }


                    //加快执行速度
                    if (ids.Count >= ConstClass.groupReqNum)
                    {
                        iGroup += 1;

                        // A full group is sent on a background task that calls
                        // CloseWaitDailog(true) when done. ShowWaitDialog is then called with the
                        // group number.
                        Task.Run(() =>
                        {
                            comnonAction.RequestHttpActionMethod("unapprove", ids, partParam, externalData);
                            ids.Clear();
                            partParam.Clear();
                            CloseWaitDailog(true);
                        });
                        ShowWaitDialog(iGroup.ToString(), true);
                    }
                }

            // With nothing ticked, the reason dialog was never shown, and only the tip appears.
            if (iRowSelectCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Tip);
                return;

            }
            else
            {
                //筛出来不够一组的串放进字典

                if (ids.Count > 0)
                {
                    // Sends the leftover group, the same way as a full group.
                    this.frmUnApproveReasonIsCancel = false;
                    iGroup += 1;

                    Task.Run(() =>
                    {
                        comnonAction.RequestHttpActionMethod("unapprove", ids, partParam, externalData);
                        CloseWaitDailog(true);
                    });
                    ShowWaitDialog(iGroup.ToString(), true);
                }
                // Shows the messages collected so far on the shared CommonActionHttp and reloads
                // the list whenever at least one group was sent.
                if (iGroup > 0)
                {
                    DevTips.ShowMsg(comnonAction.GetMsgPop());
                    RefreshData();
                }
            }


        }

        /// <summary>
        /// Set by the reason dialog's cancel event. tradeUnApprove reads and clears this flag.
        /// </summary>
        private void HoldReason_eventFrmUnApproveReasonIsCancel(bool isCancel)
        {
            this.frmUnApproveReasonIsCancel = isCancel;
        }

        #endregion

        /// <summary>
        /// 第一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblFirstPage_Click(object sender, EventArgs e)
        {
            // Navigation buttons only write the page text. tsTxtCurrentPage_TextChanged then
            // parses it and reloads, so the box must not have focus for the jump to happen.
            tsTxtCurrentPage.Text = "1";
        }

        /// <summary>
        /// 键入页码改变按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TsTxtPageRows_KeyUp(object sender, KeyEventArgs e)
        {
            // Applies the page size on Enter. Text that is not an integer shows a message. Zero or
            // negative values are ignored without a message. The current page number is kept.
            if (e.KeyCode == Keys.Enter)
            {

                int value;
                if (!int.TryParse(tsTxtPageRows.Text, out value))
                {
                    DevTips.ShowMsg("每页行数必须是正整数。");
                    return;
                }
                if (value > 0)
                {
                    pageSize = value;
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// 回车键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TsTxtCurrentPage_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                int value;
                if (!int.TryParse(tsTxtCurrentPage.Text, out value))
                {
                    MessageBox.Show("当前页必须是正整数。");
                    return;
                }
                // Only the upper bound is clamped. For example, with pageCount 5, entering 9 loads
                // page 5.
                if (value > pageCount) value = pageCount;
                pageCurrent = value;
                RefreshData();
            }
        }


        /// <summary>
        /// 键入页码改变按键（强制刷新后，页码数会变化，会触发此事件）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsTxtCurrentPage_TextChanged(object sender, EventArgs e)
        {
            // isRenewInit suppresses reloads while the page text is being set during a refresh.
            if (isRenewInit)
            {
                return;
            }
            // Typing in the focused box does not reload on each keystroke. Enter is handled by
            // TsTxtCurrentPage_KeyUp instead.
            if (tsTxtCurrentPage.Focused)
            {
                return;
            }
            if (!int.TryParse(tsTxtCurrentPage.Text, out int value))
            {
                MessageBox.Show("当前页必须是正整数。");
                return;
            }

            if (value > pageCount) value = pageCount;
            // Skips the reload when the text already matches the loaded page. For example, if
            // pageCurrent is 3, the Next button writes "4", so pageCurrent becomes 4 and
            // RefreshData runs once.
            if (pageCurrent == value)
            {
                return;
            }
            pageCurrent = value;
            RefreshData();
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblLastPage_Click(object sender, EventArgs e)
        {
            tsTxtCurrentPage.Text = pageCount.ToString();
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblPrevious_Click(object sender, EventArgs e)
        {
            // Does nothing on page 1, so the text is never set below 1 from here.
            if (pageCurrent <= 1) return;
            tsTxtCurrentPage.Text = (pageCurrent - 1).ToString();
        }
        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblNext_Click(object sender, EventArgs e)
        {
            // Does nothing on the last page, so the text never goes past pageCount from here.
            if (pageCurrent >= pageCount) return;
            tsTxtCurrentPage.Text = (pageCurrent + 1).ToString();
        }


        /// <summary>
        /// 订单列表右键菜单显示方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_list_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // For logisticsAccount the menu items keep whatever state they had before.
            if (enumCardType == enumCardType.logisticsAccount) return;

            // Lock and unlock start enabled only for the customer-review and query card types. The
            // permission check further down can still turn them off.
            if (enumCardType == enumCardType.cReview || enumCardType == enumCardType.queryVoucher)
            {
                lockTrade.Enabled = true;
                unlockTrade.Enabled = true;
            }
            else
            {
                lockTrade.Enabled = false;
                unlockTrade.Enabled = false;
            }
            // Sets item visibility first, then disables every selection-dependent item, then
            // re-enables them only for a single selected row.
            MenuBatModHead.Visible = true;
            MenuBatModBody.Visible = false;
            MenuLock.Visible = false;
            MenuUnLock.Visible = false;
            MenuReCalcWeight.Visible = true;
            MenuUnShipLot.Visible = false;
            MenuAutoBatch.Visible = false;
           
            if (enumCardType == enumCardType.simpleQuery || enumCardType == enumCardType.queryVoucher)
            {
                MenuAutoPosition.Visible = false;
            }
            else
            {
                MenuAutoPosition.Visible = true;
            }

            // Counts the grid's selected rows, which is a separate thing from the ticked rows that
            // the batch services read through IsRowSelected.
            int iRowCount = gridVch_list.SelectedRowsCount;
            MenuBatModHead.Enabled = false;
            MenuBatModBody.Enabled = false;
            MenuLock.Enabled = false;
            MenuUnLock.Enabled = false;
            MenuReCalcWeight.Enabled = false;
            MenuUnShipLot.Enabled = false;
            MenuAutoBatch.Enabled = false;
            MenuAutoPosition.Enabled = false;
            upLoadFlagAndMemo.Enabled = false;
            // simpleQuery leaves every selection-dependent item disabled and skips the permission
            // checks.
            if (enumCardType == enumCardType.simpleQuery) return;
            // Exactly one selected row enables all the items. Zero rows, or more than one, leave
            // them disabled.
            if (iRowCount == 1)
            {
                MenuBatModHead.Enabled = true;
                MenuBatModBody.Enabled = false;
                MenuLock.Enabled = true;
                MenuUnLock.Enabled = true;
                MenuReCalcWeight.Enabled = true;
                MenuUnShipLot.Enabled = true;
                MenuAutoBatch.Enabled = true;
                MenuAutoPosition.Enabled = true;
                upLoadFlagAndMemo.Enabled = true;
            }
            else if (iRowCount > 1)
            {
                MenuBatModHead.Enabled = false;
                MenuBatModBody.Enabled = false;
                MenuLock.Enabled = false;
                MenuUnLock.Enabled = false;
                MenuReCalcWeight.Enabled = false;
                MenuUnShipLot.Enabled = false;
                MenuAutoBatch.Enabled = false;
                MenuAutoPosition.Enabled = false;
                upLoadFlagAndMemo.Enabled = false;
            }

            // Administrators keep the state set above. Only non-admin users go through the
            // permission-code checks.
            if (PubFuncYH.bAdmin) ///管理员
            {

            }
            else
            {
                // Because && binds tighter than ||, each card type is paired with its own
                // permission code. A missing or empty code list disables the items for every card
                // type.
                if (PubFuncYH.authCodeList == null || PubFuncYH.authCodeList.Count == 0 ||
                    enumCardType == enumCardType.cReview && !PubFuncYH.authCodeList.Contains("ECORDER0120") ||
                    enumCardType == enumCardType.fReview && !PubFuncYH.authCodeList.Contains("ECORDER0230") ||
                    enumCardType == enumCardType.printVoucher && !PubFuncYH.authCodeList.Contains("ECORDER0320") ||
                    enumCardType == enumCardType.sendVoucher && !PubFuncYH.authCodeList.Contains("ECORDER0720"))
                {
                    MenuBatModHead.Enabled = false;
                    MenuBatModBody.Enabled = false;
                    MenuLock.Enabled = false;
                    MenuUnLock.Enabled = false;
                    MenuReCalcWeight.Enabled = false;
                    MenuUnShipLot.Enabled = false;
                    MenuAutoBatch.Enabled = false;
                    MenuAutoPosition.Enabled = false;
                    // giftReCal is only ever disabled by this method, never enabled.
                    giftReCal.Enabled = false;
                }
                // Flag and memo upload needs ECORDER019 in addition to having exactly one row
                // selected.
                if (PubFuncYH.authCodeList == null
                    || PubFuncYH.authCodeList.Count == 0
                    || !PubFuncYH.authCodeList.Contains("ECORDER019")
                    )
                {
                    upLoadFlagAndMemo.Enabled = false;
                }
                // Lock and unlock need ECORDER020, whatever the card type.
                if (
                    (PubFuncYH.authCodeList == null
                    || PubFuncYH.authCodeList.Count == 0
                    || !PubFuncYH.authCodeList.Contains("ECORDER020"))
                   )
                {
                    unlockTrade.Enabled = false;
                    lockTrade.Enabled = false;
                }
                //开票操作权限
                if (
                    (PubFuncYH.authCodeList == null
                    || PubFuncYH.authCodeList.Count == 0
                    || !PubFuncYH.authCodeList.Contains("ECORDER022"))
                   )
                {
                    // Without ECORDER022 the invoice item is disabled and hidden. This method
                    // never sets it back to enabled or visible.
                    tmInvoice.Enabled = false;
                    tmInvoice.Visible = false;
                }
            }
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Each of the three test items shows its own fixed message, and other items are
            // ignored.
            if (e.ClickedItem.Name == "MenuTest1")
            {
                MessageBox.Show("test1");
            }
            else if (e.ClickedItem.Name == "MenuTest2")
            {
                MessageBox.Show("test2");
            }
            else if (e.ClickedItem.Name == "MenuTest3")
            {
                MessageBox.Show("test3");
            }
        }


        private void ebFilterCtrl1_SearchClick(object sender, EventArgs e)
        {
            // isHandSearch is true only for the duration of RefreshData. The saved filter string,
            // the saved sort columns and the grid's sorting are all cleared first, so the search
            // starts unsorted and unfiltered.
            isHandSearch = true;
            PubFuncYH.SortFilterString = "";
            PubFuncYH.SortList = new List<GridColumn>();
            this.gridVch_list.ClearSorting();
            RefreshData();
            isHandSearch = false;
        }

        #region 快递

        private void MenuBatModHead_Click(object sender, EventArgs e)
        {
            // Calls GetTemplateData and then tradeBatModHead, in that order.
            GetTemplateData();
            tradeBatModHead();
        }

        
        #endregion
    }
}
