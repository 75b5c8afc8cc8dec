/*
 * Carries out the order-list actions on the trade voucher grid: posting and unposting, remarks,
 * shipment details, kit items and kit splitting, automatic batch and position assignment and
 * weight recalculation, plus saving and restoring the grid layout and drawing and handling custom
 * buttons in the body grid. Most actions follow one pattern: commit the grid editor, collect the
 * checked rows into an autoID-to-utfs dictionary, wrap it with the session key through
 * AddSessionKey, serialize it to JSON and call PostData on _oriUrl plus a trade route. PostData
 * leaves its outcome in the shared fields _postResult and _postErr, so each caller reads them
 * right after the call and before any other post. Some actions first take a task lock with
 * TaskApply and release it with TaskFree in a finally block, and results are reported by message
 * box followed by RefreshData, or through ReturnInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.VoucherControl;
namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : System.Windows.Forms.Form
    {
        #region 单据操作功能

        /// <summary>
        /// Posts the checked orders that are not yet posted. Rows whose bTradePosted reads "true"
        /// in any case, or "1", are counted in i_BizAudit and not sent. In the summary that count
        /// is added to the server's failure count: with 3 successes, 1 failure and 2 rows already
        /// posted, the message reports 3 succeeded and 3 failed.
        /// </summary>
        private void tradePost()
        {
            string focusedMainId = "";
            string pkVal = "";
            string errMsg = "";
            string keyVal = "";
            string keyValTss = "";
            int i_BizAudit = 0;
            Dictionary<string, string> selectedDic = new Dictionary<string, string>();
            // CloseEditor and UpdateCurrentRow push a pending cell edit, such as a SelCol box just
            // ticked, into the row data so the loop below sees it. Without them the last click
            // could be missed.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // The check column may hold "1" or a boolean, and both forms count as checked.
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    // autoID is the dictionary key and utfs its value. If an autoID repeats, only
                    // the first utfs is kept.
                    focusedMainId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    keyVal = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    keyValTss = gridVch_list.GetRowCellValue(i, "bTradePosted").ToString();
                    // An empty bTradePosted is treated as not posted, so the row is sent.
                    if (!string.IsNullOrEmpty(keyValTss) && (keyValTss.ToString().ToLower() == "true" || keyValTss.ToString() == "1"))
                    {

                        i_BizAudit++;
                        continue;
                    }
                    else
                    {
                        if (!selectedDic.ContainsKey(focusedMainId)) selectedDic.Add(focusedMainId, keyVal);
                    }

                }
            }
            if (selectedDic.Count > 0)
            {
                // The wait dialog covers the blocking PostData call and is closed once the result
                // has been read.
                ShowWaitDialog();
                #region 提交
                // _postUrl is a shared field that PostData reads, so it must be set before the
                // call.
                _postUrl = _oriUrl + "/trade/TradePost";
                Dictionary<string, object> pdic = new Dictionary<string, object>();
                AddSessionKey(selectedDic, pdic);
                string jsonInfo = JsonConvert.SerializeObject(pdic);
                // convertType.toDictionary asks PostData to turn the reply into a dictionary. A
                // null result means the post failed, and _postErr then holds the reason.
                PostData(jsonInfo, convertType.toDictionary);
                Dictionary<string, string> dic = (Dictionary<string, string>)_postResult;
                CloseWaitDailog();
                if (dic == null)
                {
                    // After a failed post the list is still refreshed before the method returns.
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // TransToSatCount is the success count and TransToSaFCount the failure count. Both
                // keys must be present in the reply, or the indexer throws KeyNotFoundException.
                string iRet = dic["TransToSatCount"].ToString();
                string iErr = dic["TransToSaFCount"].ToString();
                if (i_BizAudit > 0)
                {

                    // int.Parse requires the failure count to be a plain integer string.
                    MessageBox.Show("本次成功过账: " + iRet + " 条,失败" + (int.Parse(iErr) + i_BizAudit) + "条:已过账单据不能过账");
                }
                else
                    MessageBox.Show("本次成功过账: " + iRet + " 条,失败 " + iErr + " 条!");
                RefreshData();
                #endregion
            }
            else if (i_BizAudit > 0)
            {
                // Every checked row was already posted, so nothing is sent and the list is not
                // refreshed.
                MessageBox.Show("本次成功过账0 条," + i_BizAudit.ToString() + "条：已过账单据不能过账");
            }
            else
            {
                // Reached when no row is checked.
                if (!string.IsNullOrEmpty(errMsg)) MessageBox.Show(errMsg);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// Cancels posting for the checked orders, mirroring tradePost. Here rows whose
        /// bTradePosted reads "false" or "0" are counted as not posted and skipped. An empty value
        /// is sent to the server.
        /// </summary>
        private void tradeUnPost()
        {
            string focusedMainId = "";
            string pkVal = "";
            string errMsg = "";
            string keyVal = "";
            string keyValTss = "";
            int i_BizAudit = 0;
            Dictionary<string, string> selectedDic = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    focusedMainId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    keyVal = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    keyValTss = gridVch_list.GetRowCellValue(i, "bTradePosted").ToString();
                    // The test is the reverse of tradePost: only an explicit false or 0 marks a
                    // row as not posted.
                    if (!string.IsNullOrEmpty(keyValTss) && (keyValTss.ToString().ToLower() == "false" || keyValTss.ToString() == "0"))
                    {

                        i_BizAudit++;
                        continue;
                    }
                    else
                    {
                        if (!selectedDic.ContainsKey(focusedMainId)) selectedDic.Add(focusedMainId, keyVal);
                    }

                }
            }
            if (selectedDic.Count > 0)
            {
                ShowWaitDialog();
                #region 提交
                // Same request shape as posting, sent to the unpost route.
                _postUrl = _oriUrl + "/trade/TradeUnPost";
                Dictionary<string, object> pdic = new Dictionary<string, object>();
                AddSessionKey(selectedDic, pdic);
                string jsonInfo = JsonConvert.SerializeObject(pdic);
                PostData(jsonInfo, convertType.toDictionary);
                Dictionary<string, string> dic = (Dictionary<string, string>)_postResult;
                CloseWaitDailog();
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // A negative success count is shown as "0": -1 becomes "0", while 4 stays "4". The
                // value must parse as an integer.
                string bIsReverse = int.Parse(dic["TransToSatCount"].ToString()) >= 0 ? dic["TransToSatCount"].ToString() : "0";
                string iErr = dic["TransToSaFCount"].ToString();
                if (i_BizAudit > 0)
                {
                    // Skipped unposted rows are added to the server's failure count, as in
                    // tradePost.
                    MessageBox.Show("本次成功取消过账: " + bIsReverse + " 条,失败" + (int.Parse(iErr) + i_BizAudit) + "条:未过账单据不能取消过账");
                }
                else
                    MessageBox.Show("本次成功取消过账: " + bIsReverse + " 条,失败 " + iErr + " 条!");

                RefreshData();
                #endregion
            }
            else if (i_BizAudit > 0)
            {
                // Every checked row was unposted, so nothing is sent.
                MessageBox.Show("本次成功取消过账0 条," + i_BizAudit.ToString() + "条：未过账单据不能取消过账");
            }
            else
            {
                if (!string.IsNullOrEmpty(errMsg)) MessageBox.Show(errMsg);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Opens the kit item list for one order line as a modal dialog. The id is wrapped in
        /// parentheses, so "123" becomes "(123)", the same bracketed form tradeShipDetails builds
        /// for several ids. An audited order opens read-only.
        /// </summary>
        private void tradePtoItems(string focusedMainId, int iPTONum, bool bBizAudited)
        {

            string focusedMainIdx = "(" + focusedMainId + ")";

            FrmSimpleList frmTwoList = new FrmSimpleList();
            enumListType = enumListType.子件明细;
            if (bBizAudited) //如果已客审,则只读
                frmTwoList.SetInitVoucherState(EBVoucherState.ebVchStateView);

            frmTwoList.InitListPara(enumListType, focusedMainIdx);
            // The child form's save check and save click are handled by this form's handlers.
            frmTwoList.eventSaveCheck += Frm_eventSaveCheck;
            frmTwoList.eventSaveClicked += Frm_eventSaveClicked;

            // iPTONum comes from the body row's num column, read in gridVch_body_MouseUp.
            frmTwoList.iPTONum = iPTONum;

            frmTwoList.ShowDialog();
            // CardFormFunc.bNeedRefresh is shared state set while the dialog is open. It is
            // cleared afterwards so a later dialog does not trigger a stale refresh.
            if (CardFormFunc.bNeedRefresh) RefreshData();
            CardFormFunc.bNeedRefresh = false;
        }
        /// <summary>
        /// Posts a kit split for one body line. The body is built directly from the session key and
        /// the single autoID rather than through AddSessionKey, and the reply is read as a string.
        /// ReturnInfo reports success or failure.
        /// </summary>
        private void tradeSplitPtoItems(string focusedMainId)
        {

            #region 提交
            _postUrl = _oriUrl + "/trade/SplitPTOItems";
            Dictionary<string, object> pdic = new Dictionary<string, object>();
            pdic.Add("SessionKey", PubFuncYH.SessionId);
            pdic.Add("autoID", focusedMainId);
            string jsonInfo = JsonConvert.SerializeObject(pdic);
            PostData(jsonInfo, convertType.toString);
            ReturnInfo(_postResult, _postErr, "套件拆解成功,如有异常，请查看错误日志!", "套件拆解失败:", false, true);
            // The id is removed from autoidList whatever the outcome of the post.
            if (autoidList.ContainsKey(focusedMainId)) autoidList.Remove(focusedMainId);
            #endregion

        }
        #region 订单备注

        /// <summary>
        /// 订单备注
        /// </summary>
        private void tradeRemark()
        {

            // This takes the task lock "EB102015". A non-empty message means it is held elsewhere
            // and the action stops. Once taken, the lock is freed when the method ends.
            string _errmsg = TaskApply("EB102015");
            // Trim makes a whitespace-only reply count as success.
            if (_errmsg.Trim() != "") {

                MessageBox.Show(_errmsg.Trim());
                return;
            }
            try
            {
            string focusedMainId = "";
            string pkVal = "";
            Dictionary<string, string> selectedDic = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string strDelete = "";
            // Collects every checked row, with no audit or posting filter.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    focusedMainId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    pkVal = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    strDelete += focusedMainId + ",";
                    if (!selectedDic.ContainsKey(focusedMainId)) selectedDic.Add(focusedMainId, pkVal);
                }
            }            
            if (selectedDic.Count > 0)
            {
                // frmResult collects the remark text. Only when bclosed is true after the dialog
                // is the remark posted. Otherwise nothing is sent and the lock is still freed.
                frmResult frmb = new frmResult();
                frmb.bFlag = "备注";
                frmb.ShowDialog();
                if (frmb.bclosed)
                {
                    string shipperName = frmb.Result;
                    #region 提交
                    _postUrl = _oriUrl + "/trade/RemartTrade";
                    Dictionary<string, object> pdic = new Dictionary<string, object>();
                    AddSessionKey(selectedDic, pdic);
                    // The entered text travels in the cReason field next to the selected ids.
                    pdic.Add("cReason", shipperName);
                    string jsonInfo = JsonConvert.SerializeObject(pdic);
                    PostData(jsonInfo, convertType.toString);
                    // ReturnInfo reads _postResult and _postErr and shows the success text or the
                    // failure prefix with the error.
                    ReturnInfo(_postResult, _postErr, "订单备注成功", "订单备注失败:", false, true);
                    #endregion


                }
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
            }
            finally
            {
                // This runs on every exit from the try block, including a cancelled dialog or an
                // empty selection. The early return above happens before the try, when no lock was
                // taken.
                TaskFree("EB102015");
            }
        }

        #endregion

        
        /// <summary>
        /// Writes the cdVch_base layout to cus_layout.xml under the startup path. This is the file
        /// LoadLayout(false) reads back.
        /// </summary>
        private void SaveLayout()
        {
            string path = PubFuncYH.StartupPath + "/SelectFieldInfo/cus_layout.xml";
            cdVch_base.SaveLayoutToXml(path);            
        }

        /// <summary>
        /// Restores the cdVch_base layout: true loads the default def_layout.xml, false loads the
        /// user's cus_layout.xml. Any exception thrown out of RunMethod is ignored, so a missing or
        /// unreadable file leaves the current layout as it is.
        /// </summary>
        private void LoadLayout(bool breset)
        {
            if (breset)
            {
                string fileName = PubFuncYH.StartupPath + "/SelectFieldInfo/def_layout.xml";
                try
                {
                    RunMethod(delegate
                    {
                        cdVch_base.RestoreLayoutFromXml(fileName);
                    }, this);
                }
                catch { }
            }
            else
            {
                string fileName = PubFuncYH.StartupPath + "/SelectFieldInfo/cus_layout.xml";
                try
                {
                    RunMethod(delegate
                    {
                        cdVch_base.RestoreLayoutFromXml(fileName);
                    }, this);
                }
                catch { }
            }
        }

        /// <summary>
        /// Saves the current layout as the user's custom layout.
        /// </summary>
        private void barbtnsavelayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveLayout();            
        }

        /// <summary>
        /// Loads only the default file and does not overwrite cus_layout.xml, so the saved custom
        /// layout stays on disk until the next save.
        /// </summary>
        private void barbtnresetlayout_ItemClick(object sender, ItemClickEventArgs e)
        {
            LoadLayout(true);
        }

        /// <summary>
        /// 发货明细
        /// </summary>
        private void tradeShipDetails()
        {
            // Opens the shipment detail list for the checked orders that are business-audited.
            // Unaudited rows are skipped without a message. The list is view-only on the
            // posted-document and all-document card types and editable otherwise.
            try
            {
                #region 该功能需要客审的范围进行控制
                // This takes the same task lock as tradeRemark. If it is refused, the message is
                // shown and the finally block still runs on return.
                string _errmsg = TaskApply("EB102015");
                if (_errmsg.Trim() != "")
                {

                    MessageBox.Show(_errmsg.Trim());
                    return;
                }
                #endregion
                string focusedMainId = "";
                string pkVal = "";
                bool bBizAudited = false;

                Dictionary<string, string> selectedDic = new Dictionary<string, string>();
                gridVch_list.CloseEditor();
                gridVch_list.UpdateCurrentRow();
                string strDelete = "";
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                        gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                    {
                        focusedMainId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                        pkVal = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                        // ConvertToBoolean turns the bBizAudited cell into a bool, and only
                        // audited rows continue.
                        bBizAudited = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "bBizAudited"));
                        if (!bBizAudited) continue;
                        // The id is appended before the duplicate check, so a repeated autoID
                        // appears twice in strDelete but once in selectedDic.
                        strDelete += focusedMainId + ",";
                        if (!selectedDic.ContainsKey(focusedMainId)) selectedDic.Add(focusedMainId, pkVal);
                    }
                }

                if (selectedDic.Count > 0)
                {

                    FrmTwoLists frmJieHuo = new FrmTwoLists();
                    enumListType currType = enumListType.发货明细;
                    // This turns the trailing-comma list into a bracketed one: "12,15," becomes
                    // "(12,15)". A selected row always leaves strDelete non-empty here.
                    if (strDelete.Length > 1)
                    {
                        strDelete = "(" + strDelete.Substring(0, strDelete.Length - 1) + ")";
                    }
                    // The card type chooses the voucher state and is also passed to the child form
                    // as a string.
                    if (_enumcardType == enumCardType.TradePostedDoc)
                    {
                        frmJieHuo.SetInitVoucherState(EBVoucherState.ebVchStateView);
                        frmJieHuo.enumcardType = "TradePostedDoc";
                    }
                    else if (_enumcardType == enumCardType.AllDoc)
                    {
                        frmJieHuo.SetInitVoucherState(EBVoucherState.ebVchStateView);
                        frmJieHuo.enumcardType = "AllDoc";
                    }
                    else
                    {
                        frmJieHuo.SetInitVoucherState(EBVoucherState.ebVchStateModify);
                    }

                    frmJieHuo.InitListPara(currType, strDelete);
                    // Batch, position and item-save requests from the child form are handled by
                    // this form's handlers.
                    frmJieHuo.eventSpecifyBatch += Frm_eventSpecifyBatch;
                    frmJieHuo.eventSpecifyPosition += Frm_eventSpecifyPosition;
                    frmJieHuo.eventSaveItem += Frm_eventSaveItem;
                    // The dialog takes this form's width so the two lists have room.
                    frmJieHuo.Width = this.Width;
                    frmJieHuo.ShowDialog();
                    if (CardFormFunc.bNeedRefresh) RefreshData();
                    CardFormFunc.bNeedRefresh = false;
                }
                else
                {
                    // Reached when nothing is checked or no checked row is audited.
                    MessageBox.Show("请勾选已客审数据再进行操作！");
                }
            }
            finally {
                 TaskFree("EB102015");

            }
            
        }

        /// <summary>
        /// Requests automatic batch assignment for every checked row, with no audit filter. The
        /// selection is kept in the shared field tmppara, which is replaced on each call, and sent
        /// to AutoMakeBatch4Trade.
        /// </summary>
        private void tradeAutoPiHao()
        {
            string _autoId = "";
            string _utfs = "";
            tmppara = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string strDelete = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    _autoId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    _utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    strDelete += _autoId + ",";
                    if (!tmppara.ContainsKey(_autoId)) tmppara.Add(_autoId, _utfs);
                }
            }
            if (tmppara.Count > 0)
            {
                #region 提交
                _postUrl = _oriUrl + "/trade/AutoMakeBatch4Trade";
                Dictionary<string, object> pdic = new Dictionary<string, object>();
                AddSessionKey(tmppara, pdic);
                string jsonInfo = JsonConvert.SerializeObject(pdic);
                PostData(jsonInfo, convertType.toString);
                ReturnInfo(_postResult, _postErr, "指定批号成功", "指定批号失败:", false, true);
                #endregion
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// Same as tradeAutoPiHao, but posts to AutoMakePosition4Trade for automatic position
        /// assignment. The selection again replaces tmppara.
        /// </summary>
        private void tradeAutoHuoWei()
        {
            string _autoId = "";
            string _utfs = "";
            tmppara = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string strDelete = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    _autoId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    _utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    strDelete += _autoId + ",";
                    if (!tmppara.ContainsKey(_autoId)) tmppara.Add(_autoId, _utfs);
                }
            }
            if (tmppara.Count > 0)
            {
                #region 提交
                _postUrl = _oriUrl + "/trade/AutoMakePosition4Trade";
                Dictionary<string, object> pdic = new Dictionary<string, object>();
                AddSessionKey(tmppara, pdic);
                string jsonInfo = JsonConvert.SerializeObject(pdic);
                PostData(jsonInfo, convertType.toString);
                ReturnInfo(_postResult, _postErr, "指定货位成功", "指定货位失败:", false, true);
                #endregion
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }


        private void MenuLock_Click(Object sender, EventArgs e)
        {
            // PageTaskApply is called with the page task code and oriUrl. A non-empty reply is
            // shown and the handler returns.
            string _errmsg = PubFuncYH.PageTaskApply("EB102104", oriUrl);
            if (_errmsg != "")
            {
                MessageBox.Show(_errmsg);
                return;
            }
        }

        private void MenuUnLock_Click(Object sender, EventArgs e)
        {
            // This handler makes the same PageTaskApply call with the same code as the lock
            // handler.
            string _errmsg = PubFuncYH.PageTaskApply("EB102104", oriUrl);
            if (_errmsg != "")
            {
                MessageBox.Show(_errmsg);
                return;
            }
        }

        //重量重算
        private void MenuReCalcWeight_Click(Object sender, EventArgs e)
        {
            // Collects every checked row, with no audit or posting filter, and posts the ids to
            // ReCalcTradeWeight. ReturnInfo reports the outcome.
            string _autoId = "";
            string _utfs = "";
            Dictionary<string, string> selectedDic = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    _autoId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    _utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    if (!selectedDic.ContainsKey(_autoId)) selectedDic.Add(_autoId, _utfs);
                }
            }
            if (selectedDic.Count > 0)
            {
                #region 提交
                _postUrl = _oriUrl + "/trade/ReCalcTradeWeight";
                Dictionary<string, object> pdic = new Dictionary<string, object>();
                AddSessionKey(selectedDic, pdic);
                string jsonInfo = JsonConvert.SerializeObject(pdic);
                PostData(jsonInfo, convertType.toString);
                ReturnInfo(_postResult,_postErr, "重量重算完成", "重量重算失败:", false, true);
                #endregion
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }


        private void MenuUnShipLot_Click(Object sender, EventArgs e)
        {
            // Applies for the page task with its own code and shows any refusal message.
            string _errmsg = PubFuncYH.PageTaskApply("EB102077", oriUrl);
            if (_errmsg != "")
            {
                MessageBox.Show(_errmsg);
                return;
            }
        }
        //自动指定批号
        private void MenuAutoBatch_Click(Object sender, EventArgs e)
        {
        }
        //自动指定货位
        private void MenuAutoPosition_Click(Object sender, EventArgs e)
        {
            // Takes the page task lock for the same code tradeRemark uses. A non-empty reply stops
            // the action before any row is read.
            string _errmsg = PubFuncYH.PageTaskApply("EB102015", oriUrl);
            if (_errmsg != "")
            {
                MessageBox.Show(_errmsg);
                return;
            }
            string _autoId = "";
            string _utfs = "";
            string _biztam = string.Empty;
            int _bizsum = 0;
            Dictionary<string, string> selectedDic = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    //判断是否客审
                    _biztam = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    // An empty cBizAuditer means the order has not been business-audited, so the
                    // row is counted and left out.
                    if (string.IsNullOrEmpty(_biztam))
                    {
                        _bizsum++;
                        continue;
                    }
                    _autoId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    _utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    if (!selectedDic.ContainsKey(_autoId)) selectedDic.Add(_autoId, _utfs);
                }
            }
            if (selectedDic.Count > 0)
            {
                #region 提交
                _postUrl = _oriUrl + "/trade/AutoMakePositionAndBatchByBP";
                Dictionary<string, object> pdic = new Dictionary<string, object>();
                AddSessionKey(selectedDic, pdic);
                string jsonInfo = JsonConvert.SerializeObject(pdic);
                // convertType.toBoolean makes the reply a bool. Success requires a non-null true,
                // and only then is the list refreshed.
                PostData(jsonInfo, convertType.toBoolean);
                if (_postResult != null && (bool)_postResult)
                {
                    MessageBox.Show("自动指定批号货位完成!");
                    RefreshData();
                }
                else
                {
                    MessageBox.Show("自动指定批号货位失败:" + _postErr);
                }
                #endregion
            }
            else
            {
                // Reached when nothing is checked or no checked row is audited.
                MessageBox.Show("请勾选已客审数据再进行操作！");
            }


        }

        /// <summary>
        /// 画自定义栏目设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_body_CustomDrawGroupPanel(object sender, CustomDrawEventArgs e)
        {
            // Places a 50x20 button 2 pixels in from the panel's left edge and centres it
            // vertically. For bounds Y=100 and height 30, y = 100 + 15 - 10 = 105.
            drawButton(e, e.Bounds.X + 2, e.Bounds.Y + e.Bounds.Height / 2 - 20 / 2, 50, 20, "栏目设置");
        }
        /// <summary>
        /// Draws the default panel and then a flat button over it. The rectangle is the key into
        /// customButtonDic, so each repaint at the same bounds reuses one CustomButton and its
        /// Status. New bounds add a new entry and leave the old key in place.
        /// </summary>
        private void drawButton(CustomDrawEventArgs e, int x, int y, int width, int height, string btnText)
        {
            e.DefaultDraw();
            Rectangle r = new Rectangle(x, y, width, height);
            CustomButton cb;
            if (!customButtonDic.ContainsKey(r))
            {
                cb = new CustomButton() { OldStatus = ButtonStatus.MouseLeve, Status = ButtonStatus.MouseLeve, BtnText = btnText };
                customButtonDic.Add(r, cb);

            }
            else
            {
                cb = customButtonDic[r];
            }
            e.Graphics.DrawRectangle(Pens.Gray, r);
            // Hover fills the button silver, pressed fills it white, and any other status leaves
            // only the gray outline.
            if (cb.Status == ButtonStatus.MouseHover) e.Graphics.FillRectangle(Brushes.Silver, r);
            else if (cb.Status == ButtonStatus.MouseDown) e.Graphics.FillRectangle(Brushes.White, r);
            // Centres the text. With a button 50 wide and text 40 wide, it starts at r.Left + 25 -
            // 20 = r.Left + 5, and the +1 moves it down one pixel.
            SizeF size = e.Graphics.MeasureString(btnText, Control.DefaultFont);
            e.Graphics.DrawString(btnText, Control.DefaultFont, Brushes.Black,
                new RectangleF(r.Left + r.Width / 2 - size.Width / 2,
                    r.Top + r.Height / 2 - size.Height / 2 + 1,
                    size.Width,
                    size.Height));
            // Handled stops the grid from drawing the panel again over the button.
            e.Handled = true;

        }
        /// <summary>
        /// 响应需要更改过来的自定义表体按钮的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_body_MouseUp(object sender, MouseEventArgs e)
        {
            // With no focused data row the handler returns at once, so none of the custom buttons,
            // including the column-settings one, respond on an empty grid.
            if ((sender as GridView).FocusedRowHandle < 0) return;
            // parentid is read from the focused body row before the hit test, so that row must
            // have a parentid column.
            string fmcChildMainIdTmp = (sender as GridView).GetDataRow((sender as GridView).FocusedRowHandle)["parentid"].ToString();
            // A hit test over every drawn button rectangle; the release point must fall inside
            // one.
            foreach (Rectangle r in customButtonDic.Keys)
            {
                if (r.Contains(e.Location))
                {
                    CustomButton cb = customButtonDic[r];
                    switch (cb.BtnText)
                    {
                        case "保存":
                            SaveFromBody();
                            break;
                        case "子件明细":
                            // The kit count and line id come from the focused body row, while the
                            // audit flag comes from the focused row of the order list.
                            int ipto_Num = PubFuncVoucher.ConvertToInt32((sender as GridView).GetDataRow((sender as GridView).FocusedRowHandle)["num"]);
                            string _autoid = (sender as GridView).GetDataRow((sender as GridView).FocusedRowHandle)["autoid"].ToString();
                            bool bBizAudited = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(gridVch_list.FocusedRowHandle)["bBizAudited"]);
                            tradePtoItems(_autoid, ipto_Num, bBizAudited);
                            break;
                        case "栏目设置":
                            OrderColSet();
                            break;
                        case "套件拆解":
                            //先判断是否已经客审,如果已经客审则提示不能进行套件拆解
                            string _bBizAudited = gridVch_list.GetFocusedDataRow()["cBizAuditer"].ToString();
                            if (string.IsNullOrEmpty(_bBizAudited))
                            {
                                tradeSplitPtoItems(fmcChildMainIdTmp);
                            }
                            else
                            {
                                MessageBox.Show("订单已客审，不能做套件拆解操作!");
                            }
                            break;
                        case "测试4":
                            MessageBox.Show("测试4");
                            break;
                        case "测试5":
                            MessageBox.Show("测试5");
                            break;
                        // An unrecognised button text moves on to the next rectangle instead of
                        // ending the search.
                        default:
                            continue;
                    }
                    // Once one button has been handled, the loop stops.
                    break;

                }
            }
        }
        #endregion
        /// <summary>
        /// The body grid's save button goes through submitData, the same save routine this form
        /// calls elsewhere.
        /// </summary>
        private void SaveFromBody()
        {
            this.submitData();
        }
       

    }
}
