/*
 * Runs the order list grid of the main form: batch actions on checked rows, a select-all checkbox
 * drawn in the header of one check column, row numbering and sizing, masking of receiver fields,
 * and refreshing of the detail panel. The batch actions (reject refund, lock, unlock, invoice)
 * each read the checked rows, collect unique id and pubts pairs, send them in one request and then
 * reload the grid. The header checkbox only works after GridCheckEdit has run, because that call
 * sets the shared _chkFileName and _chkWidth and wires the click, header-draw and data-source
 * handlers. Clicking the header flips a per-view state kept in _dicSelAllState by view Name. When
 * locking is active, the click instead queues trade ids to BackgroundWorkers tracked in _bws, and
 * their completions check the rows that succeeded and add up _failCount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal {
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm {
        public string CardName { get; set; }

        public List<string> CardIds { get; set; }

        public bool bEnableModifyMemo { get; set; }

        public event RefundRefTradeOkHandle EventRefundRefTradeOkHandle;

        #region 拒单按钮
        /// <summary>
        /// Sends the refund rejection action for every checked row. The rows' ids go as one
        /// comma-joined string and their pubts as an id-to-pubts map. The server's reply text is
        /// shown unparsed, and the grid is reloaded whether or not the call succeeded.
        /// </summary>
        private void refuseapi() {
            string retMsg = "";
            string strLogIdList = "";
            int iSelCount = 0;
            int iLogIdNum = 0;
            string uqtsrange = string.Empty;
            List<string> lockidlist = new List<string>();
            Dictionary<string, string> idpubts = new Dictionary<string, string>();
            // Commits any cell still being edited, so a checkbox ticked just before the click is
            // counted by IsRowSelected.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            for (int i = 0; i < gridVch_list.RowCount; i++) {
                if (IsRowSelected(i)) {
                    iLogIdNum++;
                    string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    strLogIdList = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    // Dictionary.Add throws on a repeated key, so ids are de-duplicated first. For
                    // rows A, B, A the ids sent are "A,B", and A keeps the pubts of its first row.
                    // iLogIdNum still counts all three rows.
                    if (!lockidlist.Contains(id)) {
                        lockidlist.Add(id);
                        idpubts.Add(id, pubts);
                    }
                }
            }
            // With nothing checked, a warning is shown and no request is made.
            if (iLogIdNum <= 0) {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;
            }

            Dictionary<string, Object> jsonParam = new Dictionary<string, object>();
            jsonParam.Add("billnum", "ec_refund");
            jsonParam.Add("action", "refundOrderRejection");
            jsonParam.Add("ids", string.Join(",", lockidlist.ToArray()));
            jsonParam.Add("partParam", idpubts);

            // externalData is built from fixed literal maps and is sent the same way on every
            // call, whatever rows are selected.
            Dictionary<string, Object> skuAndNumMap = new Dictionary<string, Object>();
            skuAndNumMap.Add("001", "1");
            Dictionary<string, Object> skuAndCWhIdMap = new Dictionary<string, Object>();
            skuAndCWhIdMap.Add("001", "1267789276680448");
            Dictionary<string, Object> externalData = new Dictionary<string, Object>();
            externalData.Add("skuAndNumMap", skuAndNumMap);
            externalData.Add("skuAndCWhIdMap", skuAndCWhIdMap);
            jsonParam.Add("externalData", externalData);
            string url = "/api/billoperation/apiaction";
            string strJsonResp = HttpHelper.HttpHelper.OMSPostReturnJson("", url, jsonParam);
            DevTips.ShowMsg(strJsonResp, DevTips.MsgType.Info);
            RefreshData();
        }
        #endregion


        /// <summary>
        /// Row handles of 0 or more are data rows and get ConstClass.RowHeight. Negative handles,
        /// which DevExpress gives to rows that aren't data rows such as the auto-filter row, get
        /// RowHeightFilter.
        /// </summary>
        private void gridVch_list_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e) {
            if (e.RowHandle >= 0) {
                e.RowHeight = ConstClass.RowHeight;
            }
            else
                e.RowHeight = ConstClass.RowHeightFilter;
        }

        /// <summary>
        /// 序号
        /// </summary>
        private void gridView1_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e) {
            // Widens the indicator column as the row count grows: 40 below 100 rows, 50 below
            // 1000. From 1000 rows up, the width is left as it was.
            if (gridVch_list.RowCount < 100) {
                this.gridVch_list.IndicatorWidth = 40;
            }
            else if (gridVch_list.RowCount < 1000) {
                this.gridVch_list.IndicatorWidth = 50;
            }
            
            // Only data rows are numbered, as handle plus one, so handle 0 shows "1". Negative
            // handles keep their default indicator text.
            if (e.Info.IsRowIndicator && e.RowHandle > -1) {
                
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
           
        }
        /// <summary>
        /// 序号
        /// </summary>
        private void gridList_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e) {
            ///序号
            if (e.Info.IsRowIndicator && e.RowHandle >= 0)
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            //设置单头列表条件过滤器中的查询类型
            foreach (DevExpress.XtraGrid.Columns.GridColumn c in this.gridVch_list.Columns) {
                // Runs on every indicator draw and sets the auto-filter condition of each
                // gridVch_list column to Contains. Text typed in the filter row then matches
                // anywhere in a cell, not only at its start.
                c.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            }
        }

        private void FrmDemo_Resize(object sender, EventArgs e) {
            // Keeps the second layout row exactly as tall as the filter control, so the filter
            // area isn't clipped or padded when the form resizes.
            tableLayoutPanel1.RowStyles[1].Height = this.ebFilterCtrl1.Height;
        }
        /// <summary>
        /// Runs the action on the UI thread. It goes through the given control's Invoke when the
        /// form reports a cross-thread call, and runs directly otherwise. An
        /// InvalidOperationException, such as when the control has no window handle, drops the
        /// action silently.
        /// </summary>
        private void RunMethod(Action action, Control contol) {
            try {
                if (this.InvokeRequired) {
                    contol.Invoke(action);
                }
                else {
                    action();
                }
            }
            catch (InvalidOperationException) {
                return;
            }
        }
        /// <summary>
        /// 按默认视图复制数据表
        /// </summary>
        /// <param name="sourceDT">待筛数据表</param>
        /// <param name="desttbName">筛选出来的数据集名</param>
        /// <param name="columnsList">目标列（未使用）</param>
        /// <returns></returns>
        private DataTable findSpecifiedColumnsTable(DataTable sourceDT, string desttbName, string[] columnsList) {

            // DefaultView.ToTable copies only the rows that pass the view's current RowFilter, in
            // its current Sort order, with every column. columnsList is not applied.
            DataTable dt_new = sourceDT.DefaultView.ToTable(desttbName);
            return dt_new;
        }

        private void FrmDemo_FormClosing(object sender, FormClosingEventArgs e) {
            DoActionBefore();
            this.CloseWaitDailog(false);
        }
        /// <summary>
        /// Prepares a grid view for header select-all. The field name and width are kept in single
        /// fields, so the last call sets them for every wired view. The view's select-all state is
        /// reset to false under its Name. The check column is looked up by field name and its
        /// caption hidden at once, so it should already be in the view.
        /// </summary>
        public void GridCheckEdit(DevExpress.XtraGrid.Views.Grid.GridView gv, string checkFileName, int checkWidth) {
            if (gv != null) {
                this._chkFileName = checkFileName;
                this._chkWidth = checkWidth;
                gv.Columns[_chkFileName].OptionsColumn.ShowCaption = false;

                if (_dicSelAllState == null) {
                    _dicSelAllState = new Dictionary<string, bool>();
                }
                if (_dicSelAllState.ContainsKey(gv.Name)) {
                    _dicSelAllState[gv.Name] = false;
                }
                else {
                    _dicSelAllState.Add(gv.Name, false);
                }
                // Each handler is removed before it is added, so calling GridCheckEdit again on
                // the same view doesn't fire handlers twice.
                gv.Click -= gv_Click;
                gv.Click += gv_Click;
                gv.CustomDrawColumnHeader -= gv_CustomDrawColumnHeader;
                gv.DataSourceChanged -= gv_DataSourceChanged;
                gv.CustomDrawColumnHeader += gv_CustomDrawColumnHeader;
                gv.DataSourceChanged += gv_DataSourceChanged;
            }
        }
        #region 父子表 第一列被选中的表
        void gv_Click(object sender, EventArgs e) {
            // Click arguments are read as DXMouseEventArgs to get the pointer position for
            // hit-testing the header.
            int X = (e as DevExpress.Utils.DXMouseEventArgs).X;
            int Y = (e as DevExpress.Utils.DXMouseEventArgs).Y;
            if (_dicSelAllState == null) {
                _dicSelAllState = new Dictionary<string, bool>();
            }
            DevExpress.XtraGrid.Views.Grid.GridView gv = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            string strGvName = gv.Name;
            // Saves the active filter before ClickGridCheckBox clears sorting, so that the filter
            // can be put back afterwards.
            PubFuncYH.SortFilterString = gv.ActiveFilterString;
            bool currentStatus = false;
            if (_dicSelAllState.ContainsKey(strGvName)) {
                currentStatus = _dicSelAllState[strGvName];
            }
            // The stored state flips only when the click hit the check column header. A click on a
            // data cell leaves the state alone and only refreshes the label.
            if (ClickGridCheckBox(sender as GridView, _chkFileName, currentStatus, X, Y)) {
                if (_dicSelAllState.ContainsKey(strGvName)) {
                    _dicSelAllState[strGvName] = !_dicSelAllState[strGvName];
                }
                else {
                    _dicSelAllState[strGvName] = true;
                }
                // After a header hit, the count is set to the full row count or zero, replacing
                // any increments made inside ClickGridCheckBox. Workers that finish later can
                // still add to it.
                if (_dicSelAllState[strGvName])
                    iSelectedRowCount = gv.RowCount;
                else
                    iSelectedRowCount = 0;
            }
            // The label shows the smaller of the count and the row count. If completions push the
            // count to 120 on a 100-row grid, the label shows 100.
            this.toolStripSelectCount.Text = $"已选择{(iSelectedRowCount > gv.RowCount ? gv.RowCount : iSelectedRowCount)}条记录";
        }
        /// <summary>
        /// Returns true only when the point hits the header of the column named fieldName. Only
        /// then are the rows changed. Cell reads and writes go through gridVch_list whichever view
        /// is passed in.
        /// </summary>
        private bool ClickGridCheckBox(GridView gridView, string fieldName, bool currentStatus, int X, int Y) {
            bool retValue = false;

            if (gridView != null) {
                // Posts a pending cell edit first, so the loop below reads committed selcol
                // values.
                gridView.PostEditor();

                gridView.OptionsSelection.MultiSelect = true;
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hInfo = gridView.CalcHitInfo(X, Y);

                List<string> _tradeids = new List<string>();
                if (hInfo.InColumn && hInfo.Column != null && hInfo.Column.FieldName == fieldName) {
                    // Clears sorting before walking rows by index. The saved filter and each
                    // column in PubFuncYH.SortList, set to ascending, are applied again after the
                    // loop.
                    gridView.ClearSorting();
                    for (int i = 0; i < gridView.RowCount; i++) {
                        // With locking active, a row is not simply flipped. When unchecking all
                        // (currentStatus true), checked rows are queued for the server, and
                        // unchecked rows are written false and counted. When checking all, every
                        // row is queued. Queued rows are checked later, and only if the server
                        // reports success.
                        if (isLockActionExcute()) {
                            string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                            if (currentStatus) {
                                if (PubFuncVoucher.ConvertToBoolean(gridVch_list
                                    .GetRowCellValue(i, "selcol"))) {
                                    _tradeids.Add(id);
                                    continue;
                                }
                                else {
                                    gridVch_list.SetRowCellValue(i, "selcol", !currentStatus);
                                    iSelectedRowCount++;
                                }
                            }
                            else {
                                _tradeids.Add(id);
                            }
                        }
                        else {
                            // With locking inactive, every row is set directly to the inverse of
                            // the current header state.
                            gridVch_list.SetRowCellValue(i, "selcol", !currentStatus);
                            iSelectedRowCount++;
                        }
                    }

                    #region 订单解锁
                    try {
                        if (isLockActionExcute() && _tradeids != null && _tradeids.Count > 0) {
                            // The loading message is hidden by the completion handler of the last
                            // worker, or by the catch below if setting up the workers fails.
                            this._loadingShow.ShowMessage();

                            List<string> tids = new List<string>();
                            foreach (string tid in _tradeids) {
                                // De-duplication only applies within the current batch, because
                                // tids is emptied after each batch is sent.
                                if (!tids.Contains(tid)) {
                                    tids.Add(tid);
                                }
                                // Splits the ids into batches of 100, each sent by its own
                                // BackgroundWorker. For 250 ids this gives workers of 100, 100 and
                                // 50, the last one launched after the loop. Each worker is added
                                // to _bws, so completion can tell when all have finished.
                                if (tids.Count >= 100) {
                                    Dictionary<string, Object> paramDic = new Dictionary<string, Object>();
                                    paramDic.Add("tradeids", tids);
                                    paramDic.Add("currentStatus", currentStatus);
                                    BackgroundWorker bw = new BackgroundWorker();
                                    bw.DoWork += Bw_DoWork;
                                    bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
                                    _bws.Add(bw);
                                    // The arguments are serialized to JSON at once, so clearing
                                    // tids on the next line doesn't change the batch already sent.
                                    bw.RunWorkerAsync(JsonConvert.SerializeObject(paramDic));
                                    tids.Clear();
                                }
                            }
                            if (tids.Count > 0) {
                                Dictionary<string, Object> paramDic = new Dictionary<string, Object>();
                                paramDic.Add("tradeids", tids);
                                paramDic.Add("currentStatus", currentStatus);
                                BackgroundWorker bw = new BackgroundWorker();
                                bw.DoWork += Bw_DoWork;
                                bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
                                _bws.Add(bw);
                                bw.RunWorkerAsync(JsonConvert.SerializeObject(paramDic));
                            }
                            _tradeids.Clear();
                        }
                    }
                    catch (Exception ex) {
                        this._loadingShow.HideMessage();
                        WriteLogMsg.Write("订单锁定解锁出现异常：" + ex.Message);
                    }
                    #endregion

                    gridView.ActiveFilterString = PubFuncYH.SortFilterString;
                    gridView.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                    gridView.OptionsLayout.StoreDataSettings = true;

                    if (PubFuncYH.SortList != null) {
                        if (PubFuncYH.SortList.Count > 0) {
                            for (int i = 0; i < PubFuncYH.SortList.Count; i++) {
                                gridView.Columns[PubFuncYH.SortList[i].FieldName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                            }
                        }
                    }
                    retValue = true;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Handles one finished worker. When the worker is created on the UI thread, this runs on
        /// that thread, so the grid can be updated directly. The loading message and the failure
        /// total are shown only once _bws is empty, after which _failCount goes back to zero. For
        /// two batches with 3 and 2 failures, one message reports 5.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {

            TradeLocReturnInfo tradeLockModel = new TradeLocReturnInfo();
            // e.Result is read only after this check, because reading Result on a worker that
            // threw raises an exception. A failed batch adds nothing to _failCount.
            if (e.Error != null) {
                WriteLogMsg.Write("订单锁定解锁出现异常：" + e.Error.Message);
                _bws.Remove(sender as BackgroundWorker);
                if (_bws.Count == 0) {
                    this._loadingShow.HideMessage();
                    if (_failCount > 0) {
                        DevTips.ShowMsg("有" + _failCount + "张单据锁定,请稍后重试！", DevTips.MsgType.Info);
                    }
                    _failCount = 0;
                }
                return;
            }
            // The result is the JSON string built by Bw_DoWork. The nested lock model is
            // re-serialized from its parsed token and then read as TradeLocReturnInfo.
            Dictionary<string, object> returndata = JsonConvert.DeserializeObject<Dictionary<string, object>>(e.Result.ToString());
            tradeLockModel = JsonConvert.DeserializeObject<TradeLocReturnInfo>(returndata["tradeLockModel"].ToString());
            var currentStatus = PubFuncVoucher.ConvertToBoolean(returndata["currentStatus"]);

            // Only rows whose id is in successSet get the new check state and are counted. Rows
            // that failed keep their old selcol value.
            for (int i = 0; i < gridVch_list.RowCount; i++) {
                var id = gridVch_list.GetRowCellValue(i, "id").ToString();
                if (tradeLockModel.successSet.Contains(id)) {
                    gridVch_list.SetRowCellValue(i, "selcol", !currentStatus);
                    iSelectedRowCount++;
                }
            }
            _failCount += tradeLockModel.failSet.Count;
            _bws.Remove(sender as BackgroundWorker);
            if (_bws.Count == 0) {
                this._loadingShow.HideMessage();
                if (_failCount > 0) {
                    DevTips.ShowMsg("有" + _failCount + "张单据锁定,请稍后重试！", DevTips.MsgType.Info);
                }
                _failCount = 0;
                if (e.Cancelled) {
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. It parses the JSON argument, rebuilds the id list from its
        /// token text, and calls TradeLockAll with the inverse of the header state, which is the
        /// check state being asked for. The reply is a JSON string with isExcute, currentStatus
        /// and, when the call was made, tradeLockModel.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e) {
            Dictionary<string, Object> dicts = new Dictionary<string, Object>();
            Dictionary<string, Object> paramDic = JsonConvert.DeserializeObject<Dictionary<string, Object>>(e.Argument.ToString());
            var _tradeids = new List<string>();
            _tradeids = JsonConvert.DeserializeObject<List<string>>(paramDic["tradeids"].ToString());
            var currentStatus = PubFuncVoucher.ConvertToBoolean(paramDic["currentStatus"]);
            TradeLocReturnInfo tradeLockModel = new TradeLocReturnInfo();
            if (isLockActionExcute() && _tradeids != null && _tradeids.Count > 0) {

                if (currentStatus) {
                    tradeLockModel = TradeLockAll(_tradeids, !currentStatus);
                }
                else {
                    tradeLockModel = TradeLockAll(_tradeids, !currentStatus);
                }

                dicts.Add("isExcute", true);
                dicts.Add("tradeLockModel", tradeLockModel);
            }
            else {
                dicts.Add("isExcute", false);
            }
            dicts.Add("currentStatus", currentStatus);
            e.Result = JsonConvert.SerializeObject(dicts);
        }
        /// <summary>
        /// For the check column only, clears the header's inner elements such as sort and filter
        /// glyphs, and paints the plain header background. It then draws a checkbox showing the
        /// view's select-all state. Handled stops the default header painting. The handler is
        /// attached only by GridCheckEdit, which has already created _dicSelAllState.
        /// </summary>
        private void gv_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e) {
            if (e.Column != null && e.Column.FieldName == _chkFileName) {
                e.Info.InnerElements.Clear();
                e.Painter.DrawObject(e.Info);

                string gvName = (sender as DevExpress.XtraGrid.Views.Grid.GridView).Name;
                if (_dicSelAllState.ContainsKey(gvName)) {
                    DrawCheckBox(e, _dicSelAllState[gvName]);
                }
                else {
                    DrawCheckBox(e, false);
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Rebinding the data source can rebuild the columns. So the width, the hidden caption and
        /// a new RepositoryItemCheckEdit are set again. DrawCheckBox needs that editor to draw
        /// anything in the header.
        /// </summary>
        void gv_DataSourceChanged(object sender, EventArgs e) {
            DevExpress.XtraGrid.Views.Grid.GridView gv = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            GridColumn colChecked = gv.Columns.ColumnByFieldName(_chkFileName);
            if (colChecked != null) {
                colChecked.Width = _chkWidth;
                colChecked.OptionsColumn.ShowCaption = false;
                colChecked.ColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            }
        }
        /// <summary>
        /// Paints a checkbox over the whole header rectangle, using a view info and painter made
        /// from the column's check editor. The GraphicsCache is disposed after painting. If the
        /// column's editor isn't a RepositoryItemCheckEdit, nothing is drawn, so the cleared header
        /// stays empty.
        /// </summary>
        private void DrawCheckBox(ColumnHeaderCustomDrawEventArgs e, bool chk) {
            RepositoryItemCheckEdit edit = e.Column.ColumnEdit as RepositoryItemCheckEdit;
            if (edit != null) {
                System.Drawing.Graphics gr = e.Graphics;
                Rectangle r = e.Bounds;
                DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo info = edit.CreateViewInfo() as DevExpress.XtraEditors.ViewInfo.CheckEditViewInfo;
                DevExpress.XtraEditors.Drawing.CheckEditPainter painter = edit.CreatePainter() as DevExpress.XtraEditors.Drawing.CheckEditPainter;
                info.EditValue = chk;
                info.Bounds = r;
                info.CalcViewInfo(gr);
                DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs args = new DevExpress.XtraEditors.Drawing.ControlGraphicsInfoArgs(info, new DevExpress.Utils.Drawing.GraphicsCache(gr), r);
                painter.Draw(args);
                args.Cache.Dispose();
            }
        }
        #endregion

        #region 保密
        /// <summary>
        /// Masks receiver fields only when the switches are loaded and the sensitive-data flag is
        /// on. Columns are matched by Name, not FieldName. Only DisplayText changes, and the
        /// underlying cell values stay as they are.
        /// </summary>
        private void gridVch_list_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e) {
            if (_sysyemSwitches == null) return;
            if (_sysyemSwitches.bSensitiveDataEncryption) {
                string str = e.DisplayText;
                string fieledName = "receiver_name";
                if (e.Column.Name == fieledName) {
                    //只显示第一个字符，后接**
                    if (str.Contains("**")) return;
                    if (!string.IsNullOrEmpty(str)) {
                        e.DisplayText = str.Substring(0, 1) + "**";
                    }
                }
                fieledName = "receiver_card_id";
                if (e.Column.Name == fieledName) {
                    //字符串长度为18时，显示前10位和后4位；字符串长度为15时，显示前8位和后3位，中间用*代替
                    if (!string.IsNullOrEmpty(str)) {
                        // An 18-character value keeps its first 10 and last 4 characters, and a
                        // 15-character value its first 8 and last 3. Values of any other length
                        // are shown unmasked.
                        if (str.Length == 18) {
                            e.DisplayText = ReplaceWithSpecialChar(str, 10, 4, '*');
                        }
                        if (str.Length == 15) {
                            e.DisplayText = ReplaceWithSpecialChar(str, 8, 3, '*');
                        }
                    }
                }
                fieledName = "receiver_mobile";
                if (e.Column.Name == fieledName) {
                    //字符串长度为11时，显示前3位和后4位，中间用4个*代替
                    if (str.Contains("****")) return;
                    if (!string.IsNullOrEmpty(str)) {
                        // Only 11-character values are masked. "12345678901" becomes
                        // "123****8901", with Substring(7, 4) taking the last four.
                        if (str.Length == 11) {
                            string str1 = str.Substring(0, 3);
                            string str2 = str.Substring(7, 4);
                            e.DisplayText = str1 + "****" + str2;
                        }
                    }
                }
                if (e.Column.Name == "receiver_phone") {
                    //字符串长度不小于3时显示前3位，后接3个*；否则只显示3个*
                    if (str.Contains("***")) return;
                    if (!string.IsNullOrEmpty(str)) {
                        // A value of at least 3 characters keeps its first three and gets "***". A
                        // shorter value that isn't empty becomes "***". An empty value stays
                        // empty.
                        if (str.Length >= 3) {
                            string str1 = str.Substring(0, 3);
                            e.DisplayText = str1 + "***";
                        }
                        else {
                            e.DisplayText = "***";
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the column definitions from the local XML config. If that table has no rows, it
        /// builds them from the view definition fetched from OMS. It then binds the focused row,
        /// which may be null, into the detail control. The switches are assigned before BindBase,
        /// so binding sees the current settings.
        /// </summary>
        private void RefreshBaseInfo() {
            DataTable dtList = CardFormFunc.ReadXml("ec_tradeorder_base_page_base_data", "\\ConfigFiles\\");
            if (dtList.Rows.Count == 0) {
                string jsonarg = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(_enValue, enumCardType));
                OmsListCloum clum = new OmsListCloum(jsonarg);
                dtList = clum.GetListColums();
            }

            DataRow dr = gridVch_list.GetFocusedDataRow();
            _uOrderBase._sysyemSwitches = _sysyemSwitches;
            _uOrderBase.BindBase(dtList, dr);
        }

        /// <summary>
        /// 折叠、伸展面板控件Collpased、 expanded 状态通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainerControl1_SplitGroupPanelCollapsed(object sender, DevExpress.XtraEditors.SplitGroupPanelCollapsedEventArgs e) {
            // falg records whether the panel is expanded. Expanding calls FoucsEvent, and
            // chkLookCL_CheckedChanged does nothing while falg is false.
            if (e.Collapsed) {                
                falg = false;
            }
            else {                
                falg = true;
            }

            if (falg) {
                FoucsEvent();
            }
        }
        /// <summary>
        /// 礼品重算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void giftReCal_Click(object sender, EventArgs e) {
            // Sends the gift recalculation service request through RequestHttpService.
            RequestHttpService(ServiceIdEnum.tradegiftcalculate);
        }


        /// <summary>
        /// 字符串值显示特殊字符
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <param name="startLen">前缀保留位数</param>
        /// <param name="endLen">后置保留位数 </param>
        /// <param name="specialChar">特殊字符</param>
        /// <returns></returns>
        private string ReplaceWithSpecialChar(string value, int startLen = 4, int endLen = 4, char specialChar = '*') {
            // Replaces the middle of value with as many specialChar as it has characters. For an
            // 18-character "ABCDEFGHIJKLMNOPQR" with 10 and 4, len is 4 and the result is
            // "ABCDEFGHIJ****OPQR". If startLen plus endLen exceeds the length, Substring throws
            // ArgumentOutOfRangeException, which is rethrown.
            try {
                int len = value.Length - startLen - endLen;
                string str1 = value.Substring(startLen, len);
                string str2 = string.Empty;
                for (int i = 0; i < str1.Length; i++) {
                    str2 += specialChar.ToString();
                }

                value = value.Substring(0, startLen) + str2 + value.Substring(startLen + len);
            }
            catch (Exception) {
                throw;
            }
            return value;
        }

        /// <summary>
        /// 查看传递参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkLookCL_CheckedChanged(object sender, EventArgs e) {

            // Works only while the panel is expanded. mainid is read on the UI thread before the
            // new thread starts, and is "0" when no row has focus. bindctr then runs on its own
            // thread while RefreshBaseInfo runs on the UI thread at the same time.
            if (!falg) return;
            string strOne = string.Empty;
            string mainid = gridVch_list.GetFocusedDataRow() == null ? "0" : PubFuncVoucher.ConvertToString(this.gridVch_list.GetFocusedDataRow()["id"]);
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread Thr = new System.Threading.Thread(() => bindctr(mainid));
            Thr.Start();
            RefreshBaseInfo();



        }


        /// <summary>
        /// 一键锁单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lockTrade_Click(object sender, EventArgs e) {
            // Collects the unique id and pubts pairs of the checked rows, as refuseapi does, and
            // passes them to lockOrder. The return value isn't checked, and the grid is reloaded
            // afterwards.
            int iSelCount = 0;
            List<string> lockidlist = new List<string>();
            Dictionary<string, object> idpubts = new Dictionary<string, object>();

            CommonActionHttp commonActionHttp = new CommonActionHttp();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++) {
                if (IsRowSelected(i)) {
                    iSelCount++;
                    string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    if (!lockidlist.Contains(id)) {
                        lockidlist.Add(id);
                        idpubts.Add(id, pubts);
                    }
                }

            }
            if (iSelCount <= 0) {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;
            }
            commonActionHttp.lockOrder(string.Join(",", lockidlist.ToArray()), idpubts, null);
            RefreshData();

        }


        /// <summary>
        /// 一键解锁
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unlockTrade_Click(object sender, EventArgs e) {
            // Same collection as the lock action, sent to unLockOrde. The grid is reloaded
            // whatever the outcome.
            int iSelCount = 0;
            List<string> lockidlist = new List<string>();
            Dictionary<string, object> idpubts = new Dictionary<string, object>();
            CommonActionHttp commonActionHttp = new CommonActionHttp();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++) {
                if (IsRowSelected(i)) {
                    iSelCount++;
                    string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    if (!lockidlist.Contains(id)) {
                        lockidlist.Add(id);
                        idpubts.Add(id, pubts);
                    }
                }
            }
            if (iSelCount <= 0) {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;
            }
            commonActionHttp.unLockOrde(string.Join(",", lockidlist.ToArray()), idpubts, null);
            RefreshData();
        }

        /// <summary>
        /// 天猫开票
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tmInvoice_Click(object sender, EventArgs e) {
            // Checks every selected row before sending anything. The first row whose sys_Status
            // equals "shipconfirm", ignoring case, stops the whole action with a warning, and no
            // request is sent.
            int iSelCount = 0;
            List<string> lockidlist = new List<string>();
            Dictionary<string, object> idpubts = new Dictionary<string, object>();
            CommonActionHttp commonActionHttp = new CommonActionHttp();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++) {
                if (IsRowSelected(i)) {
                    iSelCount++;
                    string sysStatus = string.Empty;
                    string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    sysStatus = gridVch_list.GetRowCellValue(i, "sys_Status").ToString();
                    if (!string.IsNullOrEmpty(sysStatus) && sysStatus.ToLower() == "shipconfirm") {
                        DevTips.ShowMsg("已发货的单据不支持天猫开票同步,请检查所选订单的订单状态！", DevTips.MsgType.Warning);
                        return;
                    }
                    if (!lockidlist.Contains(id)) {
                        lockidlist.Add(id);
                        idpubts.Add(id, pubts);
                    }
                }
            }
            if (iSelCount <= 0) {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
                return;
            }
            if (lockidlist.Count > 0) {
                string res = commonActionHttp.TmInvoice(string.Join(",", lockidlist.ToArray()), idpubts, null);
                // Success is judged by the ResultMsg code 200. Only then is its data shown;
                // otherwise the raw text is shown.
                if (res.Contains("200") && JsonConvert.DeserializeObject<ResultMsg>(res).code == "200") {
                    ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(res);
                    DevTips.ShowMsg(resultMsg.data, DevTips.MsgType.Info);
                    RefreshData();
                }
                else {
                    DevTips.ShowMsg(res, DevTips.MsgType.Info);
                }
            }
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMain_FormClosed(object sender, FormClosedEventArgs e) {
            // For the Mini card type, the mini form is cleared of its large table and hidden, not
            // closed, when this form closes.
            if (enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Mini) {
                if (miniFrom != null) {
                    miniFrom.ClearBigDt();
                    miniFrom.Hide();
                }
            }
        }
    }
}
