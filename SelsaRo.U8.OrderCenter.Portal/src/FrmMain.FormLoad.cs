/*
 * Drives the order list grid of the main form: focusing a row loads that order's head, body and
 * memo texts into the detail control, a Shift-click ticks and locks a range of rows, and a memo
 * edit is posted to the server and written back into the list table. loadFrm builds the grid
 * columns from a saved XML layout or from the server view, prepares the filter XML and the filter
 * control for the current card type, and adds the ribbon toolbar. Detail loading runs on worker
 * threads and returns to the UI through Invoke on the detail control. The memo post runs in a task
 * while the wait dialog is shown. Shared state includes listTable, the selcol tick column, the
 * row-handle fields used by the mouse handlers, and bEnableModifyMemo, which loadFrm sets and
 * bindMsg reads.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using System.Reflection;
using log4net;
using System.Threading;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using DevExpress.XtraTab;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraEditors;
using System.Diagnostics;
using System.Threading.Tasks;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.EBFilter;
using System.Speech.Synthesis;

using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using System.Management;
using System.Linq;
using Enum = SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {

        /// <summary>
        /// Does nothing while falg is false. For a data row it takes the row's id, or "0" when no
        /// data row is focused. Refund-reference lists then bind their body on the UI thread. Every
        /// other card type starts two threads: one loads the order detail, and one reads the row's
        /// seller memo and buyer message and passes them to bindMsg.
        /// </summary>
        private void GridVch_list_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            if (!falg)
                return;
            int handle = e.FocusedRowHandle;
            // Negative handles are not data rows, since the grid uses them for group rows and
            // invalid positions, so nothing is loaded for them.
            if (handle < 0)
                return;
          string mainid= gridVch_list.GetFocusedDataRow() == null ? "0" : SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()["id"]);
            // Lets pending window messages run before the detail load starts.
            Application.DoEvents();

             // Refund-reference lists bind synchronously on the UI thread. Other types fetch on
             // worker threads, so the grid stays responsive during the network call.
             if (enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumRefundRefTrade)
            {
                setCheckBox();
                BindRefTrdeBodyData(mainid);
            }
            else
            {
                #region 
                // Each focus change starts its own thread, and the threads are not joined here.
                Thread threadBindTheard = new Thread(new ThreadStart(
                    () =>
                    {
                        // bindctr does the fetch on this thread and only marshals the binding step
                        // to the UI.
                        bindctr(mainid);
                    }
                    ));
                threadBindTheard.Start();
                /**绑定退款协商单，留言、备注*/
                Thread threadBindMsg = new Thread(new ThreadStart(() =>
                    {
                        string tbSellerMemo = string.Empty;
                        string tbBuyerMsg = string.Empty;
                        // Each column is checked on listTable first. When the list has no memo or
                        // message column, the empty string is passed on.
                        if (listTable.Columns.Contains("seller_memo"))
                        {
                            // handle was captured when the event fired, so the cell is read from
                            // that row even if focus has moved since.
                            tbSellerMemo = gridVch_list.GetRowCellValue(handle, "seller_memo").ToString();
                        }
                        if (listTable.Columns.Contains("buyer_message"))
                        {
                            tbBuyerMsg = gridVch_list.GetRowCellValue(handle, "buyer_message").ToString();
                        }
                        bindMsg(tbSellerMemo, tbBuyerMsg);

                    }));
                threadBindMsg.Start();

                #endregion
            }
           
        }

        /// <summary>
        /// Fetches the order's head and body on the calling worker thread, using the bill number
        /// for the current card type. It then marshals the binding onto the detail control's UI
        /// thread.
        /// </summary>
        void bindctr(string id)
        {
            string strInfo = PubFuncYH.OmsGetHeadAndBodyData(id, ConstClass.GetVoucherBillnum(enumCardType));
            // A disposed control cannot be used with Invoke. If the detail control was disposed
            // while the fetch ran, the user is asked to retry instead.
            if (_uOrderBase.IsDisposed)
            {
                DevTips.ShowMsg("请重试加载！");
                return;
            }

            // Exceptions thrown inside the marshalled binding come back through Invoke and are
            // written to the log. Left unhandled on this plain worker thread, they would end the
            // process.
            try
            {
                _uOrderBase.Invoke(new MethodInvoker(
                  () =>
                  {
                      // chkLookCL chooses the binding: when checked, BindDataStock is called with
                      // true and a null last argument; otherwise plain BindData is used.
                      // RefreshBaseInfo runs after either.
                      if (chkLookCL.Checked)
                      {
                          _uOrderBase.BindDataStock(strInfo, _enValue, true, null);

                      }
                      else
                      {
                          _uOrderBase.BindData(strInfo, _enValue);
                      }

                      RefreshBaseInfo();
                  }
                  ));
            }
            catch (Exception e) { WriteLogMsg.Write(e.Message + e.StackTrace); }

        }
        /// <summary>
        /// Runs on a worker thread and marshals to the detail control. sys_Status is read from the
        /// row that is focused when the delegate runs, not necessarily the row that started the
        /// load.
        /// </summary>
        void bindMsg(string seller_memo,string buyer_message)
        {
            try
            {
                _uOrderBase.Invoke(new MethodInvoker(
                   () =>
                   {
                       string status = SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToString(gridVch_list.GetFocusedDataRow()["sys_Status"]);
                       // bEnableModifyMemo is set by loadFrm from the ribbon toolbar. It is
                       // applied together with the status before the texts are bound.
                       _uOrderBase.setStatusMemo(status,bEnableModifyMemo);
                       _uOrderBase.BindDataMsg(seller_memo, buyer_message);
                   }
                   ));
            }
            catch (Exception e) { WriteLogMsg.Write(e.Message + e.StackTrace); }
        }
        /// <summary>
        /// 更新卖家备注和买家留言
        /// </summary>
        /// <param name="sellermemo"></param>
        /// <param name="buyermsg"></param>
        private void updateSellerMemoAndBuyerMsg(int handleValue, string sellermemo, string buyermsg)
        {
            // Only data row handles are accepted; a negative handle returns without sending a
            // request.
            if (handleValue < 0)
                return;

            CommonActionHttp commonHttp = new CommonActionHttp();

            Dictionary<string, object> externalData = new Dictionary<string, object>();
            Dictionary<string, object> paramPubts = new Dictionary<string, object>();
            DataRow dr = gridVch_list.GetDataRow(handleValue);
            // A request is built only for a row that has id and pubts. pubts is sent keyed by the
            // id, so id 1001 gives a single entry 1001 → that row's pubts.
            if (dr != null && dr["id"] != null && dr["pubts"] != null)
            {
                string id = dr["id"].ToString();
                paramPubts.Add(id, dr["pubts"]);
                // Stored values read as null become empty strings, so clearing a memo that was
                // stored as null counts as unchanged.
                string oldSellerMemo = dr["seller_memo"] == null ? "" : PubFuncVoucher.ConvertToString(dr["seller_memo"]);
                string oldBuyerMessage = dr["buyer_message"] == null ? "" : PubFuncVoucher.ConvertToString(dr["buyer_message"]);
                // Nothing is posted unless at least one text differs. For example, memo "a"→"a"
                // with message "x"→"y" still sends both texts.
                if (sellermemo != oldSellerMemo || buyermsg != oldBuyerMessage)
                {
                    externalData.Add("sellerMemo", sellermemo);
                    externalData.Add("buyerMsg", buyermsg);

                    string httpReturnStr = string.Empty;
                    // The post runs on a pool thread. Any exception is turned into its message in
                    // httpReturnStr, and CloseWaitDailog runs after either outcome.
                    Task.Run(() =>
                        {
                            try
                            {
                                // The action name, the order id, the pubts map and the new texts
                                // go to PostTradeUpDateMemo; its return string is what is checked
                                // below.
                                httpReturnStr = PubFuncYH.PostTradeUpDateMemo("tradeUpDateMemo", id, paramPubts, externalData);
                            }
                            catch (Exception er)
                            {
                                httpReturnStr = er.Message;
                            }
                            CloseWaitDailog(true);
                        });
                    // The wait dialog opens after the task has started. httpReturnStr, which that
                    // task writes, is examined once ShowWaitDialog returns.
                    ShowWaitDialog(true);

                    // A reply is treated as possibly successful only if it contains the text "200"
                    // anywhere. A reply or exception text without it is shown whole as an error.
                    if (httpReturnStr.Contains("200"))
                    {
                        ResultMsg rs = JsonConvert.DeserializeObject<ResultMsg>(httpReturnStr);
                        // Only the message "suc" counts as success. rs.data is then parsed again
                        // as a TradeUpdateMemoAndMsg, whose id, texts and pubts are written back
                        // into listTable.
                        if (rs.message == "suc")
                        {
                            //更新datable里的备注和留言.
                            TradeUpdateMemoAndMsg tradeMsg = JsonConvert.DeserializeObject<TradeUpdateMemoAndMsg>(rs.data);
                            DevTips.ShowMsg("更新成功！");
                            updateDataSource(tradeMsg);
                        }
                        else
                        {
                            DevTips.ShowMsg(rs.message, DevTips.MsgType.ERR);
                        }
                    }
                    else
                    {
                        DevTips.ShowMsg(httpReturnStr, DevTips.MsgType.ERR);
                    }
                }
            }
        }
       /// <summary>
       /// Writes the returned message, memo and pubts into every listTable row whose id matches.
       /// Then, on the grid's UI thread, it rebinds the grid and rebuilds its column editors and
       /// filter. Keeping the new pubts means the next memo update for that row sends the value the
       /// server just returned.
       /// </summary>
       void updateDataSource(TradeUpdateMemoAndMsg tradeMsg)
        {
            foreach (DataRow dr in listTable.Rows)
            {
                if (dr["id"].ToString() == tradeMsg.id)
                {
                    dr["buyer_message"] = tradeMsg.buyerMsg;
                    dr["seller_memo"] = tradeMsg.sellerMemo;
                    dr["pubts"] = tradeMsg.pubts;
                }
            }
            // The row loop runs on the caller's thread; only the grid work is marshalled through
            // Invoke.
            this.gridControl1.Invoke(new MethodInvoker(
                () =>
                {
                    // Reassigning listTable and calling RefreshDataSource makes the grid show the
                    // edited rows.
                    gridControl1.DataSource = listTable;
                    gridControl1.RefreshDataSource();
                    //状态
                    RepositoryItemImageComboBox comboBoxStatus = new RepositoryItemImageComboBox();
                    // In the status editor, each item's value equals its caption, and its images
                    // are indexes 5, 6 and 7 of imageList1.
                    comboBoxStatus.Items.AddRange(new ImageComboBoxItem[] { new DevExpress.XtraEditors.Controls.ImageComboBoxItem("可用量不足", "可用量不足", 5)
                                                                          , new DevExpress.XtraEditors.Controls.ImageComboBoxItem("信息不完整", "信息不完整", 6)
                                                                          , new DevExpress.XtraEditors.Controls.ImageComboBoxItem("买家有未付款订单", "买家有未付款订单", 7)
                    });
                    comboBoxStatus.Name = "repositoryItemImageComboBoxStatus";
                    comboBoxStatus.SmallImages = imageList1;
                    comboBoxStatus.LargeImages = imageList1;
                    // Editors are attached only when the column exists in the current layout.
                    if (this.gridVch_list.Columns["cApproveFlag"] != null)
                        this.gridVch_list.Columns["cApproveFlag"].ColumnEdit = comboBoxStatus;

                    RepositoryItemImageComboBox comboBoxBookMark = new RepositoryItemImageComboBox();
                    // The flag editor maps stored values "1" to "5" onto image indexes 0 to 4, so
                    // a seller_flag of "3" shows image 2.
                    comboBoxBookMark.Items.AddRange(new ImageComboBoxItem[] { new DevExpress.XtraEditors.Controls.ImageComboBoxItem("红旗", "1", 0)
                                                                          , new DevExpress.XtraEditors.Controls.ImageComboBoxItem("黄旗", "2", 1)
                                                                          , new DevExpress.XtraEditors.Controls.ImageComboBoxItem("绿旗", "3", 2)
                                                                          , new DevExpress.XtraEditors.Controls.ImageComboBoxItem("蓝旗", "4", 3)
                                                                          , new DevExpress.XtraEditors.Controls.ImageComboBoxItem("紫旗", "5", 4)
                    });
                    comboBoxBookMark.Name = "repositoryItemImageComboBoxStatus";
                    comboBoxBookMark.SmallImages = imageList1;
                    comboBoxBookMark.LargeImages = imageList1;
                    if (this.gridVch_list.Columns["seller_flag"] != null)
                        this.gridVch_list.Columns["seller_flag"].ColumnEdit = comboBoxBookMark;

                    // After rebinding, the active filter is reapplied from
                    // PubFuncYH.SortFilterString.
                    this.gridVch_list.ActiveFilterString = PubFuncYH.SortFilterString;
                    this.gridVch_list.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                    this.gridVch_list.OptionsLayout.StoreDataSettings = true;

                    gridVch_list.RefreshData();
                }
            ));
        }

        #region 多选提示
        /// <summary>
        ///  终止键是 Shift
        ///  释放键是 Shift
        ///  终止键是 Control
        ///  释放键是 Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridVch_list_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key clears both flags, not only Shift or Control.
            isShiftKeyDown = false;
            isCtrlKeyDown = false;
        }
        /// <summary>
        /// 终止键是 Shift
        /// 终止键是 Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift is tested first, so when both keys are held only isShiftKeyDown is set.
            if (e.Shift)
            {
                isShiftKeyDown = true;
            }
            else if (e.Control)
            {
                isCtrlKeyDown = true;
            }
        }

        private void GridVch_list_MouseUp(object sender, MouseEventArgs e)
        {
            // Mouse release resets the range state. Setting CurrentRowHandle to -1 makes any row
            // hit by the next Shift-click count as new.
            this.StartRowHandle = -1;
            this.CurrentRowHandle = -1;
            isMouseDown = false;
            isSetStartRow = false;
        }

        private void GridVch_list_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 改成用按键的，调试用 按鼠标ctrl或者shift
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridVch_list_MouseDown(object sender, MouseEventArgs e)
        {
            // Only left-button presses are handled.
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = true;
                Debug.Print(ModifierKeys.ToString());
                if (ModifierKeys == Keys.Control)
                {
                }
                // The exact comparison means Shift alone; Shift+Control does not start a range.
                // The anchor is the focused row as read here, and the range ends at the clicked
                // row. For example, focus on 2 and a Shift-click on 6 selects 2 to 6.
                if (ModifierKeys == Keys.Shift)
                {
                    StartRowHandle = gridVch_list.FocusedRowHandle;
                    DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hi = gridVch_list.CalcHitInfo(e.X, e.Y);
                    if (hi.InRow)
                    {
                        int currentRowHandle = hi.RowHandle;
                        // SelectRows runs only when the hit row differs from CurrentRowHandle.
                        if (CurrentRowHandle != currentRowHandle)
                        {
                            CurrentRowHandle = currentRowHandle;
                            SelectRows(StartRowHandle, CurrentRowHandle);
                        }
                    }
                }
                // After every left click the label shows iSelectedRowCount, with a negative count
                // shown as 0.
                toolStripSelectCount.Text = String.Format("已选择{0}条记录", iSelectedRowCount < 0 ? 0 : iSelectedRowCount);
            }
        }

        /// <summary>
        /// Makes the rows from startRow to endRow, in either order, the only ticked rows. It first
        /// unticks every row whose selcol is true, calling TradeLock with false for each, then
        /// ticks each row in the range, calling TradeLock with true. Nothing happens unless both
        /// handles are non-negative.
        /// </summary>
        private void SelectRows(int startRow, int endRow)
        {
            if (startRow > -1 && endRow > -1)
            {
                // BeginSelection and EndSelection wrap the changes so the grid applies them as one
                // selection update.
                this.gridVch_list.BeginSelection();
                this.gridVch_list.ClearSelection();
                //选中区域的行
                this.gridVch_list.SelectRange(startRow, endRow);

                //将之前选中的且未在当前区域选中的行 重新锁定

                for (int i = 0; i < this.gridVch_list.RowCount; i++)
                {
                    // Scans handles 0 to RowCount-1, not only the range. A row ticked before this
                    // call that also falls in the range is therefore unticked first and ticked
                    // again below.
                    if (SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "selcol")))
                    {
                        string id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                        TradeLock(id, false);

                        this.gridVch_list.SetRowCellValue(i, "selcol", false);
                    }


                }
                // Both counts restart here. iSelectedRowCount counts rows ticked successfully;
                // lockCount counts rows where reading the id, TradeLock or ticking threw.
                iSelectedRowCount = 0;
                int lockCount = 0;
                // The loop always runs from the lower to the higher handle, inclusive, so start 7
                // and end 3 visit 3, 4, 5, 6 and 7. If one of those five throws, that row stays
                // unticked, iSelectedRowCount ends at 4 and lockCount ends at 1.
                if (startRow > endRow)
                {
                    for (int i = endRow; i <= startRow; i++)
                    {
                        try
                        {
                            string id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                            TradeLock(id, true);
                            this.gridVch_list.SetRowCellValue(i, "selcol", true);
                            iSelectedRowCount++;
                        }
                        catch (Exception e)
                        {
                            this.gridVch_list.SetRowCellValue(i, "selcol", false);
                            lockCount++;
                        }
                    }


                }
                else
                {

                    for (int i = startRow; i <= endRow; i++)
                    {
                        try
                        {
                            string id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                            TradeLock(id, true);
                            this.gridVch_list.SetRowCellValue(i, "selcol", true);
                            iSelectedRowCount++;
                        }
                        catch (Exception e)
                        {
                            this.gridVch_list.SetRowCellValue(i, "selcol", false);
                            lockCount++;
                        }
                    }
                }

                this.gridVch_list.EndSelection();
                // Failed rows are reported in one message rather than one message per row.
                if (lockCount > 0)
                {
                    DevTips.ShowMsg("有" + lockCount + "张单据锁定,请稍后重试！");
                }
            }
        }
        #endregion
        #region 自定义变量
        /// <summary>
        /// Backing field for helper, which loadFrm passes to the ribbon toolbar.
        /// </summary>
        HttpHelper.HttpHelper _helper;
        public HttpHelper.HttpHelper helper
        {
            get { return _helper; }
            set { _helper = value; }
            #endregion
        }
        public EnumListType enumListType { get; set; }

        /// <summary>
        /// The card type chooses the column source, the filter id, the toolbar type string and the
        /// detail binding path. It has a private setter.
        /// </summary>
        public Enum.enumCardType enumCardType { get; private set; }

        public string fieldFilter { get; set; }
        #region 窗体初始化
        /// <summary>
        /// Load handler that runs the whole form setup in loadFrm.
        /// </summary>
        private void FrmDemo_Loadref(object sender, EventArgs e)
        {
            loadFrm();
        }
        public void FrmDemo_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Builds the list columns, the filter setup and the ribbon toolbar for the current card
        /// type. It loads data immediately when CardName equals ConstClass.INDEXTOCARDFlAG.
        /// </summary>
        public void loadFrm()
        {
            DataTable dt = new DataTable();
            // enumKV is recreated here and then filled by InitColumns through its ref parameter.
            enumKV = new Dictionary<string, string>();

            // Refund-reference lists take their columns from GetRefTradeListCol; every other type
            // uses the saved or server layout below.
            if (this.enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumRefundRefTrade)
            {
                dt = GetRefTradeListCol();
                // Adds the selcol tick column as a layout row: first in order, 33 wide and shown.
                // SelectRows reads and writes this column.
                DataRow selectDr = dt.NewRow();
                selectDr["cName"] = "selcol";
                selectDr["cShowCaption"] = "选择";
                selectDr["cCaption"] = "选择";
                selectDr["iOrder"] = "1";
                selectDr["iColWidth"] = "33";
                selectDr["bShowit"] = "True";
                selectDr["cSubId"] = "EC";
                dt.Rows.Add(selectDr);
                _selectDt_list = dt;
                GridViewSelItemHelper.InitColumns(enumCardType, dt, this.gridVch_list, false, ref enumKV);
                setGridCheckBox();
            }
            else
            {
                //订单表体字段 不然有几个表体字段不显示
                InitTableBody();

                // ShowMemoAndMsg runs before the column layout is read.
                ShowMemoAndMsg(this.enumCardType);

                // The saved layout file is named by the column bill number followed by the card
                // type name, under SelectFieldInfo.
                dt = CardFormFunc.ReadXml(ConstClass.GetSetColBiinum(_enValue, enumCardType) + this.enumCardType.ToString(), "\\SelectFieldInfo\\");
                // With no saved rows, the view JSON is fetched and parsed by OmsListCloum. The
                // result gets the same table name and is saved, so later loads read the file
                // instead of the server.
                if (dt.Rows.Count == 0)
                {
                    //无存档的情况下读model
                    string jsonStr = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(_enValue, enumCardType));
                    OmsListCloum oc = new OmsListCloum(jsonStr);
                    dt = oc.GetListColums();
                    dt.TableName = ConstClass.GetSetColBiinum(_enValue, enumCardType) + this.enumCardType.ToString();
                    CardFormFunc.WriteXml(ConstClass.GetSetColBiinum(_enValue, enumCardType) + this.enumCardType.ToString(), "\\SelectFieldInfo\\", dt);
                }

                // selcol is added after the save above, so the file written there does not contain
                // it.
                DataRow dr = dt.NewRow();
                dr["cName"] = "selcol";
                dr["cShowCaption"] = "选择";
                dr["cCaption"] = "选择";
                dr["iOrder"] = "1";
                dr["iColWidth"] = "33";
                dr["bShowit"] = "True";
                dr["cSubId"] = "EC";
                dt.Rows.Add(dr);
                // _selectDt_list keeps the final layout, including selcol.
                _selectDt_list = dt;
                GridViewSelItemHelper.InitColumns(enumCardType, dt, this.gridVch_list, false, ref enumKV);
                setGridCheckBox();
                SetListColumnEdit();
            }
            #region 条件定制

            // The filter XML setup runs under the shared ThreadLocker.locker, so it does not
            // interleave with other code that locks the same object.
            lock (SelsaRo.U8.OrderCenter.CommonCls.Model.ThreadLocker.locker)
            {
                DefineAddFilter deFilter = new DefineAddFilter();
                deFilter.AddCtrToXml();
                //未设置条件的情况下，采购采购退货,辅料的过滤条件  
                if (!string.IsNullOrEmpty(_solutionName)||enumCardType==Enum.enumCardType.enumRefundRefTrade)
                { 
                    // With a named solution or a refund-reference list, the
                    // isNotShowEcShipTradeUnShipStatus item is removed from the UnApprovedDoc and
                    // AllDoc filters in the config file. Otherwise, that check is set from
                    // isTransTradeByCainiaoShip.
                    string path =  Application.StartupPath + "\\ConfigFiles\\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";
                    XMLNewHelper.DeleteXmlNodeByXPath(path, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
                    XMLNewHelper.DeleteXmlNodeByXPath(path, "/root/filter[@filterid =\"AllDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
                }
                else
                {
                    //菜鸟的开关 判断是否将菜鸟的已审核订单过滤.
                    deFilter.addIsNotShowEcShipTradeUnShipStatusCheck(PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.isTransTradeByCainiaoShip));
                }
                //启用订单锁定，g过滤已被锁定的订单 切换订单类型的时候需重新加载
                if (_sysyemSwitches != null)
                {
                    // The lock filter gets true when either TradeOrderAuth or isAuditByMQ converts
                    // to true.
                    deFilter.addTradeLock(PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.TradeOrderAuth) || PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.isAuditByMQ));
                }

                string FilterId = "";
                // Maps the card type to a filter id, and several types share one id; for example,
                // TradeOrderPrint and tradeprint both use PrintDoc. Unlisted types get an empty
                // id, and the grid view is given the same name as the id.
                switch (this.enumCardType)
                {
                    case Enum.enumCardType.TradeOrder:
                    case Enum.enumCardType.TradeOrderUnAudit:
                    case Enum.enumCardType.tradeaudit:
                    case Enum.enumCardType.tradefin:
                        FilterId = "UnApprovedDoc";
                        break;
                    case Enum.enumCardType.PartialOrder:
                        FilterId = "UnFinApprovedDoc";
                        break;
                    case Enum.enumCardType.TradeOrderAudited:
                        FilterId = "ApprovedDoc";
                        break;
                    case Enum.enumCardType.TradeOrderPrint:
                    case Enum.enumCardType.tradeprint:
                        FilterId = "PrintDoc";
                        break;
                    case Enum.enumCardType.TradeOrderUnShip:
                    case Enum.enumCardType.tradeship:
                        FilterId = "UnShippedDoc";
                        break;
                    case Enum.enumCardType.TradeOrderShip:
                    case Enum.enumCardType.ShippedDoc:
                        FilterId = "ShippedDoc";
                        break;
                    case Enum.enumCardType.TradeOrderSealOff:
                        FilterId = "HoldDoc";
                        break;
                    case Enum.enumCardType.TradePost:
                        FilterId = "TradePostDoc";
                        break;
                    case Enum.enumCardType.TradePosted:
                        FilterId = "TradePostedDoc";
                        break;
                    case Enum.enumCardType.Trade:
                    case Enum.enumCardType.tradelist:
                    case Enum.enumCardType.ServicecustomerSearchTrade:
                        FilterId = "AllDoc";
                        break;
                    case Enum.enumCardType.CustomerService://售后退回订单
                        FilterId = "ServicecustomerDoc";
                        // Customer-service lists hide the solution link, the batch search, the
                        // clear button and the advanced conditions.
                        this.ebFilterCtrl1.IsShowSolution = false;
                        this.ebFilterCtrl1.IsShowBatchSearchButton = false;
                        this.ebFilterCtrl1.isNotShowBtnClear = true;
                        this.ebFilterCtrl1.IsShowAdvCodition = false; ;
                        break;
                    case Enum.enumCardType.enumRefundRefTrade://退款协商退货单
                        // Refund-reference lists hide the solution link and the batch search but
                        // keep the clear button and the advanced conditions.
                        FilterId = "RefundRefTrade";
                        this.ebFilterCtrl1.IsShowSolution = false;//售后退回订单取消方案，高级查询
                        this.ebFilterCtrl1.IsShowBatchSearchButton = false;
                        break;
                    default:
                        FilterId = "";
                        break;
                }
                // All settings and the helper are assigned before Init is called.
                this.ebFilterCtrl1.FilterId = FilterId;
                this.gridVch_list.Name = FilterId;
                this.ebFilterCtrl1.DataUrl = oriUrl;
                this.ebFilterCtrl1.CellCaptionWidth = 60;
                this.ebFilterCtrl1.CellEditorWidth = 148;
                this.ebFilterCtrl1.CellMarginWidth = 5;
                this.ebFilterCtrl1.AdvConditionCount = 7;

                this.ebFilterCtrl1.m_Helper = PubFuncYH.helper;
                this.ebFilterCtrl1.Init();

                //如果是菜鸟仓储作业订单查询，则加载 订单方案 方案名称根据传入的参数来区分订单订单查询和作业订单查询则

                if (!string.IsNullOrEmpty(_solutionName))
                {
                    // A named solution is run at once, and the waitDoTime value from the config is
                    // passed along.
                    string waitDoTime=SelsaRo.U8.OrderCenter.Portal.Common.ReadConfig.GetConfig("waitDoTime");
                    this.ebFilterCtrl1.GetSolutionAndSearch(_solutionName, waitDoTime);
                   
                }
                // A refund-reference list opened with TidRef searches straight away by that tid.
                if (this.enumCardType==enumCardType.enumRefundRefTrade&&!string.IsNullOrEmpty(TidRef))
                {
                    Dictionary<string, object> dictParams = new Dictionary<string, object>();
                    dictParams.Add("tid", TidRef);
                    this.ebFilterCtrl1.GetSolutionAndSearchForRef(enumCardType, "refundRefTrade", dictParams);
                }
                // SolutionClick is wired only when the solution link is shown, so the two types
                // that hide it get no handler. Batch search and resize are always wired.
                if (this.ebFilterCtrl1.IsShowSolution)
                {
                    this.ebFilterCtrl1.SolutionClick += new LinkLabelLinkClickedEventHandler(EbFilterCtrl1_SolutionClick);
                }
                this.ebFilterCtrl1.BatchSearchClick += new EBFilterCtrl.SearchClickHandler(EbFilterCtrl1_BatchSearchClick);
                this.ebFilterCtrl1.Resize += new EventHandler(EbFilterCtrl1_Resize);

            }




            #endregion

            // The toolbar gets all its settings, including bEnableModify set to false, before
            // InitMenu. bEnableModify is read back after InitMenu into bEnableModifyMemo, which
            // bindMsg later passes to setStatusMemo.
            RibbonToolBar uRibbonToolBar = new RibbonToolBar();


            uRibbonToolBar.ItemCommonClick += new DevExpress.XtraBars.ItemClickEventHandler(ribbonControl1_ItemCommonClick);
            uRibbonToolBar.helper = helper;
            uRibbonToolBar.enumType = enumCardType.ToString();
            uRibbonToolBar.cFormCode = "NewEB1020";
            uRibbonToolBar.cPageName = this.Name;
            uRibbonToolBar.bAdmin = (PubFuncYH.bAdmin);
            uRibbonToolBar.authCodes = (PubFuncYH.authCodeList);
            uRibbonToolBar.bEnableModify = (false);
            uRibbonToolBar.InitMenu();
            this.bEnableModifyMemo = uRibbonToolBar.bEnableModify;
            uRibbonToolBar.Dock = DockStyle.Fill;
            tableLayoutPanel1.Controls.Add(uRibbonToolBar, 0, 0);


            // Row 0 is fixed at 30 pixels for the toolbar. Row 1 takes the filter control's
            // height, read after that control's Init.
            this.tableLayoutPanel1.RowStyles[0].Height = 30;
            this.tableLayoutPanel1.RowStyles[0].SizeType = SizeType.Absolute;
            this.tableLayoutPanel1.RowStyles[1].SizeType = SizeType.Absolute;
            this.tableLayoutPanel1.RowStyles[1].Height = this.ebFilterCtrl1.Height;

            // Only when opened with this flag is the list filled during load.
            if (CardName == ConstClass.INDEXTOCARDFlAG)
            {
                RefreshData();
            }
        }
        /// <summary>
        /// 过滤订单 已经锁定的订单
        /// </summary>
        private void FilterDefine()
        {
            // Repeats the filter XML setup from loadFrm, without the lock, and logs how long it
            // took. Its condition is the negation of loadFrm's, so the same branch is taken for
            // the same state.
            Type informationMethod = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = log4net.LogManager.GetLogger(informationMethod);
            // The elapsed time is t2 minus t1 in milliseconds, so steps taking 0.15 s log 150. The
            // log line uses the FilterControl_DoWork label.
            DateTime t1 = DateTime.Now;

            DefineAddFilter deFilter = new DefineAddFilter();
            deFilter.AddCtrToXml();
            //未设置条件的情况下，采购采购退货,辅料的过滤条件  
            if (string.IsNullOrEmpty(_solutionName) && enumCardType != Enum.enumCardType.enumRefundRefTrade)
            {
                //过滤 物流单号为空的来菜鸟物流的订单
                deFilter.addIsNotShowEcShipTradeUnShipStatusCheck(PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.isTransTradeByCainiaoShip));
            }
            else
            {
                string path = Application.StartupPath + "\\ConfigFiles\\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";
                XMLNewHelper.DeleteXmlNodeByXPath(path, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
                XMLNewHelper.DeleteXmlNodeByXPath(path, "/root/filter[@filterid =\"AllDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
            }
            //启用订单锁定，g过滤已被锁定的订单 切换订单类型的时候需重新加载
            if (_sysyemSwitches != null)
            {
                deFilter.addTradeLock(PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.TradeOrderAuth) || PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.isAuditByMQ));

            }

            DateTime t2 = DateTime.Now;
            TimeSpan t3 = t2.Subtract(t1);
            log.Info(string.Format("FilterControl_DoWork总共花费{0}ms.\r\n", t3.TotalMilliseconds));
        }
        /// <summary>
        /// 启用订单锁定，过滤锁定的订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilterControl_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {

            // BackgroundWorker work with the same steps as FilterDefine, so it runs on a worker
            // thread.
            Type informationMethod = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = log4net.LogManager.GetLogger(informationMethod);
            DateTime t1 = DateTime.Now;

            DefineAddFilter deFilter = new DefineAddFilter();
            deFilter.AddCtrToXml();
            //未设置条件的情况下，采购采购退货,辅料的过滤条件  
            if (string.IsNullOrEmpty(_solutionName) && enumCardType != Enum.enumCardType.enumRefundRefTrade)
            {
                //过滤 物流单号为空的来菜鸟物流的订单
                deFilter.addIsNotShowEcShipTradeUnShipStatusCheck(PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.isTransTradeByCainiaoShip));
            }
            else
            {
                string path = Application.StartupPath + "\\ConfigFiles\\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";
                XMLNewHelper.DeleteXmlNodeByXPath(path, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
                XMLNewHelper.DeleteXmlNodeByXPath(path, "/root/filter[@filterid =\"AllDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
            }
            //启用订单锁定，g过滤已被锁定的订单 切换订单类型的时候需重新加载
            if (_sysyemSwitches != null)
            {
                // Unlike loadFrm and FilterDefine, the lock filter here follows TradeOrderAuth
                // alone; isAuditByMQ is not considered.
                deFilter.addTradeLock(PubFuncVoucher.ConvertToBoolean(_sysyemSwitches.TradeOrderAuth));
            }

            DateTime t2 = DateTime.Now;
            TimeSpan t3 = t2.Subtract(t1);
            log.Info(string.Format("FilterControl_DoWork总共花费{0}ms.\r\n", t3.TotalMilliseconds));

        }


        #endregion

    }
}
