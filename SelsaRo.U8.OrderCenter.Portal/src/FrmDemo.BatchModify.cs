/*
 * Runs the order-list actions behind this form's menus: batch edit of order heads and order lines,
 * open, close, hold, release, lock and unlock, plus the save and batch-number callbacks raised by
 * a child form. Each grid action first reads the ticked rows of gridVch_list into a dictionary
 * keyed by autoID, skipping rows whose state rules them out. It may then show a dialog and builds
 * a parameter dictionary through AddSessionKey. The dictionary is serialized with Json.NET and
 * sent with PostData. Every send assigns the shared field _postUrl just before PostData and reads
 * _postResult and _postErr right after it, so these steps must stay in that order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using System.Speech.Synthesis;


using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraGrid.Views.Grid;
using System.Xml.Serialization;
using Spring.Aop;
using DevExpress.XtraGrid.Views.Layout;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using DevExpress.XtraGrid.Columns;
using System.Security.Policy;


namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        //批量修改
        private void tradeBatModHead()
        {
            // The head batch edit runs only when the form's Name is one of these three list
            // states; any other Name shows the message and stops before the permission check or
            // any grid read.
            if (this.Name != "UnApprovedDoc" && this.Name != "UnShippedDoc" && this.Name != "PrintDoc")
            {
                MessageBox.Show("该状态下不允许批改！");
                return;
            }
            // Permission gate: PageTaskApply gets a task code and oriUrl, and any non-empty return
            // is shown as the refusal text and ends the action.
            string result = PubFuncYH.PageTaskApply("EB102015", oriUrl);
            if (result != "")
            {
                MessageBox.Show(result);
                return;
            }
            string autoID = "";
            string url = "";
            // Maps each selected autoID to that row's utfs value, so duplicate autoIDs collapse to
            // one entry that keeps the first utfs seen.
            Dictionary<string, string> orders = new Dictionary<string, string>();
            // CloseEditor and UpdateCurrentRow commit a checkbox edit still open in the grid, so a
            // tick made just before the menu click is visible to the SelCol reads below.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // A row counts as selected when SelCol reads "1" or, ignoring case, "true", so
                // both numeric and boolean check columns work.
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    string cBizAuditer = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    if (cBizAuditer != "" && this.Name != "UnApprovedDoc" && this.Name != "UnShippedDoc" && this.Name != "PrintDoc")
                    {
                        continue;
                    }

                    // The ContainsKey guard keeps Dictionary.Add from throwing ArgumentException
                    // when two grid rows share an autoID.
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                frmBatchModify frm = new frmBatchModify();
                // HeadId follows the form's Name: "unship" for UnShippedDoc, "print" for PrintDoc,
                // otherwise "head". After the guard at the top, only UnApprovedDoc can reach the
                // "head" case.
                if (this.Name == "UnShippedDoc")
                {
                    frm.HeadId = "unship";
                }
                else if (this.Name == "PrintDoc")
                {
                    frm.HeadId = "print";
                }
                else {
                    frm.HeadId = "head";
                }
                // This method passes iFlag 0 to frmBatchModify, and tradeBatModBody passes 1.
                frm.iFlag = 0;
                // ShowDialog blocks until the dialog closes, and nothing is sent unless the dialog
                // reports bClose afterwards.
                frm.ShowDialog();
                string strUpdate = "";
                if (frm.bClose)
                {
                    string updateHeadStr = frm.GetSetSql();
                    string updateBodyStr = frm.GetBodySetSql();
                    // Nothing is sent when both the head fragment and the body fragment are empty
                    // or a lone comma.
                    if ((updateHeadStr == "" || updateHeadStr == ",") && (updateBodyStr == "" || updateBodyStr == ","))
                    {
                        return;
                    }
                    if (updateHeadStr != "" && updateHeadStr != ",") {
                        // The last character of the head fragment is cut off, so "a=1,b=2,"
                        // becomes "a=1,b=2". When only the body fragment has content, UpdateStr is
                        // sent as an empty string, and SqlStr carries the body fragment unchanged.
                        strUpdate = updateHeadStr.Substring(0, updateHeadStr.Length - 1);
                    }
                    // _postUrl is shared state that must be set before PostData; this call targets
                    // BatchModTrade.
                    _postUrl = _oriUrl + "/trade/BatchModTrade";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    // The selected orders reach the payload only through AddSessionKey, which gets
                    // both the order map and the parameter dictionary.
                    AddSessionKey(orders, dicPara);
                    dicPara.Add("UpdateStr", strUpdate);
                    dicPara.Add("SqlStr", updateBodyStr);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    // PostData is called with convertType.toString, and its outcome is left in
                    // _postResult and _postErr for ReturnInfo below.
                    PostData(sParam, convertType.toString);
                    // ReturnInfo gets the success and failure texts. Its fifth argument is true
                    // here and in tradeUnHold, and false in the other grid actions.
                    ReturnInfo(_postResult, _postErr, "批改成功!", "批改失败:", true, true);
                }

            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        //批量修改表头明细
        private void MenuBatModBody_Click_1(object sender, EventArgs e)
        {
            // Menu handler that only forwards to the order-line batch edit.
            tradeBatModBody();
        }

        private void tradeBatModBody()
        {
            string autoID = "";
            string url = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    string cBizAuditer = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    // Unlike the head variant, one selected row with a non-empty cBizAuditer
                    // aborts the whole action. Nothing is sent, even for the other selected rows.
                    if (!string.IsNullOrEmpty(cBizAuditer))
                    {
                        //已审核过的单据
                        MessageBox.Show("该状态下不允许批改！");
                        return;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                frmBatchModify frm = new frmBatchModify();
                // iFlag 1 marks this as the line edit when frmBatchModify opens, as opposed to 0
                // in tradeBatModHead.
                frm.iFlag = 1;
                frm.ShowDialog();
                string strUpdate = "";
                if (frm.bClose)
                {
                    string updateHeadStr = frm.GetSetSql();
                    // Only GetSetSql is read here; the body fragment used by the head edit is
                    // never requested.
                    if (updateHeadStr == "" || updateHeadStr == ",")
                    {
                        return;
                    }
                    // The trailing separator is dropped. A one-character fragment other than a
                    // comma, such as "x", becomes "" and is caught by the next check.
                    strUpdate = updateHeadStr.Substring(0, updateHeadStr.Length - 1);
                    if(strUpdate == "")
                    {
                        return;
                    }
                    // Posts to BatchModOrder with UpdateStr only and no SqlStr key.
                    _postUrl = _oriUrl + "/trade/BatchModOrder";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    AddSessionKey(orders, dicPara);
                    dicPara.Add("UpdateStr", strUpdate);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    PostData(sParam, convertType.toString);
                    ReturnInfo(_postResult, _postErr, "批改成功!", "批改失败:", false, true);
                }
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        //打开
        private void tradeOpen()
        {
            // Opening sends only rows that are currently closed. Rows that are already open
            // collect a reason in strErr, keyed by their tid.
            string autoID = "";
            string tid = "";
            string url = "";
            string strErr = "";
            string isClosed = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    isClosed = gridVch_list.GetRowCellValue(i, "isClosed").ToString();
                    // A row is taken as already open when isClosed is empty, "false" or "0" (any
                    // case). Such a row adds a line to strErr and is left out of the request.
                    if (string.IsNullOrEmpty(isClosed) || isClosed.ToLower() == "false" || isClosed.ToLower() == "0")
                    {
                        strErr += "交易编号[" + tid + "]已打开,不能再打开.\r\n";
                        continue;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            // If at least one row qualifies, only those rows are sent, and the strErr lines for
            // skipped rows are not shown. For example, with three ticked rows of which one is
            // open, two are posted and the open one is dropped silently.
            if (orders.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/OpenTrade";
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                AddSessionKey(orders, dicPara);
                string sParam = JsonConvert.SerializeObject(dicPara);
                PostData(sParam, convertType.toString);
                ReturnInfo(_postResult, _postErr, "订单打开成功!", "订单打开失败:", false, true);

            }
            else
            {
                // When no row qualified, the collected reasons are shown if there are any;
                // otherwise the user is asked to tick rows.
                if (!string.IsNullOrEmpty(strErr))
                    MessageBox.Show(strErr);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Mirror of tradeOpen: only rows that are not yet closed are sent to CloseTrade.
        /// </summary>
        private void tradeClose()
        {
            string autoID = "";
            string tid = "";
            string url = "";
            string strErr = "";
            string isClosed = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    isClosed = gridVch_list.GetRowCellValue(i, "isClosed").ToString();
                    // A row counts as already closed when isClosed is "true" or "1" in any case.
                    // An empty value counts as open, so that row is sent.
                    if ((!string.IsNullOrEmpty(isClosed) && isClosed.ToLower() == "true") || isClosed.ToLower() == "1")
                    {
                        strErr += "交易编号[" + tid + "]已关闭,不能再关闭.\r\n";
                        continue;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/CloseTrade";
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                AddSessionKey(orders, dicPara);
                string sParam = JsonConvert.SerializeObject(dicPara);
                PostData(sParam, convertType.toString);
                ReturnInfo(_postResult, _postErr, "订单关闭成功!", "订单关闭失败:", false, true);
            }
            else
            {
                if (!string.IsNullOrEmpty(strErr))
                    MessageBox.Show(strErr);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Hold checks permission with TaskApply and a task code, instead of PageTaskApply, before
        /// reading the grid.
        /// </summary>
        private void tradeHold()
        {
            // The result is trimmed first, so a refusal text made only of whitespace counts as
            // permission granted.
            string result = TaskApply("EB102067").Trim();
            if (result != "")
            {
                MessageBox.Show(result);
                return;
            }
            string autoID = "";
            string tid = "";
            string url = "";
            string strErr = "";
            string isHold = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    isHold = gridVch_list.GetRowCellValue(i, "isHold").ToString();
                    // A row counts as already held only when isHold is "true" or "1"; an empty
                    // value counts as not held.
                    if (!string.IsNullOrEmpty(isHold) && (isHold.ToLower() == "true" || isHold.ToLower() == "1"))
                    {
                        strErr += "交易编号[" + tid + "]已挂起,不能再挂起.\r\n";
                        continue;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                // FrmHoldReason collects the hold reason. It gets oriUrl and the 挂起 label, and the
                // request is sent only when the dialog reports bclosed.
                FrmHoldReason frm = new FrmHoldReason();
                frm.oriUrl = oriUrl;
                frm.bFlag = "挂起";
                frm.ShowDialog();
                if (frm.bclosed)
                {
                    // The reason typed in the dialog is sent as cReason next to the order map.
                    string cReason = frm.Result;
                    _postUrl = _oriUrl + "/trade/HoldTrade";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    AddSessionKey(orders, dicPara);
                    dicPara.Add("cReason", cReason);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    PostData(sParam, convertType.toString);
                    ReturnInfo(_postResult, _postErr, "订单挂起成功!", "订单挂起失败:", false, true);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(strErr))
                    MessageBox.Show(strErr);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Mirror of tradeHold without a permission check or reason dialog: only held rows are sent
        /// to UnHoldTrade.
        /// </summary>
        private void tradeUnHold()
        {
            string autoID = "";
            string tid = "";
            string url = "";
            string strErr = "";
            string isHold = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    isHold = gridVch_list.GetRowCellValue(i, "isHold").ToString();
                    // An empty, "false" or "0" isHold means the row is not held, so it is skipped
                    // with a message line.
                    if (string.IsNullOrEmpty(isHold) || isHold.ToLower() == "false" || isHold.ToLower() == "0")
                    {
                        strErr += "交易编号[" + tid + "]已解挂,不能再解挂.\r\n";
                        continue;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/UnHoldTrade";
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                AddSessionKey(orders, dicPara);
                string sParam = JsonConvert.SerializeObject(dicPara);
                PostData(sParam, convertType.toString);
                ReturnInfo(_postResult, _postErr, "订单解挂成功!", "订单解挂失败:", true, true);
            }
            else
            {
                if (!string.IsNullOrEmpty(strErr))
                    MessageBox.Show(strErr);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Lock and unlock both check the same task code before touching the grid.
        /// </summary>
        private void tradeLock()
        {
            string result = PubFuncYH.PageTaskApply("EB102104", oriUrl);
            if (result != "")
            {
                MessageBox.Show(result);
                return;
            }
            string autoID = "";
            string tid = "";
            string url = "";
            string strErr = "";
            string clocker = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    clocker = gridVch_list.GetRowCellValue(i, "clocker").ToString();
                    // A non-empty clocker value means the row is already locked, so it is skipped.
                    if (!string.IsNullOrEmpty(clocker))
                    {
                        strErr += "交易编号[" + tid + "]已锁定,不能再锁定.\r\n";
                        continue;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/LockTrade";
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                AddSessionKey(orders, dicPara);
                string sParam = JsonConvert.SerializeObject(dicPara);
                PostData(sParam, convertType.toString);
                ReturnInfo(_postResult, _postErr, "订单锁定成功!", "订单锁定失败:", false, true);
            }
            else
            {
                if (!string.IsNullOrEmpty(strErr))
                    MessageBox.Show(strErr);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Unlock sends only rows whose clocker is filled in; the rest go into strErr.
        /// </summary>
        private void tradeUnLock()
        {
            string result = PubFuncYH.PageTaskApply("EB102104", oriUrl);
            if (result != "")
            {
                MessageBox.Show(result);
                return;
            }
            string autoID = "";
            string tid = "";
            string url = "";
            string strErr = "";
            string clocker = "";
            Dictionary<string, string> orders = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    url = gridVch_list.GetRowCellValue(i, "utfs").ToString();

                    clocker = gridVch_list.GetRowCellValue(i, "clocker").ToString();
                    // An empty clocker means the row is not locked, so there is nothing to unlock
                    // for it.
                    if (string.IsNullOrEmpty(clocker))
                    {
                        strErr += "交易编号[" + tid + "]已解锁,不能解锁.\r\n";
                        continue;
                    }
                    if (!orders.ContainsKey(autoID))
                        orders.Add(autoID, url);
                }
            }
            if (orders.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/UnLockTrade";
                Dictionary<string, object> dicPara = new Dictionary<string, object>();
                AddSessionKey(orders, dicPara);
                string sParam = JsonConvert.SerializeObject(dicPara);
                PostData(sParam, convertType.toString);
                ReturnInfo(_postResult, _postErr, "订单解锁成功!", "订单解锁失败:", false, true);
            }
            else
            {
                if (!string.IsNullOrEmpty(strErr))
                    MessageBox.Show(strErr);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        //保存按钮点击事件
        private void Frm_eventSaveClicked(string saveJson, string strFilter, string strParaXML, ref bool bSuccess)
        {
            // The try covers every branch. Any exception, such as bad JSON, a missing XML node, a
            // failed cast or a missing response key, sets bSuccess to false and shows ex.Message.
            try
            {
                #region 赠品调整
                // The branches are separate if blocks on enumListType, and at most one matches a
                // given value. On success bSuccess is never assigned, so the caller's initial
                // value stands.
                if (this.enumListType == enumListType.赠品调整)
                {
                    // An empty saveJson is rejected before any request is built.
                    string strSaveJson = saveJson;
                    if (strSaveJson == "")
                    {
                        MessageBox.Show("未传入合法表格!");
                        bSuccess = false;
                        return;
                    }
                    _postUrl = _oriUrl + "/trade/EBGiftChange";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    // saveJson is read as a DataSet, and each table goes into the payload under
                    // its TableName. Two tables with the same name would make Add throw, and the
                    // catch would handle it.
                    DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(strSaveJson);
                    foreach (DataTable da in dataSet.Tables)
                    {
                        dicPara.Add(da.TableName, da);
                    }
                    // The gift branch passes the tmppara field to AddSessionKey, not a map built
                    // from grid rows.
                    AddSessionKey(tmppara, dicPara);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    PostData(sParam, convertType.toString);

                    // Success means the string form of _postResult is exactly "success". Anything
                    // else, including null, goes to the failure path, which appends _postErr when
                    // it is set.
                    if ((_postResult != null) && (_postResult.ToString() == "success"))
                    {
                        MessageBox.Show("赠品调整成功");
                    }
                    else
                    {
                        if (_postErr != null)
                        {
                            bSuccess = false;
                            MessageBox.Show("赠品调整失败" + _postErr.ToString());
                        }
                        else
                        {
                            bSuccess = false;
                            MessageBox.Show("赠品调整失败");
                        }
                    }
                }
                #endregion

                #region 商品调整
                // Same flow as the gift branch, posted to AdjustItem.
                if (this.enumListType == SelsaRo.U8.OrderCenter.Portal.enumListType.商品调整)
                {
                    string strSaveJson = saveJson;
                    if (strSaveJson == "")
                    {
                        MessageBox.Show("未传入合法表格!");
                        bSuccess = false;
                        return;
                    }
                    _postUrl = _oriUrl + "/trade/AdjustItem";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(strSaveJson);
                    foreach (DataTable da in dataSet.Tables)
                    {
                        dicPara.Add(da.TableName, da);
                    }
                    AddSessionKey(tmppara, dicPara);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    PostData(sParam, convertType.toString);

                    if ((_postResult != null) && (_postResult.ToString() == "success"))
                    {
                        MessageBox.Show("商品调整成功");
                    }
                    else
                    {
                        if (_postErr != null)
                        {
                            bSuccess = false;
                            MessageBox.Show("商品调整失败" + _postErr.ToString());
                        }
                        else
                        {
                            bSuccess = false;
                            MessageBox.Show("商品调整失败");
                        }
                    }
                }

                #endregion

                #region 子件明细
                // Same flow again, posted to SavePtoSub, with a colon before the error text on
                // failure.
                if (this.enumListType == enumListType.子件明细)
                {
                    string strSaveJson = saveJson;
                    if (strSaveJson == "")
                    {
                        MessageBox.Show("未传入合法表格!");
                        bSuccess = false;
                        return;
                    }
                    _postUrl = _oriUrl + "/trade/SavePtoSub";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(strSaveJson);
                    foreach (DataTable da in dataSet.Tables)
                    {
                        dicPara.Add(da.TableName, da);
                    }
                    AddSessionKey(tmppara, dicPara);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    PostData(sParam, convertType.toString);
                    if ((_postResult != null) && (_postResult.ToString() == "success"))
                    {
                        MessageBox.Show("子件明细保存成功");
                    }
                    else
                    {
                        if (_postErr != null)
                        {
                            MessageBox.Show("子件明细保存失败:" + _postErr.ToString());
                            bSuccess = false;
                        }
                        else
                        {
                            MessageBox.Show("子件明细保存失败");
                            bSuccess = false;
                        }
                    }
                }
                #endregion

                #region 手工拆单

                // Manual split ignores saveJson and sends the newList field, which must be
                // non-null and non-empty.
                if (this.enumListType == enumListType.手工拆单)
                {
                    if (newList == null || !(newList.Count > 0))
                    {
                        MessageBox.Show("未传入合法表格!");
                        bSuccess = false;
                        return;
                    }
                    _postUrl = _oriUrl + "/trade/HandSplitOrder";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    dicPara.Add("AutoIDList", newList);
                    AddSessionKey(tmppara, dicPara);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    // toDictionary asks PostData for a dictionary result, which is cast to
                    // Dictionary<string, string>. A result of another type throws
                    // InvalidCastException, which the catch handles.
                    PostData(sParam, convertType.toDictionary);
                    // A null dictionary is treated as failure, and _postErr is shown with the
                    // failure message.
                    Dictionary<string, string> dic = (Dictionary<string, string>)_postResult;
                    if (dic == null)
                    {
                        MessageBox.Show("手工拆单失败: " + _postErr.ToString());
                        bSuccess = false;
                        return;
                    }
                    // The response must contain cNewCode, or the indexer throws
                    // KeyNotFoundException. An empty code means no new order was split off and
                    // counts as failure.
                    string cNewCode = dic["cNewCode"].ToString();
                    if (cNewCode == "")
                    {
                        MessageBox.Show("没有拆出的新单，请检查拆单设置是否正确!");
                        bSuccess = false;
                    }
                    else
                    {
                        MessageBox.Show("拆单成功!");
                    }
                }

                #endregion

                #region 批量拆单
                if (this.enumListType == enumListType.批量拆单)
                {
                    // strParaXML must be well-formed XML whose root has a splitstyle child. If the
                    // node is missing, nodePara is null and the InnerText read throws, landing in
                    // the catch.
                    System.Xml.XmlDocument xdPara = new System.Xml.XmlDocument();
                    xdPara.LoadXml(strParaXML);
                    System.Xml.XmlElement rootPara = null;
                    rootPara = xdPara.DocumentElement;
                    System.Xml.XmlNode nodePara = null;
                    nodePara = rootPara.SelectSingleNode("splitstyle");
                    string sSplitStyle = nodePara.InnerText;
                    if (sSplitStyle == "")
                    {
                        MessageBox.Show("请选择拆单类型!");
                        bSuccess = false;
                        return;
                    }
                    // Only split style "1" requires a non-empty newDictionary; other non-empty
                    // styles can proceed without it.
                    if (sSplitStyle == "1")
                    {
                        if (newDictionary == null || !(newDictionary.Count > 0))
                        {
                            MessageBox.Show("未传入合法表格!");
                            bSuccess = false;
                            return;
                        }
                    }
                    _postUrl = _oriUrl + "/trade/BatchSplitOrder";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    dicPara.Add("cAction", sSplitStyle);
                    // splitNumDic and ItemIDStr are added only when they have content. For
                    // example, style "2" with an empty newDictionary and a non-empty newString
                    // sends cAction and ItemIDStr only.
                    if (newDictionary != null && newDictionary.Count > 0)
                        dicPara.Add("splitNumDic", newDictionary);
                    if (newString != "")
                        dicPara.Add("ItemIDStr", newString);

                    // Here AddSessionKey is called only when tmppara holds entries, unlike the
                    // other branches, which call it unconditionally.
                    if (tmppara != null && tmppara.Count > 0)
                        AddSessionKey(tmppara, dicPara);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    PostData(sParam, convertType.toString);
                    if ((_postResult != null) && (_postResult.ToString() == "success"))
                    {
                        MessageBox.Show("拆单成功");
                    }
                    else
                    {
                        if (_postErr != null)
                        {
                            bSuccess = false;
                            MessageBox.Show("拆单失败" + _postErr.ToString());
                        }
                        else
                        {
                            bSuccess = false;
                            MessageBox.Show("拆单失败");
                        }
                    }
                }
                #endregion

                #region 手工合并
                if (this.enumListType == enumListType.手工合并)
                {
                    // Manual merge needs newString, which is sent as autoID; an empty value fails
                    // at once.
                    if (newString == "")
                    {
                        MessageBox.Show("手工合并失败:订单不存在或未勾选主订单");
                        bSuccess = false;
                        return;
                    }
                    _postUrl = _oriUrl + "/trade/HandMergeTrade";
                    Dictionary<string, object> dicPara = new Dictionary<string, object>();
                    dicPara.Add("autoID", newString);
                    AddSessionKey(tmppara, dicPara);
                    string sParam = JsonConvert.SerializeObject(dicPara);
                    // As in manual split, the response is cast to a string dictionary, and a null
                    // result shows _postErr and fails.
                    PostData(sParam, convertType.toDictionary);
                    Dictionary<string, string> dic = (Dictionary<string, string>)_postResult;
                    if (dic == null)
                    {
                        MessageBox.Show(_postErr.ToString());
                        bSuccess = false;
                        return;
                    }
                    // EffectiveCount from the response is shown as the number of merged orders; a
                    // response without this key throws into the catch.
                    string count = dic["EffectiveCount"].ToString();
                    MessageBox.Show("本次成功手工合并: " + count + " 张订单!");
                }
                #endregion
            }
            catch (Exception ex)
            {
                bSuccess = false;
                MessageBox.Show(ex.Message);
            }

        }

        //指定批号
        private void Frm_eventSpecifyBatch(long parentId, out DataTable dt, ref bool bFillDataSource)
        {
            // dt must be assigned because it is an out parameter. It is always a new empty table
            // here, and this method adds nothing to it.
            dt = new DataTable();
            // A parentId of 0 is rejected before any request is sent.
            if (parentId.ToString() == "" || parentId.ToString() == "0")
            {
                MessageBox.Show("未传入合法表头id");
                bFillDataSource = false;
                return;
            }
            _postUrl = _oriUrl + "/trade/AutoMakePosition4Line";
            Dictionary<string, object> dicPara = new Dictionary<string, object>();
            // This payload is built directly: AutoidStr carries the head id as text, IDType is
            // fixed to "Order", and SessionKey comes from PubFuncYH.SessionId instead of
            // AddSessionKey.
            dicPara.Add("AutoidStr", parentId.ToString());
            dicPara.Add("IDType", "Order");
            dicPara.Add("SessionKey", PubFuncYH.SessionId);
            string sParam = JsonConvert.SerializeObject(dicPara);
            // toBoolean asks PostData for a boolean result. A null result counts as false;
            // otherwise it is unboxed to bool.
            PostData(sParam, convertType.toBoolean);
            bool bResult = _postResult != null && (bool)_postResult;
            if (!bResult)
            {
                MessageBox.Show("指定批号失败: " + _postErr.ToString());
                bFillDataSource = false;
            }
            else
            {
                // bFillDataSource is true only after a successful request, telling the caller to
                // refill its data source.
                bFillDataSource = true;
            }
        }
    }
}
