/*
 * Runs batch order actions on the rows ticked in the gridVch_list grid: approval, reversal,
 * shipping and upload steps. Each handler commits any pending grid edit and scans the rows whose
 * SelCol is ticked. It skips rows whose state rules them out and collects the rest as an
 * autoID-to-utfs dictionary. AddSessionKey wraps that dictionary with the session key, and the
 * result is serialized to JSON and passed to PostData after _postUrl is set to _oriUrl plus an
 * endpoint path. The shared _postResult and _postErr fields are then read to report success and
 * failure counts, and the list is reloaded with RefreshData.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DevExpress.XtraBars;
using System.Windows.Forms.VisualStyles;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;

#endregion

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        /// <summary>
        /// 财审
        /// </summary> 
        private void tradeFinApprove()
        {      
            // Only autoid, sOrigin, cBizAuditer and cFinAuditer are assigned inside the loop. The
            // other locals keep their empty initial values.
            string autoid = "", tid = "", sOrigin = "", cBizAuditer = "", cFinAuditer = "", bTradePosted = "";
            // Counts selected rows rejected before the request: those with no business auditor and
            // those that already have a financial auditor. This count is added to the failure
            // total in the final message.
            int bizLiveFinCount = 0;//业审或财审为空的
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            // Closing the editor and updating the current row commits an in-progress cell edit. A
            // checkbox ticked just before the action is then visible to GetRowCellValue in the
            // loop below.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // A row counts as selected when SelCol reads "1" or "true" in any letter case, so
                // both numeric and boolean column values are accepted.
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString(); //据来源
                    cBizAuditer = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString(); //业务审核员
                    cFinAuditer = gridVch_list.GetRowCellValue(i, "cFinAuditer").ToString(); //财务审核员
                    // A row qualifies only when it has a business auditor and no financial auditor
                    // yet. Both rejected cases only increment the counter and skip the row.
                    if (string.IsNullOrEmpty(cBizAuditer))
                    {
                        bizLiveFinCount++;
                        continue;
                    }
                    else if (!string.IsNullOrEmpty(cFinAuditer))
                    {
                        bizLiveFinCount++;
                        continue;

                    }
                    else
                    {
                        // The ContainsKey guard keeps a repeated autoID from throwing on Add. The
                        // first row's utfs is kept, and later duplicates are counted neither as
                        // sent nor as failed.
                        if (!tmppara.ContainsKey(autoid))
                            tmppara.Add(autoid, sOrigin);
                    }
                }
                else
                {
                    continue;
                }
            }
            // The request is sent only when at least one row qualified. Otherwise the message
            // reports only rejected rows, or asks the user to select rows.
            if (tmppara.Count > 0)
            {
                // The post runs on a thread-pool thread while ShowWaitDialog is shown on the UI
                // thread. The lambda closes the dialog itself once PostData has filled _postResult
                // or _postErr.
                Task.Run(() =>
                { 
                _postUrl = _oriUrl + "/trade/FinApproveTrade";
                var paras = new Dictionary<string, object>();
                AddSessionKey(tmppara, paras);
                var parastr = JsonConvert.SerializeObject(paras);
                PostData(parastr, convertType.toDictionary);
                CloseWaitDailog(true);
                });
                ShowWaitDialog(true);
                // _postResult is read only after ShowWaitDialog returns. It is cast to a string
                // dictionary because PostData was asked for convertType.toDictionary, and a null
                // result means the request failed and _postErr holds the reason.
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // FinAuditCount is the number the server reports as approved. The indexer throws
                // KeyNotFoundException if the response lacks that key.
                string iSuccount = dic["FinAuditCount"].ToString();
                // This branch covers the server approving fewer rows than were sent. Example: 3
                // sent, 2 rejected locally, server reports 2, giving a failure count of 3 + 2 - 2
                // = 3.
                if (tmppara.Count > VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount))
                {
                    if (bizLiveFinCount > 0)
                        MessageBox.Show("本次成功财审: " + iSuccount + " 条,失败" + (tmppara.Count + bizLiveFinCount - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount)) + "条：未客审或者已财审的单据不能财审");
                    else
                        MessageBox.Show("本次成功财审: " + iSuccount + " 条,失败" + (tmppara.Count + bizLiveFinCount - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount)) + "条");
                }
                else
                {
                    // This branch covers the server count being at least the number sent. Example:
                    // 3 sent, 3 approved, 2 rejected locally, giving 3 - 3 + 2 = 2 failures.
                    if (bizLiveFinCount > 0)
                        MessageBox.Show("本次成功财审: " + iSuccount + " 条,失败" + (VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount) - tmppara.Count + bizLiveFinCount) + "条：未客审或者已财审的单据不能财审");
                    else
                        MessageBox.Show("本次成功财审: " + iSuccount + " 条,失败" + 0 + "条");
                }
                // Reloads the grid so the new audit state and cleared selections show after the
                // message is dismissed.
                RefreshData();

            }
            else if(bizLiveFinCount > 0)
            {
                // No row qualified, but some were selected, so every selected row is reported as a
                // failure and nothing is posted.
                MessageBox.Show("本次成功财审: " + 0 + " 条,失败" + bizLiveFinCount + "条：未客审或者已财审的单据不能财审");
            }
            else
            {            
            if (!string.IsNullOrEmpty(tid))
                MessageBox.Show(tid);
            else
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// 弃审
        /// </summary> 
        private void tradeUnApprove()
        {
            // Both tid and bTradePosted are read per row. tid holds the last selected row's value
            // when the loop ends.
            string autoid = "", tid = "", sOrigin = "", cBizAuditer = "", cFinAuditer = "", cTradePosted = "",bTradePosted="";
            int unStatusIdx = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString(); //据来源
                    cBizAuditer = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString(); //业务审核员
                    cFinAuditer = gridVch_list.GetRowCellValue(i, "cFinAuditer").ToString(); //财务审核员
                    bTradePosted = gridVch_list.GetRowCellValue(i, "bTradePosted").ToString(); 
                    // A row is rejected when it has neither a business nor a financial auditor, or
                    // when bTradePosted is exactly "1". Rows with either auditor set and not
                    // posted are sent.
                    if (string.IsNullOrEmpty(cBizAuditer) && string.IsNullOrEmpty(cFinAuditer)) //判断审核员是否有值
                    {
                        unStatusIdx++;
                        continue;
                    }
                    else if (bTradePosted=="1")                      
                    {
                        unStatusIdx++;
                        continue;
                      
                    }
                    else
                    {
                        if (!tmppara.ContainsKey(autoid))
                            tmppara.Add(autoid, sOrigin);
                    }
                }
                else
                {
                    continue;
                }
            }
            // The reason dialog is shown only when something will be sent, so cancelling it posts
            // nothing and changes no counts.
            if (tmppara.Count > 0)
            {
                // The dialog receives the base URL and a flag string before ShowDialog. After it
                // closes, its Result and the two clear-status options are read inside the task.
                FrmUnApproveReason holdReason = new FrmUnApproveReason();
                holdReason.oriUrl = this.oriUrl;
                holdReason.bFlag = "挂起";
                holdReason.ShowDialog();
                // When bclosed is set, the handler returns without posting or refreshing the grid.
                if (holdReason.bclosed)
                {
                    return;
                }
                // The request carries the reason text and two booleans alongside the session
                // dictionary. The server uses them to clear ship and express state with the
                // reversal.
                Task.Run(() =>
                {
                    string reason = holdReason.Result;
                    bool clearshipstatus = holdReason.ClearShipStatus;
                    bool clearexpressstatus = holdReason.ClearExpressStatus;
                    _postUrl = _oriUrl + "/trade/UnApproveTrade";
                    var paras = new Dictionary<string, object>();
                    AddSessionKey(tmppara, paras);
                    paras.Add("cReason", reason);
                    paras.Add("bClearShipStatus", clearshipstatus);
                    paras.Add("bClearExpressStatus", clearexpressstatus);
                    var parastr = JsonConvert.SerializeObject(paras);
                    PostData(parastr, convertType.toDictionary);
                    CloseWaitDailog(true);
                });
                ShowWaitDialog(true);
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // EffectiveCount is the server's count of rows actually reversed.
                string iSuccount = dic["EffectiveCount"].ToString();
                // With local rejections, failures are sent plus rejected minus succeeded. Example:
                // 4 sent, 1 rejected, 3 succeeded gives 2. Without rejections, the difference is
                // floored at zero, so 4 sent and 5 reported shows 0.
                if (unStatusIdx > 0)
                    MessageBox.Show("本次成功弃审: " + iSuccount + " 条,失败" + (tmppara.Count + unStatusIdx - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount)) + "条：未审核或已过账的单据不能弃审");
                else
                    MessageBox.Show("本次成功弃审: " + iSuccount + " 条,失败" + (tmppara.Count - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount) > 0 ?
                        tmppara.Count - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount) : 0) + " 条");
                RefreshData();

            }
            else if (unStatusIdx > 0)
            {
                // Reached when every selected row was rejected locally, so the rejected count is
                // the whole failure total.
                MessageBox.Show("本次成功弃审: " + 0 + " 条,失败" + unStatusIdx + "条：未审核或已过账的单据不能弃审");

            }
            else
            {
            // Every selected row either increments unStatusIdx or is collected. This branch
            // therefore runs only when nothing was selected, and tid is still empty, so the
            // selection prompt is shown.
            if (!string.IsNullOrEmpty(tid))
                MessageBox.Show(tid);
            else
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// 发货检查
        /// </summary> 
        private void tradeDeliverCheck()
        {
            // The delivery check filters no rows by state: every selected row is collected.
            string autoid = "", sOrigin = "";
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    if (!tmppara.ContainsKey(autoid))
                        tmppara.Add(autoid, sOrigin);
                }
                else
                {
                    continue;
                }
            }
            if (tmppara.Count > 0)
            {
                // Unlike the approval handlers, this call runs synchronously on the UI thread
                // without a wait dialog, so the form blocks until PostData returns.
                _postUrl = _oriUrl + "/trade/DeliverCheck";
                var paras = new Dictionary<string, object>();
                AddSessionKey(tmppara, paras);
                // WhereStr repeats the selected autoIDs as a comma-joined list. Example: keys 12
                // and 15 give "12,15".
                paras.Add("WhereStr", string.Join(",",tmppara.Keys.ToArray()));
                var parastr = JsonConvert.SerializeObject(paras);
                // The response is kept as a string, and ReturnInfo turns _postResult or _postErr
                // into the success or failure message. No RefreshData call follows here.
                PostData(parastr, convertType.toString);
                ReturnInfo(_postResult, _postErr, "发货检查成功!", "发货检查失败:", false, true);
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// Puts the autoID-to-utfs map under AutoidUtfsDic and the current PubFuncYH.SessionId
        /// under SessionKey. Since both use Add, the target dictionary must not already hold either
        /// key, or an ArgumentException is thrown.
        /// </summary>
        private static void AddSessionKey(Dictionary<string, string> tmppara, Dictionary<string, object> paras)
        {
            paras.Add("AutoidUtfsDic", tmppara);
            paras.Add("SessionKey", PubFuncYH.SessionId);
        }
        #region 发货确认
        /// <summary>
        /// 发货确认
        /// </summary> 
        private void tradeShipConfirm()
        {
            // Every variable read in the loop is per row and is overwritten for each selected row.
            // The rejection checks below use only the current row's values.
            string autoid = "", tid = "", sOrigin = "", sStoretype = "", cEBPlatform = "", cExpressCode = "", cShipMode="";
            int iStorecount = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString(); //据来源
                    // Rows with a non-empty istoretype other than "0" are rejected. The original
                    // line comment marks these as store-handled orders.
                    sStoretype = gridVch_list.GetRowCellValue(i, "istoretype").ToString();//门店处理订单跳过
                    cEBPlatform = gridVch_list.GetRowCellValue(i, "cEBPlatform").ToString();
                    cExpressCode = gridVch_list.GetRowCellValue(i, "cExpressCode").ToString();
                    cShipMode = gridVch_list.GetRowCellValue(i, "cShipMode").ToString();
                    // The checks run in order: store type, then platform "udh" in any case, then
                    // an empty express code when cShipMode is EnterpriseDeliver. The first match
                    // rejects the row, and all three add to the same iStorecount.
                    if (!string.IsNullOrEmpty(sStoretype) && sStoretype != "0")
                    {
                        iStorecount++;
                        continue;
                    }
                    else if (!string.IsNullOrEmpty(cEBPlatform) && cEBPlatform.ToLower()=="udh")
                    {
                        iStorecount++;
                        continue;
                    }
                    else if (string.IsNullOrEmpty(cExpressCode) && cShipMode == "EnterpriseDeliver")
                    {
                        iStorecount++;
                        continue;

                    }
                    else
                    {
                        if (!tmppara.ContainsKey(autoid))
                            tmppara.Add(autoid, sOrigin);
                    }
                }
                else
                {
                    continue;
                }
            }
            if (tmppara.Count > 0)
            {
                 // This runs in the background behind the wait dialog, like the approval handlers,
                 // and reads the shared _postResult afterwards.
                 Task.Run(() =>
                { 
                _postUrl = _oriUrl + "/trade/ShipConfirmTrade";
                var paras = new Dictionary<string, object>();
                AddSessionKey(tmppara, paras);
                var parastr = JsonConvert.SerializeObject(paras);
                PostData(parastr, convertType.toDictionary);
                CloseWaitDailog(true);
                });
                ShowWaitDialog(true);
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;                    
                }     
                // The server returns both a success and a failure count under ShipConfirmCount and
                // ShipConfirmFCount. Failures here come from the server rather than being derived
                // from the number sent.
                string iSuccount = dic["ShipConfirmCount"].ToString();
                string iFail = dic["ShipConfirmFCount"].ToString();
                // Local rejections are added to the server's failure count. Example: server fail 1
                // plus 2 rejected rows shows 3 failures.
                if (iStorecount > 0)
                    MessageBox.Show("本次成功发货: " + iSuccount + " 条,失败" + (VoucherControl.PubFuncVoucher.ConvertToInt32(iFail) + iStorecount) + "条：快递单号为空、门店处理订单和U订货订单不能做发货");                
                else
                    MessageBox.Show("本次成功发货: " + iSuccount + " 条,失败 " + iFail + " 条!");                
                RefreshData();
            }
            else if (iStorecount>0)
            {
                // No row qualified, so only local rejections are reported. The return here has no
                // further effect, since the method ends after the if-else chain.
                MessageBox.Show("本次成功发货: " + 0 + " 条,失败" + iStorecount + "条：快递单号为空、门店处理订单和U订货订单不能做发货"); return;
            }
            else
            {
            // Reached only when no row was selected, because every selected row is either
            // collected or counted in iStorecount.
            if (!string.IsNullOrEmpty(tid))
                MessageBox.Show(tid);
            else
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        #endregion

        /// <summary>
        /// 取消发货确认
        /// </summary> 
        private void tradeCancelShipConfirm()
        {
            // No state check applies: every selected row is sent for cancellation.
            string autoid = "", tid = "", sOrigin = "";
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString(); //据来源

                    if (!tmppara.ContainsKey(autoid))
                        tmppara.Add(autoid, sOrigin);
                }
                else
                {
                    continue;
                }
            }
            if (tmppara.Count > 0)
            {
                // Runs synchronously without a wait dialog, and reads the success and failure
                // counts straight from the response.
                _postUrl = _oriUrl + "/trade/CancelShipConfirmTrade";
                var paras = new Dictionary<string, object>();
                AddSessionKey(tmppara, paras);
                var parastr = JsonConvert.SerializeObject(paras);
                PostData(parastr, convertType.toDictionary);
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // Both count keys must be present in the response dictionary, or the indexer
                // throws before any message is shown.
                string iSuccount = dic["CancelShipConfirmCount"].ToString();
                string iFail = dic["CancelShipConfirmFCount"].ToString();
                MessageBox.Show("本次成功取消发货: " + iSuccount + " 条,失败 " + iFail + " 条!");
                RefreshData();

            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// 上传
        /// </summary> 
        private void tradeUpload()
        {
            // The isUpload flag decides which selected rows are sent. Rows already marked uploaded
            // are counted in idx instead.
            string autoid = "", tid = "", sOrigin = "", isUpload = "";
            int idx = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    isUpload = gridVch_list.GetRowCellValue(i, "isUpload").ToString();
                    // A row counts as uploaded when isUpload is "true" or "1" in any case. Any
                    // other value, including empty, lets the row through.
                    if (!string.IsNullOrEmpty(isUpload) && (isUpload.ToLower() == "true" || isUpload.ToLower() == "1"))
                    {
                        idx++;
                        continue;
                    }

                    if (!tmppara.ContainsKey(autoid))
                        tmppara.Add(autoid, sOrigin);
                }
                else
                {
                    continue;
                }
            }
            if (tmppara.Count > 0)
            {
                // Posts in the background behind the wait dialog. The same shared fields carry the
                // result back to this method.
                Task.Run(() =>
                { 
                _postUrl = _oriUrl + "/trade/UploadTrade";
                var paras = new Dictionary<string, object>();
                AddSessionKey(tmppara, paras);
                var parastr = JsonConvert.SerializeObject(paras);
                PostData(parastr, convertType.toDictionary);
                CloseWaitDailog(true);
                });
                ShowWaitDialog(true);
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                string iSuccount = dic["UploadCount"].ToString();
                string iFail = dic["UploadFCount"].ToString();

                // Already-uploaded rows are added to the server's failure count. Example: fail 0
                // with 2 skipped rows shows 2 failures.
                if (idx > 0)
                    MessageBox.Show("本次成功上传: " + iSuccount + " 条,失败" + (VoucherControl.PubFuncVoucher.ConvertToInt32(iFail) + idx) + "条：已上传单据不能再上传");
                else
                    MessageBox.Show("本次成功上传: " + iSuccount + " 条,失败 " + iFail + " 条!");
                RefreshData();
            }
            else if (idx > 0)
            {
                // Every selected row was already uploaded, so nothing is posted and all of them
                // are reported as failures.
                MessageBox.Show("本次成功上传: " + 0 + " 条,失败" + idx + "条：已上传单据不能再上传");
            }
            else
            {
            if (!string.IsNullOrEmpty(tid))
                MessageBox.Show(tid);
            else
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// 取消上传
        /// </summary> 
        private void tradeUploadCancel()
        {
            // This is the mirror of tradeUpload: only rows already marked as uploaded are sent.
            string autoid = "", tid = "", sOrigin = "", isUpload = "";
            int idx = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    isUpload = gridVch_list.GetRowCellValue(i, "isUpload").ToString();
                    // A row is rejected when isUpload is empty, "false" or "0". Any other value,
                    // such as "1" or "true", is treated as uploaded and sent for cancellation.
                    if (string.IsNullOrEmpty(isUpload) || (isUpload.ToLower() == "false") || isUpload.ToLower() == "0")
                    {
                        idx++;
                        continue;
                    }

                    if (!tmppara.ContainsKey(autoid))
                        tmppara.Add(autoid, sOrigin);
                }
                else
                {
                    continue;
                }
            }
            if (tmppara.Count > 0)
            {
                // Runs synchronously on the UI thread with no wait dialog, unlike tradeUpload.
                _postUrl = _oriUrl + "/trade/UploadCancelTrade";
                var paras = new Dictionary<string, object>();
                AddSessionKey(tmppara, paras);
                var parastr = JsonConvert.SerializeObject(paras);
                PostData(parastr, convertType.toDictionary);
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // The response uses the same UploadCount and UploadFCount keys as the upload
                // endpoint.
                string iSuccount = dic["UploadCount"].ToString();
                string iFail = dic["UploadFCount"].ToString();
                // The server's failure count is parsed and the locally rejected rows are added.
                // Example: fail "1" with 2 rejected rows shows 3.
                if (idx > 0)
                    MessageBox.Show("本次成功取消上传: " + iSuccount + " 条，失败 " + (int.Parse(iFail) + idx) + " 条:未上传单据不能取消上传.");
                else
                    MessageBox.Show("本次成功取消上传: " + iSuccount + " 条，失败 " + iFail + " 条!");
                RefreshData();
            }
            else if(idx>0)
            {
                MessageBox.Show("本次成功取消上传: " + 0 + " 条,失败" + idx + "条：未上传单据不能取消上传");
            }
            else
            {
            if (!string.IsNullOrEmpty(tid))
                MessageBox.Show(tid);
            else
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// 分配快递单号
        /// </summary> 
        private void tradeDistributePickLot()
        {
            // cshiplot is the logistics lot number per row. Only rows that already have one are
            // sent for assignment.
            string autoid = "", tid = "", sOrigin = "", cshiplot = "";
            int shiplotstatus = 0;
            Dictionary<string, string> tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    sOrigin = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    cshiplot = gridVch_list.GetRowCellValue(i, "cshiplot").ToString();   //物流单号
                    // An empty cshiplot rejects the row and increments shiplotstatus, which is
                    // later added to the failure total.
                    if (string.IsNullOrEmpty(cshiplot))
                    {
                        shiplotstatus++;
                        continue;
                    }
                    else
                    {
                        if (!tmppara.ContainsKey(autoid))
                            tmppara.Add(autoid, sOrigin);
                    }
                }
                else
                {
                    continue;
                }
            }
            if (tmppara.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/DistributePickLot";
                var paras = new Dictionary<string, object>();
                // WhereStr is taken from the form's totalWhere field rather than from the selected
                // keys, so the request carries both that filter and the autoID map.
                paras.Add("WhereStr", totalWhere);
                AddSessionKey(tmppara, paras);
                var parastr = JsonConvert.SerializeObject(paras);
                PostData(parastr, convertType.toDictionary);   
                Dictionary<string, string> dic = (Dictionary<string, string>)(_postResult);
                if (dic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // TransToSatCount is the only count read here. Failures are derived as rows sent
                // plus rows rejected minus the success count, e.g. 3 sent, 1 rejected and 2
                // succeeded gives 2.
                string iSuccount = dic["TransToSatCount"].ToString();
                if (shiplotstatus > 0)
                    MessageBox.Show("本次成功分配: " + iSuccount + " 条订单,失败" + (tmppara.Count + shiplotstatus - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount)) + "条");
                else
                    MessageBox.Show("本次成功分配: " + iSuccount + " 条订单,失败" + (tmppara.Count - VoucherControl.PubFuncVoucher.ConvertToInt32(iSuccount)) + " 条");
                // The grid is reloaded after the message in both branches, so the assigned lots
                // appear.
                RefreshData();
            }              
                else
            {
            // There is no separate branch for rejected rows. When every selected row lacked a lot
            // number, tid holds the last selected row's tid and that value is shown; only when
            // nothing was selected does the prompt appear.
            if (!string.IsNullOrEmpty(tid))
                MessageBox.Show(tid);
            else
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }


    }
}
