/*
 * Handles the selection, drawing, shortcut and copy events of the trade list form's grids. Rows
 * ticked in the "selcol" column of gridVch_list are collected as id→pubts maps. Those maps go
 * either in numbered batches to a thread-pool HTTP request, or to a SKU-matching dialog through
 * the matchSkupartParam field. Ribbon clicks and Shift hotkeys both funnel into itemEvent, which
 * picks the action by lower-case item name. Custom painting uses form-wide state: customButtonDic
 * caches the group-panel buttons, and dicSelAllState, chkFileName and chkWidth drive a select-all
 * checkbox drawn in a column header. Display text is remapped through enumKV and, when the
 * sensitive-data switch is on, receiver fields are masked on screen only.
 */
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    public partial class FrmYD : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Splits the selected rows into batches of at most ConstClass.groupReqNum ids and passes
        /// all batches at once to ThreadPoolInvoke for the given service; the result comes back
        /// through ThreadPoolInvoke_EventThreadPoolEndResult.
        /// </summary>
        private void RequestHttpService(ServiceIdEnum enumService)
        {
            int cbillCount = 0;//选中单据数

            // Count of finished batches; its running value becomes the batch key ("1", "2", ...).
            int groupReqNum = 0;//请求分组组数
            List<string> ids = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            // Batch key → (row id → pubts) map, which is the shape InitStartThreadPool receives.
            Dictionary<string, Dictionary<string, string>> idsGroup = new Dictionary<string, Dictionary<string, string>>();
            // Commits a checkbox edit still open in the grid, so the selection loop below sees the
            // tick the user just made.
            gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            try
            {
                this.loadingShow.ShowMessage();//打开等待页面
                //取得选中的数据
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {
                        cbillCount++;
                        string ids_ = gridVch_list.GetRowCellValue(i, "id").ToString();
                        string tsId = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        // Duplicate ids are skipped only within the current batch, because ids is
                        // cleared whenever a batch is closed; cbillCount still counts every
                        // selected row.
                        if (!ids.Contains(ids_))
                        {
                            ids.Add(ids_);
                            partParam.Add(ids_, tsId);
                        }

                        // Worked example: if ConstClass.groupReqNum were 50 and 120 distinct rows
                        // were selected, batches "1" and "2" close here with 50 ids each, and the
                        // remaining 20 become batch "3" below.
                        if (ids.Count >= ConstClass.groupReqNum)
                        {
                            groupReqNum++;
                            // A copy is stored because partParam is cleared on the next line and
                            // reused; storing the same reference would leave the batch empty.
                            idsGroup.Add(groupReqNum.ToString(), CommonCls.CommonMethod.ComMethod.DeepCopy(partParam));
                            partParam.Clear();
                            ids.Clear();
                        }
                    }
                }
                // This return still passes through the finally block, so the loading message is
                // hidden even when nothing is selected.
                if (cbillCount <= 0)
                {
                    DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Msg_Prompt);
                    return;
                }
                else if (ids.Count > 0)
                {
                    // Closes the last, partly filled batch. When the selected count is an exact
                    // multiple of the batch size, ids is already empty here and no extra batch is
                    // added.
                    groupReqNum++;
                    idsGroup.Add(groupReqNum.ToString(), CommonCls.CommonMethod.ComMethod.DeepCopy(partParam));
                }

                #region
                if (groupReqNum > 0)
                {
                    ThreadPoolInvoke threadPoolInvk = new ThreadPoolInvoke();
                    // The handler is attached before the pool starts, so the end-of-run result
                    // reaches this form.
                    threadPoolInvk.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    threadPoolInvk.InitStartThreadPool(enumService, idsGroup, null);
                    this.loadingShow.HideMessage();//关闭等待页面
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Failures are only logged here; the user sees no message for an exception in this
                // method.
                WriteLogMsg.Write("发生异常：" + ex.Message);
                this.loadingShow.HideMessage();
            }
            finally
            {
                this.loadingShow.HideMessage();
            }
        }

        /// <summary>
        /// 线程执行完之后执行的方法
        /// </summary>
        /// <param name="msg">提示信息</param>
        /// <param name="isFreshen">是否刷新界面</param>
        private void ThreadPoolInvoke_EventThreadPoolEndResult(string msg, bool isFreshen, Dictionary<string, object> reservDic)
        {
            // Hides the waiting page again because this handler is the end point of
            // RequestHttpService's run, which may still have it shown.
            this.loadingShow.HideMessage();//关闭等待页面

            DevTips.ShowMsg(msg, DevTips.MsgType.Msg_Right);

            // The grid is reloaded only when the thread pool reports that the data changed.
            if (isFreshen)
            {
                //刷新
                RefreshData();
            }
        }

        /// <summary>
        /// 事务处理
        /// </summary>
        /// <param name="serviceId"></param>
        /// <param name="ids"></param>
        /// <param name="failCount">目前失败单据数</param>
        /// <param name="errMsg">失败单据数自定义</param>
        private void TransactionProcessing(ServiceIdEnum serviceId, List<string> ids, int failCount, Dictionary<string, string> partParam, string errMsg)
        {
            // Filled by the background task; it is only read after ShowWaitDialog returns, and the
            // task writes it before calling CloseWaitDailog.
            string result = string.Empty;
            if (ids.Count > 0)
            {
                // Example: ids ["a","b"] are sent as "a,b".
                string idsStr = string.Join(",", ids.ToArray());
                Task.Run(() =>
                {
                    try
                    {
                        result = PubFuncYH.OmsHttpRequest(serviceId, idsStr, partParam, null);
                    }
                    catch (Exception er)
                    {
                        result = er.Message;
                    }
                    // An exception in the request is turned into its message text, so the wait
                    // dialog is still closed and the message is shown below as a prompt.
                    this.CloseWaitDailog(true);
                });
                this.ShowWaitDialog(true);
                // Any response text containing "200" counts as success and must deserialize as
                // ResultMsg; any other text is shown raw, and the method returns without
                // refreshing.
                if (result.Contains("200"))
                {
                    ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(result);
                    //数据推送/订单规则执行/数据触发 失败单据信息弹框提示
                    if (string.IsNullOrEmpty(errMsg))
                        DevTips.ShowMsg(resultMsg.message, DevTips.MsgType.Msg_Right);
                    else
                        Pop_FailMsg(resultMsg.message, failCount.ToString(), errMsg);
                }
                else
                {
                    DevTips.ShowMsg(result, DevTips.MsgType.Msg_Prompt);
                    return;
                }
                // Refreshes only on the success path, after the message box has been shown.
                this.RefreshData();
            }
            else if (!string.IsNullOrEmpty(errMsg))
            {
                //全部失败
                DevTips.ShowMsg(errMsg, DevTips.MsgType.Msg_Prompt);
            }

        }
        /// <summary>
        /// 只有数据推送/订单规则执行/数据触发 失败单据信息需要弹框通知
        /// </summary>
        /// <param name="failCount">失败单据数</param>
        /// <param name="errMsg">失败单据信息</param>
        private void Pop_FailMsg(string msg, string failCount, string errMsg)
        {
            // Example: msg "OK", failCount "2" and errMsg "X" give "OK", then "本次含有2张失败：", then
            // "X", each on its own line.
            DevTips.ShowMsg(msg + "\r\n本次含有" + failCount + "张失败：\r\n" + errMsg, DevTips.MsgType.Msg_Right);
        }

        //行高
        private void gridVch_list_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            // Data rows have non-negative handles; negative handles, such as group rows and the
            // auto-filter row, get the filter-row height instead.
            if (e.RowHandle >= 0)
            {
                e.RowHeight = ConstClass.RowHeight;
            }
            else
                e.RowHeight = ConstClass.RowHeightFilter;
        }

        //绘制行号
        private void gridView1_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e)
        {
            if (e.Info.IsRowIndicator && e.RowHandle > -1)
            {
                // Row handles start at 0, so the indicator shows 1-based numbers.
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
        }

        //绘制行号并设置列筛选条件
        private void gridList_CustomDrawRowIndicator(object sender, DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs e)
        {
            // Same numbering as gridView1_CustomDrawRowIndicator. It uses >= 0, where that handler
            // uses > -1, which selects the same rows.
            if (e.Info.IsRowIndicator && e.RowHandle >= 0)
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            // Runs on every indicator paint, so any other auto-filter condition set on
            // gridVch_list columns is replaced by Contains the next time a row is drawn.
            foreach (GridColumn column in gridVch_list.Columns)
            {
                column.OptionsFilter.AutoFilterCondition = DevExpress.XtraGrid.Columns.AutoFilterCondition.Contains;
            }
        }

        /// <summary>
        /// 绘制自定义编辑按钮【栏目设置】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_body_CustomDrawGroupPanel(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs e)
        {
            // Places a 50×20 button 2 px from the panel's left edge, centred vertically. Example:
            // panel Y 100 and height 30 give y 105, so the button spans 105–125.
            drawButton(e, e.Bounds.X + 2, e.Bounds.Y + e.Bounds.Height / 2 - 10, 50, 20, "栏目设置");
        }

        //绘制自定义按钮（栏目设置）
        private void drawButton(CustomDrawEventArgs e, int x, int y, int width, int height, string btnText)
        {
            //原始边框和整体背景
            e.DefaultDraw();
            //按钮矩形区域
            Rectangle recrangle = new Rectangle(x, y, width, height);
            //鼠标动作
            CustomButton button;
            // Buttons are cached by their exact rectangle, so a button keeps its hover or pressed
            // Status across repaints. If the panel bounds change, a new key is made and a fresh
            // button starts in the MouseLeve state.
            if (!customButtonDic.ContainsKey(recrangle))
            {
                button = new CustomButton() { OldStatus = ButtonStatus.MouseLeve, Status = ButtonStatus.MouseLeve, BtnText = btnText };
                customButtonDic.Add(recrangle, button);
            }
            else
            {
                button = customButtonDic[recrangle];
            }
            //边框
            e.Graphics.DrawRectangle(Pens.Gray, recrangle);
            //状态背景
            if (button.Status == ButtonStatus.MouseHover)
                e.Graphics.FillRectangle(Brushes.Silver, recrangle);
            else if (button.Status == ButtonStatus.MouseDown)
                e.Graphics.FillRectangle(Brushes.White, recrangle);
            //文字
            SizeF sizeText = e.Graphics.MeasureString(btnText, Control.DefaultFont);
            // Centres the text in the button. Example: left 2, width 50 and text width 40 put the
            // text at x = 2 + 25 − 20 = 7; the +1 nudges it down one pixel.
            e.Graphics.DrawString(btnText, Control.DefaultFont, Brushes.Black, new RectangleF(recrangle.Left + recrangle.Width / 2 - sizeText.Width / 2, recrangle.Top + recrangle.Height / 2 - sizeText.Height / 2 + 1, sizeText.Width, sizeText.Height));
            // Marks the panel as painted, since DefaultDraw has already drawn the background and
            // the button is drawn over it.
            e.Handled = true;
        }
        //点击按钮（栏目设置等。。。）
        private void gridVch_body_MouseUp(object sender, MouseEventArgs e)
        {
            // Button clicks do nothing unless a data row is focused, because the row's values are
            // read before the hit test.
            if ((sender as GridView).FocusedRowHandle < 0) return;
            string parentid = (sender as GridView).GetDataRow((sender as GridView).FocusedRowHandle)["parentid"].ToString();
            CustomButton button;
            foreach (var rectangle in customButtonDic.Keys)
            {
                if (rectangle.Contains(e.Location))
                {
                    button = customButtonDic[rectangle];
                    // Dispatch is by the button's text, so the text passed to drawButton must
                    // match one of these case labels. A rectangle whose text matches no case lets
                    // the loop check the next rectangle.
                    switch (button.BtnText)
                    {
                        case "子件明细":
                            int num = PubFuncVoucher.ConvertToInt32((sender as GridView).GetDataRow((sender as GridView).FocusedRowHandle)["num"]);//（寄售）子件数量
                            string autoid = (sender as GridView).GetDataRow((sender as GridView).FocusedRowHandle)["autoid"].ToString();
                            bool bAudit = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(gridVch_list.FocusedRowHandle)["bBizAudited"]);//是否已审核
                            return;
                        case "栏目设置":
                            OrderColSet();
                            return;
                        case "测试4":
                            MessageBox.Show("测试4");
                            return;
                        case "测试5":
                            MessageBox.Show("测试5");
                            return;
                    }
                }
            }
        }
        private void ribbonControl1_ItemCommonClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Item names are lower-cased, so ribbon item names match the lower-case labels in
            // itemEvent regardless of case.
            itemEvent(e.Item.Name.ToLower());
        }

        /// <summary>
        /// Single entry point for ribbon clicks and hotkeys; names that match no case are ignored.
        /// </summary>
        private void itemEvent(string name)
        {
            switch (name)
            {
                case "savetemplatefile":  // 导出平台模板
                    saveTemplateFileFromLocal();
                    break;
                case "savefile":  // 导出数据
                    tradeExport();
                    break;
                case "download": // 下载
                    tradeDownload();
                    break;
                case "tradematch": // 拆单
                    RequestHttpService(ServiceIdEnum.Tradematch);
                    break;
                case "import":  // 导入
                    tradeImport();
                    break;
                case "delete":  // 删除
                    tradeDelete();
                    break;
                case "open":  // 打开
                    RequestHttpService(ServiceIdEnum.Sourcetradeopen);
                    break;
                case "close":  // 关闭
                    RequestHttpService(ServiceIdEnum.Sourcetradeclose);
                    break;
                case "colset":   // 栏目设置
                    tradeColSet();
                    break;
                case "tradematchsku": //拆单(匹配sku)
                    tradematchsku();
                    break;
            }
        }

        /// <summary>
        /// 存在的快捷键在此设置
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each handled combination runs its action, and the key is then still passed to
            // base.ProcessCmdKey; that result is returned.
            if (keyData == (Keys.Shift | Keys.F1))
            {
                itemEvent("download");  // 下载

            }
            else if (keyData == (Keys.Shift | Keys.F2))
            {
                itemEvent("import");  // 导入

            }
            else if (keyData == (Keys.Shift | Keys.F3))
            {
                itemEvent("tradematch"); // 拆单

            }
            else if (keyData == (Keys.Shift | Keys.F4))
            {
                itemEvent("tradematchsku"); // 拆单(匹配sku)

            }
            else if (keyData == (Keys.Shift | Keys.F9))
            {
                itemEvent("close");  // 关闭

            }
            else if (keyData == (Keys.Shift | Keys.F10))
            {
                itemEvent("open");  // 打开

            }
            else if (keyData == (Keys.Shift | Keys.Back | Keys.Space | Keys.MButton | Keys.RButton))
            {
                itemEvent("delete");  // 删除

            }
            else if (keyData == (Keys.Shift | Keys.S))
            {
                itemEvent("colset"); // 栏目设置

            }
            else if (keyData == (Keys.Shift | Keys.T))
            {
                itemEvent("savetemplatefile"); // 导出平台模板

            }
            else if (keyData == (Keys.Shift | Keys.E))
            {
                itemEvent("savefile"); // 导出数据

            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region 拆单（匹配sku）
        /// <summary>
        /// 拆单(匹配sku)
        /// </summary>
        private void tradematchsku()
        {
            string str = string.Empty;
            int cbillCount = 0;//选中单据数
            string ids = string.Empty;
            List<string> partList = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            // Resets the shared map at the start of each run, so a dialog from an earlier run
            // cannot send stale ids.
            matchSkupartParam = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            //取得选中的数据
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    cbillCount++;
                    string is_ = gridVch_list.GetRowCellValue(i, "id").ToString();
                    string tsId = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    // Unlike partParam, this string keeps an entry for every selected row,
                    // duplicates included.
                    ids += is_ + ",";
                    if (!partList.Contains(is_))
                    {
                        partList.Add(is_);
                        partParam.Add(is_, tsId);
                    }
                }
            }
            if (cbillCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Msg_Prompt);
            }
            else if (cbillCount > 0)
            {
                // The id→pubts map is kept on the form because FrmList_eventSaveClicked only
                // receives the dialog's own arguments.
                matchSkupartParam = partParam;
                FrmSimpleList frmMatchSku = new FrmSimpleList();
                enumListType = EnumListType.关联Sku;
                // Drops the trailing comma: "a,b," becomes "a,b".
                if (!string.IsNullOrEmpty(ids)) { ids = ids.Substring(0, ids.Length - 1) ?? ""; }
                frmMatchSku.InitListPara(enumListType, ids);
                frmMatchSku.eventSaveCheck += FrmList_eventSaveCheck;
                frmMatchSku.eventSaveClicked += FrmList_eventSaveClicked;
                // Modal; the save events below fire while the dialog is open.
                frmMatchSku.ShowDialog();
            }
        }
        private void FrmList_eventSaveClicked(string saveJson, string strFilter, string strParaXML, ref bool bSuccess)
        {
            try
            {
                CommonActionHttp comnonAction = new CommonActionHttp();
                //将更新数据发送给引定服务器，并接收其返回值
                Task.Run(() =>
                {
                    // Sends the dialog's JSON together with the id→pubts map stored by
                    // tradematchsku.
                    comnonAction.PostTradeMatchSkuInfo(strFilter, "tradeSourceMatchProduct", saveJson, matchSkupartParam);
                    this.CloseWaitDailog(true);
                });
                // The message box and the refresh run after ShowWaitDialog returns; the task calls
                // CloseWaitDailog after the post.
                this.ShowWaitDialog(true);
                //重新弹框提示
                DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Msg_Right);
                //刷新
                RefreshData();
            }
            catch (Exception ex)
            {
                this.CloseWaitDailog(true);
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Msg_Prompt);
            }
        }

        private void FrmList_eventSaveCheck(EnumListType listType, DataView dv, string strParaXML, ref bool bSuccess)
        {
            // Accepts every save regardless of list type or rows.
            bSuccess = true;
        }
        #endregion


        #region ctrl+c 复制
        /// <summary>
        /// gridVch_List 复制快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            // All four grids share the Ctrl+C handling below.
            CopyCurrentCellValue(sender, e);
        }
        /// <summary>
        /// 复制当前行当前列的值
        /// </summary>
        /// <param name="view"></param>
        private void CopyCurrentCellValue(ColumnView view)
        {
            // Null cells copy nothing. Other values are copied as text.
            object val = view.GetFocusedRowCellValue(view.FocusedColumn);
            if (val != null)
            {
                try
                {
                    // The copy argument is true, so the text stays on the clipboard after the
                    // program exits. The call retries 10 times at 10 ms intervals if the clipboard
                    // is busy.
                    Clipboard.SetDataObject(val.ToString(), true, 10, 10);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// 公用ctrl+c复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            // Only Ctrl+C is handled; other keys leave e untouched for the grid.
            if (e.Control & e.KeyCode == Keys.C)
            {
                //复制方法
                CopyCurrentCellValue(sender as ColumnView);
                // Marks the key as handled so later KeyDown processing skips it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// gridVch_body 复制快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_body_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }
        /// <summary>
        /// gridVch_log 复制快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_log_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }
        /// <summary>
        /// gridVch_promotion 复制快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_promotion_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }
        #endregion

        //行是否选中
        private bool IsRowSelected(int i)
        {
            // Selection is read from the "selcol" column of gridVch_list, which is always the grid
            // checked regardless of the caller.
            return GridViewSelItemHelper.IsRowSelected(gridVch_list, i, "selcol");
        }

        #region 调整资源管理器大小
        /// <summary>
        /// Resizes the filter row of the layout panel to the filter control's current height, so
        /// the control isn't cut off when the form shrinks.
        /// </summary>
        private void FrmDemo_Resize(object sender, EventArgs e)
        {
            //防止窗体调小,控件显示不全
            tableLayoutPanel1.RowStyles[1].Height = ebFilterCtrl1.Height;
        }
        #endregion
        #region 界面控件刷新

        /// <summary>
        /// Runs action on the UI thread. Off that thread it goes through contol.Invoke, which waits
        /// until the action finishes.
        /// </summary>
        private void RunMethod(Action action, Control contol)
        {
            try
            {
                //当前线程是不是在对Invoke的调用请求的线程上
                if (this.InvokeRequired)
                {
                    ////当前线程不是在Invoke调用的线程，此时通过contol.Invoke()回到主线程执行
                    contol.Invoke(action);
                }
                else
                {
                    //当前线程是在对Invoke的调用请求的线程就直接执行
                    action();
                }
            }
            catch (InvalidOperationException)
            {
                //这里因为Controol的控制页面关闭后再回调会出现INvokeRequired异常
            }
        }
        #endregion
        #region 退出
        /// <summary>
        /// Closes any open wait dialog before the form goes away.
        /// </summary>
        private void FrmDemo_FormClosing(object sender, FormClosingEventArgs e)
        {
            //关闭等待框
            CloseWaitDailog(false);
        }
        #endregion
        #region 提取GridControl中的CheckBoxEdit 选择全部
        /// <summary>
        /// 将GridControl中CheckBoxEdit取出
        /// </summary>
        /// <param name="gv">GridView</param>
        /// <param name="checkFileName">需要的FileName</param>
        /// <param name="checkWidth">需要的宽度</param>
        public void GridCheckEdit(GridView gv, string checkFileName, int checkWidth)
        {
            // chkFileName and chkWidth are form-wide, so the latest call sets the checkbox column
            // and width for every view wired here. The view's select-all state restarts at false.
            if (gv != null)
            {
                chkFileName = checkFileName;
                chkWidth = checkWidth;
                gv.Columns[chkFileName].OptionsColumn.ShowCaption = false;
                if (dicSelAllState == null)
                {
                    dicSelAllState = new Dictionary<string, bool>();
                }
                if (dicSelAllState.ContainsKey(gv.Name))
                {
                    dicSelAllState[gv.Name] = false;
                }
                else
                {
                    dicSelAllState.Add(gv.Name, false);
                }
                // Each handler is removed before it is added, so repeated calls leave exactly one
                // subscription per event.
                gv.Click -= new EventHandler(gv_Click);
                gv.Click += new EventHandler(gv_Click);

                gv.CustomDrawColumnHeader -= new ColumnHeaderCustomDrawEventHandler(gv_CustomDrawColumnHeader);
                gv.DataSourceChanged -= new EventHandler(gv_DataSourceChanged);

                gv.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(gv_CustomDrawColumnHeader);
                gv.DataSourceChanged += new EventHandler(gv_DataSourceChanged);
            }
        }
        /// <summary>
        /// gv_Click事件用于实现表头checkbox的Click功能  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gv_Click(object sender, EventArgs e)
        {
            // The view raises Click with DXMouseEventArgs, which derives from MouseEventArgs, so
            // the cast gives the click position.
            int curMouseX = ((MouseEventArgs)(DevExpress.Utils.DXMouseEventArgs)e).X;
            int curMouseY = ((MouseEventArgs)(DevExpress.Utils.DXMouseEventArgs)e).Y;

            if (dicSelAllState == null)
            {
                dicSelAllState = new Dictionary<string, bool>();
            }
            GridView gvCur = sender as GridView;
            string curGridViewName = gvCur.Name;
            // Saves the active filter before ClickGridCheckBox, which reads it back after
            // rewriting the rows.
            PubFuncYH.SortFilterString = gvCur.ActiveFilterString;
            bool currentStatus = false;
            if (dicSelAllState.ContainsKey(curGridViewName))
            {
                currentStatus = dicSelAllState[curGridViewName];
            }
            // The state flips only when the click hit the checkbox header; a missing key is
            // treated as false and becomes true.
            if (ClickGridCheckBox(sender as GridView, chkFileName, currentStatus, curMouseX, curMouseY))
            {
                if (dicSelAllState.ContainsKey(curGridViewName))
                {
                    dicSelAllState[curGridViewName] = !dicSelAllState[curGridViewName];
                }
                else
                {
                    dicSelAllState[curGridViewName] = true;
                }
                // Example: with 35 rows in the view and the state turning true, the label reads
                // "已选择35条记录".
                if (dicSelAllState[curGridViewName])
                    iSelectedRowCount = gvCur.RowCount;
                else
                    iSelectedRowCount = 0;
            }
            // Updated on every click, so a click elsewhere re-shows the last count.
            toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount);
        }

        /// <summary>
        /// 表格列checkbox点击时改变表格全体数据，包含排序后的效果
        /// </summary>
        /// <param name="gridView">gridView</param>
        /// <param name="fieldName">字段名称</param>
        /// <param name="currentStatus">当前选择状态</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns></returns>
        private bool ClickGridCheckBox(GridView gridView, string fieldName, bool currentStatus, int x, int y)
        {
            bool ret = false;
            if (gridView != null)
            {
                // Commits a pending cell edit before all rows are rewritten.
                gridView.PostEditor();
                gridView.OptionsSelection.MultiSelect = true;
                GridHitInfo hi = gridView.CalcHitInfo(x, y);
                // Only a click on the header of the checkbox column changes anything; the method
                // returns true just in that case.
                if (hi.InColumn && hi.Column != null && hi.Column.FieldName == fieldName)
                {
                    // Sorting is cleared first so row handles stay in a fixed order while the loop
                    // changes values.
                    gridView.ClearSorting();
                    for (int i = 0; i < gridView.RowCount; i++)
                    {
                        // Every row in the view gets the opposite of the current header state.
                        gridView.SetRowCellValue(i, fieldName, !currentStatus);
                    }
                    gridView.ActiveFilterString = PubFuncYH.SortFilterString;
                    gridView.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                    gridView.OptionsLayout.StoreDataSettings = true;
                    if (PubFuncYH.SortList != null)
                    {
                        if (PubFuncYH.SortList.Count > 0)
                        {
                            // Re-applies each column in PubFuncYH.SortList as ascending, whatever
                            // its earlier direction.
                            for (int i = 0; i < PubFuncYH.SortList.Count; i++)
                            {
                                //排序
                                gridView.Columns[PubFuncYH.SortList[i].FieldName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                            }
                        }
                    }
                    return true;
                }
            }
            return ret;
        }

        /// <summary>
        /// gridView头部CUstom绘制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gv_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            // Only the checkbox column's header is painted here; other headers keep the default
            // drawing.
            if (e.Column != null && e.Column.FieldName == chkFileName)
            {
                // Removes the caption and glyphs so only the header background and the checkbox
                // are drawn.
                e.Info.InnerElements.Clear();
                e.Painter.DrawObject(e.Info);
                string gridName = (sender as GridView).Name;
                if (dicSelAllState.ContainsKey(gridName))
                {
                    DrawCheckBox(e, dicSelAllState[gridName]);
                }
                else
                {
                    DrawCheckBox(e, false);
                }
                // Stops the grid from drawing the default header over the checkbox.
                e.Handled = true;
            }
        }

        /// <summary>
        /// gridView数据改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gv_DataSourceChanged(object sender, EventArgs e)
        {
            GridView gv = sender as GridView;
            // Rebinding can recreate columns, so width, hidden caption and a check editor are
            // applied again after each data source change.
            GridColumn column = gv.Columns.ColumnByFieldName(chkFileName);
            if (column != null)
            {
                column.Width = chkWidth;
                column.OptionsColumn.ShowCaption = false;
                // DrawCheckBox draws nothing unless this column's editor is a
                // RepositoryItemCheckEdit.
                column.ColumnEdit = new RepositoryItemCheckEdit();
            }
        }

        /// <summary>
        /// 自定义绘制CheckBox
        /// </summary>
        /// <param name="e"></param>
        /// <param name="chk"></param>
        private void DrawCheckBox(ColumnHeaderCustomDrawEventArgs e, bool chk)
        {
            // Draws with the column's own check editor so the header box looks like the cells.
            RepositoryItemCheckEdit edit = e.Column.ColumnEdit as RepositoryItemCheckEdit;
            if (edit != null)
            {
                Graphics g = e.Graphics;
                Rectangle r = e.Bounds;
                CheckEditViewInfo info = edit.CreateViewInfo() as CheckEditViewInfo;
                CheckEditPainter painter = edit.CreatePainter() as CheckEditPainter;
                // The check box is laid out over the whole header bounds.
                info.EditValue = chk;
                info.Bounds = r;
                info.CalcViewInfo(g);
                ControlGraphicsInfoArgs args = new ControlGraphicsInfoArgs(info,
                    new DevExpress.Utils.Drawing.GraphicsCache(g), r);
                painter.Draw(args);
                // The GraphicsCache created for this draw is disposed straight after painting.
                args.Cache.Dispose();
            }
        }
        #endregion
        #region 初始化界面

        public void RenewInit()
        {
            try
            {
                // Set while the form resets and cleared on both the normal and the error path.
                isRenewInit = true;
                this.ebFilterCtrl1.ClearCondition();

                //  默认查询最近一周.
                Dictionary<string, string> dicDefaultPara = new Dictionary<string, string>();
                // Default filter asks the filter control for records created in the last week.
                dicDefaultPara.Add("created", "WeekBefore");
                this.ebFilterCtrl1.RenewInit(dicDefaultPara);

                this.iSelectedRowCount = 0;
                toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount);

                this.pageSize = 1000;
                int rowCount = 0;

                // With rowCount 0 this gives 0 pages. Example: 2500 rows at 1000 per page give 2,
                // plus 1 for the remainder, so 3.
                this.pageCount = rowCount / pageSize;
                if (rowCount % pageSize > 0)
                    pageCount++;
                this.tslblTotalRows.Text = string.Format("共{0}条记录", rowCount);
                // The label's Tag holds the format string with the {0} placeholder.
                this.tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);

                this.tsTxtPageRows.Text = pageSize.ToString();
                this.tsTxtCurrentPage.Text = "";
                // An empty table replaces the list until the next query.
                gridControl1.DataSource = new DataTable();
                gridControl1.RefreshDataSource();
                this.uOrderBase.ClearBindData(TradeEnum.原单);
                isRenewInit = false;
            }
            catch (Exception e)
            {
                WriteLogMsg.Write("重置界面至初始化" + e.Message + e.StackTrace);
                isRenewInit = false;
            }
        }
        #endregion

        /// <summary>
        ///自定义绘制
        /// </summary>
        private void gridVch_list_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // enumKV maps a field name to a JSON object from raw display text to label. Example:
            // {"1":"Open"} shows a cell text "1" as "Open". The JSON is parsed again for each cell
            // drawn.
            if (enumKV.ContainsKey(e.Column.FieldName))
            {
                string strJson = enumKV[e.Column.FieldName];
                if (!string.IsNullOrEmpty(strJson))
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(strJson);
                    if (dic.ContainsKey(e.DisplayText))
                    {
                        e.DisplayText = dic[e.DisplayText];
                    }
                }
            }

            var noEncryption = ConstClass.GetbSensitiveDataEncryptionList();
            // With no switch settings loaded, masking is skipped; the enum mapping above has
            // already been applied.
            if (_sysyemSwitches == null) return;
            if (_sysyemSwitches.bSensitiveDataEncryption)
            {
                // Only the shown text is masked; the row's stored values are unchanged. Text that
                // already holds the mask returns early, so it is not masked twice.
                string temp = e.DisplayText;
                if (e.Column.Name == "receiver_name")
                {
                    if (temp.Contains("**")) return;
                    if (!string.IsNullOrEmpty(temp))
                    {
                        // Keeps the first character. Example: "Wang" shows as "W**".
                        e.DisplayText = temp.Substring(0, 1) + "**";
                    }
                }
                if (e.Column.Name == "receiver_mobile")
                {
                    if (temp.Contains("****")) return;
                    if (!string.IsNullOrEmpty(temp))
                    {
                        // Only 11-character values are masked. Example: "12345678901" shows as
                        // "123****8901"; other lengths are shown as they are.
                        if (temp.Length == 11)
                        {
                            string s1 = temp.Substring(0, 3);
                            string s2 = temp.Substring(7, 4);
                            e.DisplayText = s1 + "****" + s2;
                        }
                    }
                }
                if (e.Column.Name == "receiver_phone")
                {
                    if (temp.Contains("***")) return;
                    if (!string.IsNullOrEmpty(temp))
                    {
                        // Keeps the first three characters, or shows only "***" for shorter
                        // values.
                        if (temp.Length >= 3)
                        {
                            string s1 = temp.Substring(0, 3);
                            e.DisplayText = s1 + "***";
                        }
                        else
                        {
                            e.DisplayText = "***";
                        }
                    }
                }
            }
        }

        #region 刷新头表信息
        private void RefreshBaseInfo()
        {
            // Column layout comes from a local XML file first.
            DataTable dt = CardFormFunc.ReadXml("ec_tradevouch_base_page_base_data", @"\ConfigFiles\");
            if (dt.Rows.Count == 0)
            {
                //本地配置不存在时从服务端获取栏目
                string json = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(enValue, enumCardType));
                OmsListCloum listColumn = new OmsListCloum(json);
                dt = listColumn.GetListColums();
            }
            // The focused row may be null when no row is focused.
            DataRow dr = gridVch_list.GetFocusedDataRow();
            // Must be set before BindBase so the header panel applies the same switch when it
            // binds.
            uOrderBase._sysyemSwitches = _sysyemSwitches;// 判断敏感数据屏蔽
            uOrderBase.BindBase(dt, dr);
        }
        #endregion
    }
}
