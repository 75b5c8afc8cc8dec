/*
 * Backs the order list form: it shows and closes a shared wait dialog, pages and reloads the order
 * list grid, and binds the focused order's head and body into the detail control. It also runs
 * column settings, export, template saving, import and delete. Several operations run their work
 * on a thread or Task while the UI thread blocks in the modal wait dialog. The worker posts
 * CloseWaitDailogOnUiThread, whose close ends ShowDialog so the caller continues with the result.
 * RefreshData is the common reload path. Paging state lives in pageSize, pageCurrent and
 * pageCount; the page buttons only write the current-page box, and its TextChanged handler does
 * the reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Reflection;
using System.Threading;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using DevExpress.Data;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.Portal.OrderBase;
using SelsaRo.U8.OrderCenter.Portal.YD;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Timers;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using System.Threading.Tasks;
using log4net;


namespace SelsaRo.U8.OrderCenter.Portal.YD
{
    public partial class FrmYD : DevExpress.XtraEditors.XtraForm
    {
        #region  功能函数

        /// <summary>
        /// 关闭等待弹框
        /// </summary>
        /// <param name="isDailog"></param>
        private void CloseWaitDailog(bool isDailog = false)
        {
            // Closes the shared wait dialog. With isDailog true the close is dispatched even if
            // the field is null at this moment, because the inner check runs again inside
            // RunMethod; with false nothing happens unless a dialog exists. A failure only
            // produces an error tip.
            try
            {
                if (isDailog || mWaitDailog != null)
                {
                    RunMethod(() =>
                    {
                        // 另一处的关闭可能已先在界面线程上执行
                        if (mWaitDailog == null) return;
                        if (isDailog)
                        {
                            // Setting DialogResult ends the ShowDialog loop of a modal wait
                            // dialog, so the code that called ShowWaitDialog(true) resumes; the
                            // form is then disposed and the field cleared so the next
                            // ShowWaitDialog builds a new one.
                            mWaitDailog.DialogResult = System.Windows.Forms.DialogResult.OK;
                            mWaitDailog.Dispose();
                            mWaitDailog = null;
                        }
                        else
                        {
                            // Non-modal dialogs opened with Show are closed instead; clearing the
                            // field lets ShowWaitDialog create a fresh one next time.
                            mWaitDailog.Close();
                            mWaitDailog = null;
                        }
                    }, this);
                }
            }
            catch (Exception)
            {

                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.Error);
            }
        }

        /// <summary>
        /// 显示弹框
        /// </summary>
        /// <param name="isDailog">是否模态显示</param>
        private void ShowWaitDialog(bool isDailog = false)
        {
            // A new dialog is created and shown only when mWaitDailog is null. With isDailog true,
            // ShowDialog blocks the UI thread until something sets DialogResult, usually a close
            // posted from a worker by CloseWaitDailogOnUiThread. With false the dialog opens
            // modeless and the call returns at once.
            try
            {
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }
                if (mWaitDailog == null)
                {
                    // The field is assigned before ShowDialog so a close posted from another
                    // thread can reach this instance while it is open.
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");
                    if (isDailog)
                    {
                        mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        mWaitDailog.TopLevel = true;
                        mWaitDailog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {

                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Error);
            }
        }

        private void ShowWaitDialog(int groupNo, bool isDailog = false)
        {
            // Same as the parameterless overload except the message names the group being
            // processed; groupNo 3 gives "第3 组数据正在处理 ...".
            try
            {
                if (mWaitDailog != null && mWaitDailog.Visible)
                {
                    mWaitDailog.Close();
                }
                if (mWaitDailog == null)
                {
                    mWaitDailog = new FrmWaitNew();
                    mWaitDailog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    mWaitDailog.SetFrmWaitValue("请稍候", string.Format("第{0} 组数据正在处理 ...", groupNo));
                    if (isDailog)
                    {
                        mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        mWaitDailog.TopLevel = true;
                        mWaitDailog.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                        mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {

                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Error);
            }
        }

        #region  设置list列表为可编辑属性
        /// <summary>
        /// 设置list列表为可编辑属性
        /// </summary>
        public void SetListColumnEdit()
        {
            // Only the column whose field name is "selcol", in any letter case, stays editable;
            // every other list column is made read-only and non-editable, so only the selection
            // check box responds to clicks.
            for (int i = 0; i < gridVch_list.Columns.Count; i++)
            {
                gridVch_list.Columns[i].OptionsColumn.ReadOnly = gridVch_list.Columns[i].FieldName.ToLower() == "selcol" ? false : true;
                gridVch_list.Columns[i].OptionsColumn.AllowEdit = gridVch_list.Columns[i].FieldName.ToLower() == "selcol" ? true : false;
            }
        }
        #endregion

        private void setGridCheckBox()
        {
            //主子表选择框
            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit riCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            // A new check box editor is built for the selcol column on each call. ValueChecked and
            // ValueUnchecked map the cell to booleans, and NullStyle shows a null or DBNull value
            // as unchecked rather than indeterminate.
            riCheckEdit.ValueChecked = true;
            riCheckEdit.ValueUnchecked = false;
            riCheckEdit.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            riCheckEdit.QueryCheckStateByValue += riCheckEdit_QueryCheckStateByValue;


            // Removing before adding keeps exactly one CheckedChanged subscription on this editor.
            riCheckEdit.CheckedChanged -= RiCheckEdit_CheckStateChanged; ;
            riCheckEdit.CheckedChanged += RiCheckEdit_CheckStateChanged; ;

            this.gridVch_list.Columns["selcol"].ColumnEdit = riCheckEdit;
            // The column is pinned to the left so the box stays visible while the grid scrolls
            // horizontally.
            this.gridVch_list.Columns["selcol"].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            this.gridVch_list.Columns["selcol"].OptionsColumn.ReadOnly = false;
            this.gridVch_list.Columns["selcol"].OptionsColumn.AllowEdit = true;
            // 33 is the same width tradeColSet writes into the selcol settings row.
            GridCheckEdit(gridVch_list, "selcol", 33);
        }

        private void AddTableToDs(DataTable dt, string tableName, string orderField = "")
        {
            // Puts dt into the form's DataSet ds under tableName, replacing any table of that
            // name; a null table is ignored.
            if (dt == null) return;
            if (!string.IsNullOrEmpty(orderField))
            {
                // With an order field such as "id DESC", the DefaultView sort is applied and
                // ToTable yields a new sorted copy, which is what gets added instead of the
                // original.
                dt.DefaultView.Sort = orderField;
                dt = dt.DefaultView.ToTable();
            }
            dt.TableName = tableName;
            // Removing first avoids the duplicate-name error that DataSet.Tables.Add raises.
            if (ds.Tables.Contains(tableName))
            {
                ds.Tables.Remove(tableName);
            }
            ds.Tables.Add(dt);
        }

        private void ResetPageInfo(int nTotalCount)
        {
            //分页栏在界面线程上更新（由加载数据的线程调用）
            if (bdnInfo.InvokeRequired) { bdnInfo.Invoke(new MethodInvoker(() => ResetPageInfo(nTotalCount))); return; }
            LoggerUtils.Logger("******************ResetPageInfo开始*********************");
            // The page count rounds up: 45 rows with pageSize 20 gives 45/20 = 2, and the
            // remainder 5 bumps it to 3; 40 rows gives exactly 2; 0 rows gives 0.
            pageCount = nTotalCount / this.pageSize;
            if (nTotalCount % this.pageSize > 0) pageCount++;

            tslblTotalRows.Text = string.Format("共{0}条记录", nTotalCount);
            // The label's Tag holds the format string, and the page count fills its {0}.
            tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);
            tsTxtPageRows.Text = pageSize.ToString();
            tsTxtCurrentPage.Text = pageCurrent.ToString();
            LoggerUtils.Logger("******************ResetPageInfo结束*********************");
        }
        /// <summary>
        /// 数据刷新操作
        /// </summary>
        private void RefreshData()
        {
            // Reloads the current page and puts the list back where the user was. The top visible
            // row and focused row handle are saved first, and isFocuEvent is turned off while the
            // grid is reloaded.
            focusRow = gridVch_list.TopRowIndex;
            int focusRow_wz = gridVch_list.FocusedRowHandle;
            isFocuEvent = false;
            try
            {
                // The loader thread runs LoadData and then posts the close. ShowWaitDialog(true)
                // below blocks in its modal loop until that close runs, so the lines after the try
                // execute only once loading has finished.
                Thread thread = new Thread(() =>
                {
                    LoadData(_enumcardType, this.pageSize, pageCurrent, true, true);
                    CloseWaitDailogOnUiThread();
                });
                thread.Start();
                ShowWaitDialog(true);
            }
            catch (Exception e)
            {
                //错误记录
                LoggerUtils.Logger(string.Format("*********数据刷新异常：[{0};{1}]*********", e.Message, e.StackTrace));
                // Only failures in starting the thread or showing the dialog reach this block; an
                // exception thrown inside the thread is outside this try.
                CloseWaitDailog(true);
                DevTips.ShowMsg("数据刷新出现错误！", DevTips.MsgType.Warning);
            }
            // The check box editor and editable flags are applied again after the reload, before
            // the saved positions are restored.
            setGridCheckBox();
            SetListColumnEdit();

            // The saved top row and focus are written back, focus events are re-enabled, and
            // FoucsEvent rebinds the detail pane for whichever row is focused now.
            gridVch_list.TopRowIndex = focusRow;
            gridVch_list.FocusedRowHandle = focusRow_wz;
            isFocuEvent = true;
            this.FoucsEvent();
        }
        private void RefreshLoad(object o)
        {
            // This is the thread-start form of the reload. o must be a callbackDelegate, which is
            // invoked after LoadData; a null or other object makes the cast yield null and the
            // call throw.
            LoadData(_enumcardType, this.pageSize, pageCurrent, true, true);

            var c = o as callbackDelegate;
            c();
        }

        private void callback()
        {
            // Closes the modal wait dialog, matching the ShowWaitDialog(true) used around loads.
            CloseWaitDailog(true);
        }

        /// <summary>
        /// Posts the close to the UI thread, where it runs once the modal wait dialog is showing.
        /// Before the form has a handle nothing can be posted, so it closes at once.
        /// </summary>
        private void CloseWaitDailogOnUiThread()
        {
            if (IsHandleCreated)
                this.BeginInvoke(new Action(() => CloseWaitDailog(true)));
            else
                CloseWaitDailog(true);
        }

        #region 状态/生命周期事件
        private void FoucsEvent()
        {
            // Loads the focused list row's order head and body into uOrderBase. It stops with a
            // tip if uOrderBase is disposed, and stops silently while falg is false. It clears the
            // bound data when the list is empty, and returns without binding when the focused row
            // has no id or reading it throws.
            try
            {
                if (uOrderBase.IsDisposed)
                {
                    DevTips.ShowMsg("请重试加载！", DevTips.MsgType.Tips);
                    return;
                }
                if (!falg)
                    return;
                if (gridVch_list.RowCount <= 0)
                {
                    uOrderBase.ClearBindData(enValue);
                    return;
                }
                try
                {
                    if (string.IsNullOrEmpty(gridVch_list.GetFocusedDataRow()["id"].ToString()))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    return;
                }

                // The id is sent with the bill number for enValue to fetch head and body as one
                // string, which BindData receives; RefreshBaseInfo follows. Any exception in this
                // block is swallowed without a message.
                string perTypeId  = ((DevExpress.XtraGrid.Views.Grid.GridView)gridVch_list).GetFocusedDataRow()["id"].ToString();
                string head_body_data = PubFuncYH.OmsGetHeadAndBodyData(perTypeId, ConstClass.GetBillNum(enValue));
                uOrderBase.BindData(head_body_data, enValue);
                RefreshBaseInfo();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 折叠、伸展面板控件Collpased、 expanded 状态通知
        /// </summary>
        private void splitContainerControl1_SplitGroupPanelCollapsed(object sender, DevExpress.XtraEditors.SplitGroupPanelCollapsedEventArgs e)
        {
            // falg tracks whether the panel is expanded. FoucsEvent checks it, so no detail is
            // fetched while the panel is collapsed, and expanding fetches the detail for the row
            // focused now.
            falg = !e.Collapsed;
            if (falg)
            {
                FoucsEvent();
            }
        }
        #endregion

        #region 列设置
        /// <summary>
        /// 列设置
        /// </summary>
        private void tradeColSet()
        {

            // Opens the list column settings dialog, built from the server's column settings for
            // the order list template. When the dialog raises RefershColsetDefaultEvent, the
            // handler reruns this whole method, creating another dialog from freshly fetched
            // settings.
            DataTable dt_cols = new DataTable();
            string jsonstr = PubFuncYH.OmsGetSetCol("ec_tradevouchlist", "Tpl_ec_tradevouchlist_data");
            SetColData setcoldata = new SetColData(jsonstr);
            dt_cols = setcoldata.GetHeadColSet();


            FrmColset frm = new FrmColset(dt_cols, true, enValue, enumCardType);
            frm.groupsColSet = new List<string>() { "Tpl_ec_tradevouchlist_data" };
            frm.RefershColsetDefaultEvent += new FrmColset.RefershColsetDefault(FrmColset_RefershColsetDefaultEvent);
            if (DialogResult.OK == frm.ShowDialog())
            {
                // After OK, the saved field settings are read back from the SelectFieldInfo XML,
                // whose name combines GetSetColBiinum's result with the current card type. The
                // selection column is not part of those settings, so a selcol row is appended:
                // order 1, width 33, shown, not summed.
                DataTable dt = CardFormFunc.ReadXml(ConstClass.GetSetColBiinum(enValue, enumCardType) + _enumcardType.ToString(), @"\SelectFieldInfo\");
                DataRow dr = dt.NewRow();
                dr["cName"] = "selcol";
                dr["cShowCaption"] = "选择";
                dr["cCaption"] = "选择";
                dr["iOrder"] = "1";
                dr["iColWidth"] = "33";
                dr["bShowit"] = "True";
                dr["cSubId"] = "EC";
                dr["bNeedSum"] = "0";
                dt.Rows.Add(dr);
                _selectDt_list = dt;
                // InitColumns rebuilds the gridVch_list columns from dt and receives enumKV by
                // reference. The check box editor is then attached to the new selcol column and
                // the data reloaded.
                GridViewSelItemHelper.InitColumns(enumCardType, dt, gridVch_list, true, ref enumKV);

                setGridCheckBox();
                RefreshData();
            }
        }

        /// <summary>
        /// 栏目设置-列设置委托
        /// </summary>
        private void FrmColset_RefershColsetDefaultEvent()
        {
            tradeColSet();
        }
        #endregion
        #region 栏目设置-表体设置
        /// <summary>
        /// 栏目设置-表体设置
        /// </summary>
        private void OrderColSet()
        {
            // Users who are neither admin nor holders of the ECORDER013 code are refused; a null
            // code list counts as lacking the code.
            if ((!PubFuncYH.bAdmin) && (PubFuncYH.authCodeList == null || !PubFuncYH.authCodeList.Contains("ECORDER013")))
            {
                DevTips.ShowMsg("没有栏目设置的权限", DevTips.MsgType.Error);
                return;
            }
            DataTable dt_cols = new DataTable();
            // These are the body column settings for the order card. On OK the body table layout
            // is rebuilt and the focused order is rebound, so the new layout shows data at once.
            string jsonstr = PubFuncYH.OmsGetSetCol("ec_tradevouch", "ec_tradevouch_body_page_base_data");
            SetColData setcoldata = new SetColData(jsonstr);
            dt_cols = setcoldata.GetHeadColSet();
            FrmColset frm = new FrmColset(dt_cols, false, enValue, enumCardType);
            // This re-entry works like the one for the list settings: the event reruns
            // OrderColSet, including the permission check.
            frm.RefershColsetDefaultEvent += new FrmColset.RefershColsetDefault(FrmColset_RefershColsetDefaultEvent1);
            frm.groupsColSet = new List<string>() { "ec_tradevouch_body_page_base_data" };
            if (DialogResult.OK == frm.ShowDialog())
            {
                InitTableBody();
                FoucsEvent();
            }
        }

        /// <summary>
        /// 栏目设置-表体设置委托
        /// </summary>
        private void FrmColset_RefershColsetDefaultEvent1()
        {
            OrderColSet();
        }
        #endregion

        #region 订单下载
        /// <summary>
        /// 订单下载
        /// </summary>
        private void gridList_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 订单下载
        /// </summary>
        private void tradeDownload()
        {
            // Each call builds a new download form. Its refresh event reloads the list, so
            // downloaded orders show up, and detaching first keeps a single subscription.
            FrmDownLoading frm = new FrmDownLoading();
            frm.eventFrmDownloadReresh -= Frmdown_eventFrmDownloadReresh;
            frm.eventFrmDownloadReresh += Frmdown_eventFrmDownloadReresh;
            frm.ShowDialog();
        }

        /// <summary>
        /// 订单下载刷新数据
        /// </summary>
        private void Frmdown_eventFrmDownloadReresh()
        {
            RefreshData();
        }
        #endregion
        #region 导出
        /// <summary>
        /// 导出
        /// </summary>
        private void tradeExport()
        {
            // FilterIndex is 1-based, so 2 is the CSV entry of the filter and any other index
            // exports to xls. Before a CSV export, the grid's DataSource is replaced with what
            // DataTableHelper.UpdateDataTable returns for the current table. Exceptions propagate
            // to the caller.
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = "导出Excel";
                sfd.Filter = "Excel文件(*.xls)|*.xls|CSV（逗号分隔）(*.csv)|*.csv";
                DialogResult dr = sfd.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    if (sfd.FilterIndex == 2)
                    {
                        gridControl1.DataSource = DataTableHelper.UpdateDataTable(gridControl1.DataSource as DataTable);
                        CsvExportOptions csvExportOptions = new CsvExportOptions();
                        gridControl1.ExportToCsv(sfd.FileName, csvExportOptions);
                    }
                    else
                    {
                        XlsExportOptions csvExportOptions = new XlsExportOptions();
                        gridControl1.ExportToXls(sfd.FileName);
                    }
                    DevExpress.XtraEditors.XtraMessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// 导出模板
        /// </summary>
        private void saveTemplateFile()
        {
            // Asks for a save path, then fetches the order template bytes from the server on a
            // Task while the modal wait dialog holds the UI thread. The Task's finally posts the
            // close even when the request throws, and rtnInfo is read only after ShowWaitDialog
            // returns. If the request throws, rtnInfo stays the empty array and the failure tip is
            // shown.
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = "导出Excel";
                sfd.Filter = "Excel文件(*.xls,*.xlsx)|*.xls,*.xlsx";
                DialogResult dr = sfd.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    byte[] rtnInfo = new byte[] { };
                    Task.Run(() =>
                    {
                        try
                        {
                            rtnInfo = PubFuncYH.OmsPostTemplateFile("ec_tradevouch");
                        }
                        finally
                        {
                            CloseWaitDailogOnUiThread();
                        }
                    });
                    ShowWaitDialog(true);
                    if (rtnInfo != null && rtnInfo.Length > 0)
                    {
                        string fileSavePath = sfd.FileName;
                        if (File.Exists(fileSavePath))
                        {
                            // Clearing the attributes lets File.Create overwrite a file that was
                            // marked read-only.
                            File.SetAttributes(fileSavePath, FileAttributes.Normal);
                        }
                        // The directory is what remains after the file name is removed from the
                        // full path, so C:\out\t.xls becomes C:\out\. Errors creating it are
                        // ignored and would surface at File.Create.
                        string path = fileSavePath.Replace(Path.GetFileName(fileSavePath), "");
                        try
                        {
                            Directory.CreateDirectory(path);
                        }
                        catch
                        {
                        }
                        // File.Create truncates an existing file, and after writing, the write
                        // time is set to the current UTC time.
                        FileStream fs = File.Create(fileSavePath);
                        fs.Write(rtnInfo, 0, rtnInfo.Length);
                        fs.Close();
                        File.SetLastWriteTimeUtc(fileSavePath, DateTime.UtcNow);
                        DevTips.ShowMsg("模板导出成功", DevTips.MsgType.Tips);
                    }
                    else
                    {
                        DevTips.ShowMsg("模板导出失败，请稍后重试", DevTips.MsgType.Error);
                    }
                }
                else
                {
                    DevTips.ShowMsg("已取消模板导出", DevTips.MsgType.Warning);
                }

            }
            finally
            {
            }
        }
        /// <summary>
        /// 导出模板--本地文件
        /// </summary>
        private void saveTemplateFileFromLocal()
        {
            // Follows the same save flow as saveTemplateFile, but reads the bytes synchronously
            // from the template in the application's Template folder. Each step writes a debug log
            // line, and the finally block logs the end.
            Type methodType = MethodInfo.GetCurrentMethod().DeclaringType;
            // 记录日志
            ILog log = LogManager.GetLogger(methodType);
            log.Debug("[saveTemplateFileFromLocal] begin");
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = "模板Excel路径和名称";
                sfd.Filter = "Excel文件(*.xls,*.xlsx)|*.xls,*.xlsx";
                DialogResult dr = sfd.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    string fileName = "原单导入模板.xlsx";
                    string orifilePath = PubFuncYH.StartupPath + "\\Template\\" + fileName;
                    byte[] rtnInfo = new byte[] { };
                    log.DebugFormat("[saveTemplateFileFromLocal] orifilePath={0}", orifilePath);
                    log.DebugFormat("[saveTemplateFileFromLocal] getOriTemplateFile begin");
                    // getTemplateFile throws if the template is missing. With no catch here, the
                    // exception leaves this method after the end line is logged.
                    rtnInfo = getTemplateFile(orifilePath);
                    log.DebugFormat("[saveTemplateFileFromLocal] getOriTemplateFile end，file byte length={0}", rtnInfo.Length);
                    if (rtnInfo != null && rtnInfo.Length > 0)
                    {
                        string fileSavePath = sfd.FileName;
                        log.DebugFormat("[saveTemplateFileFromLocal] savefilePath ={0}", fileSavePath);
                        if (File.Exists(fileSavePath))
                        {
                            File.SetAttributes(fileSavePath, FileAttributes.Normal);
                        }
                        string path = fileSavePath.Replace(Path.GetFileName(fileSavePath), "");
                        try
                        {
                            Directory.CreateDirectory(path);
                        }
                        catch
                        {
                        }
                        log.DebugFormat("[saveTemplateFileFromLocal] saving... file={0}", fileSavePath);
                        FileStream fs = File.Create(fileSavePath);
                        fs.Write(rtnInfo, 0, rtnInfo.Length);
                        fs.Close();
                        File.SetLastWriteTimeUtc(fileSavePath, DateTime.UtcNow);
                        log.DebugFormat("[saveTemplateFileFromLocal] saved file={0}", fileSavePath);
                        DevTips.ShowMsg("模板导出成功", DevTips.MsgType.Tips);
                    }
                    else
                    {
                        DevTips.ShowMsg("模板导出失败，请稍后重试", DevTips.MsgType.Error);
                    }
                }
                else
                {
                    DevTips.ShowMsg("已取消模板导出", DevTips.MsgType.Warning);
                }

            }
            finally
            {
                log.Debug("[saveTemplateFileFromLocal] end");
            }
        }
        /// <summary>
        /// 读取本地模板文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private byte[] getTemplateFile(string filePath)
        {
            // Opens the file read-only and reads its whole length in one call; the stream is
            // closed before the bytes are returned.
            FileStream files = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(files);
            byte[] myByte = r.ReadBytes((int)files.Length);
            files.Close();
            return myByte;
        }

        #endregion
        #endregion
        #region 状态/生命周期事件
        #region 每页行数
        /// <summary>
        /// 每页行数控件单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsTxtPageRows_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 当前页控件单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsTxtCurrentPage_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 首页按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblFirstPage_Click(object sender, EventArgs e)
        {
            // Writing the box triggers tsTxtCurrentPage_TextChanged, which performs the actual
            // page change and reload; every page button works this way.
            tsTxtCurrentPage.Text = "1";
        }

        /// <summary>
        /// 每页行数控件Enter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TsTxtPageRows_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter applies the typed page size. Non-numbers show a message, zero or negative
            // values are ignored, and otherwise the current page is reloaded with the new size.
            if (e.KeyCode == Keys.Enter)
            {
                int p;
                if (!int.TryParse(tsTxtPageRows.Text, out p))
                {
                    MessageBox.Show("每页行数必须是正整数。");
                    return;
                }
                if (p <= 0) return;

                pageSize = p;
                RefreshData();
            }
        }

        /// <summary>
        /// 当前页控件Enter事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TsTxtCurrentPage_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter jumps to the typed page, clamped to pageCount: with 5 pages, typing 9 loads
            // page 5. The box has focus while the user types, so TextChanged skips its own reload
            // and this handler does it.
            if (e.KeyCode == Keys.Enter)
            {
                int p;
                if (!int.TryParse(tsTxtCurrentPage.Text, out p))
                {
                    MessageBox.Show("当前页必须是正整数。");
                    return;
                }
                if (p > pageCount)
                    p = pageCount;
                pageCurrent = p;
                RefreshData();
            }
        }

        /// <summary>
        /// 当前页控件TextChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsTxtCurrentPage_TextChanged(object sender, EventArgs e)
        {
            // Reloads when code changes the box text, as the page buttons do. It is skipped during
            // isRenewInit and while the box has focus, so typing does not reload on each
            // keystroke. For example, with pageCurrent 3, Previous writes "2", p becomes 2 and
            // RefreshData loads page 2. If p equals pageCurrent, nothing reloads.
            if (isRenewInit)
                return;

            if (tsTxtCurrentPage.Focused)
                return;

            int p;
            if (!int.TryParse(tsTxtCurrentPage.Text, out p))
            {
                MessageBox.Show("当前页必须是正整数。");
                return;
            }
            if (p > pageCount)
                p = pageCount;
            if (pageCurrent == p) return;
            pageCurrent = p;
            RefreshData();
        }

        /// <summary>
        /// 每页行数控件Validating事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsTxtPageRows_Validating(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// 当前页控件Validating事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsTxtCurrentPage_Validating(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// 尾页按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblLastPage_Click(object sender, EventArgs e)
        {
            // If the box already shows pageCount, the text does not change and no reload happens.
            tsTxtCurrentPage.Text = pageCount.ToString();
        }

        /// <summary>
        /// 上页按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblPrevious_Click(object sender, EventArgs e)
        {
            // Stops at page 1; otherwise it writes the previous page number, which TextChanged
            // picks up.
            if (pageCurrent <= 1) return;
            tsTxtCurrentPage.Text = (pageCurrent - 1).ToString();
        }

        /// <summary>
        /// 下页按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tslblNext_Click(object sender, EventArgs e)
        {
            // Stops at the last page, so on page 3 of 3 this does nothing.
            if (pageCurrent >= pageCount) return;
            tsTxtCurrentPage.Text = (pageCurrent + 1).ToString();

        }
        #endregion


        /// <summary>
        /// 删除单据
        /// </summary>
        private void tradeDelete()
        {
            //先弹确认删除窗口
            string strId = "";
            // Deletes the orders whose selection box is ticked, after a confirmation.
            string strPubts = "";
            int SumRow = 0;
            List<string> ids = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            // Closing the editor and updating the row commits a check box still being edited, so
            // IsRowSelected sees the latest tick.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    SumRow += 1;//选中的行
                    // Rows are matched by id. A repeated id is counted in SumRow, but only its
                    // first pubts is sent; partParam pairs each id with its pubts for the delete
                    // request.
                    strId = gridVch_list.GetRowCellValue(i, "id").ToString();
                    strPubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    if (!ids.Contains(strId))
                    {
                        ids.Add(strId);
                        partParam.Add(strId, strPubts);
                    }
                }
            }
            if (SumRow <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Error);
                return;
            }
            if (ids.Count > 0)
            {
                if (DevTips.Warning("请谨慎删除，删除后此单可能无法重复下载，是否确定删除？", "警告", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    CommonActionHttp comnonAction = new CommonActionHttp();

                    // The delete request runs on a Task while the modal wait dialog holds the UI
                    // thread, and the finally posts the close even if the request throws. The
                    // result text from GetMsgPop is shown only after the dialog closes, followed
                    // by a reload.
                    Task.Run(() =>
                    {
                        try
                        {
                            comnonAction.RequestHttpServiceIdMethod(ServiceIdEnum.Sourcetradedelete, ids, partParam, null);
                        }
                        finally
                        {
                            CloseWaitDailogOnUiThread();
                        }
                    });

                    ShowWaitDialog(true);

                    DevTips.ShowMsg(comnonAction.GetMsgPop(), DevTips.MsgType.Tips);
                    RefreshData();
                }
            }
        }
        #region 表格控件事件

        private void gridControl1_DoubleClick(object sender, EventArgs e)
        {
        }
        #endregion
        private DataTable findSpecifiedColumnsTable(DataTable sourceDT, string desttbName, string[] columnsList)
        {

            // Copies the source's DefaultView into a new table named desttbName, keeping the
            // view's current sort and row filter.
            DataTable dt = sourceDT.DefaultView.ToTable(desttbName);
            return dt;
        }
        #endregion

        #region 表格单击事件



        private void gridVch_body_DoubleClick(object sender, EventArgs e)
        {
        }


        #endregion

        private void gridControl1_FocusedViewChanged(object sender, ViewFocusEventArgs e)
        {
            // When a detail view gets focus, its key columns and group panel are hidden, matched
            // by view name: orderid in the log view, autoid in the body view.
            if (e.View == null) return;
            if (e.View.Name == "gridVch_log")
            {
                ((GridView)e.View).Columns["orderid"].Visible = false;
                ((GridView)e.View).OptionsView.ShowGroupPanel = false;
            }
            if (e.View.Name == "gridVch_promotion")
            {
                ((GridView)e.View).OptionsView.ShowGroupPanel = false;
            }

            if (e.View.Name == "gridVch_body")
            {
                var view = e.View as GridView;
                view.Columns["autoid"].Visible = false;
            }
        }

        private void gridVch_list_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Sets which context menu items the list shows, then enables them from the grid's own
            // row selection count (SelectedRowsCount), not from the selcol check boxes.
            // MenuAutoPosition is hidden for the order list and purchase card types.
            MenuBatModHead.Visible = true;
            MenuBatModBody.Visible = false;
            MenuLock.Visible = false;
            MenuUnLock.Visible = false;
            MenuReCalcWeight.Visible = true;
            MenuUnShipLot.Visible = false;
            MenuAutoBatch.Visible = false;
            if (_enumcardType == enumCardType.EC_tradevouchlist || _enumcardType == enumCardType.Ecpurchase)
            {
                MenuAutoPosition.Visible = false;
            }
            else
            {
                MenuAutoPosition.Visible = true;
            }
            int SelectRow = gridVch_list.SelectedRowsCount;



            // Every item starts disabled, and for the order list card type it stays that way.
            MenuBatModHead.Enabled = false;
            MenuBatModBody.Enabled = false;
            MenuLock.Enabled = false;
            MenuUnLock.Enabled = false;
            MenuReCalcWeight.Enabled = false;
            MenuUnShipLot.Enabled = false;
            MenuAutoBatch.Enabled = false;
            MenuAutoPosition.Enabled = false;


            if (_enumcardType == enumCardType.EC_tradevouchlist)

            {
                return;
            }
            // Exactly one selected row enables every item except MenuBatModBody; more than one
            // row, or none, leaves all of them disabled.
            if (SelectRow == 1)
            {
                MenuBatModHead.Enabled = true;
                MenuBatModBody.Enabled = false;
                MenuLock.Enabled = true;
                MenuUnLock.Enabled = true;
                MenuReCalcWeight.Enabled = true;
                MenuUnShipLot.Enabled = true;
                MenuAutoBatch.Enabled = true;
                MenuAutoPosition.Enabled = true;
            }
            else if (SelectRow > 1)
            {
                MenuBatModHead.Enabled = false;
                MenuBatModBody.Enabled = false;
                MenuLock.Enabled = false;
                MenuUnLock.Enabled = false;
                MenuReCalcWeight.Enabled = false;
                MenuUnShipLot.Enabled = false;
                MenuAutoBatch.Enabled = false;
                MenuAutoPosition.Enabled = false;
            }

        }

        private void gridVch_body_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Right-clicking the body grid hides all eight items, so its menu shows none of these
            // entries.
            MenuBatModHead.Visible = false;
            MenuBatModBody.Visible = false;
            MenuLock.Visible = false;
            MenuUnLock.Visible = false;
            MenuReCalcWeight.Visible = false;
            MenuUnShipLot.Visible = false;
            MenuAutoBatch.Visible = false;
            MenuAutoPosition.Visible = false;
        }

        /// <summary>
        /// 导入
        /// </summary>
        private void tradeImport()
        {
            // Shows the import dialog with the service URL, session and helper. Once it reports
            // bclosed, the error message is mapped: 504 or 502 (HTTP gateway errors) means the
            // import is still running in the background. 413 (payload too large) asks the user to
            // split the file, and anything else is shown as-is. The list is then reloaded.
            try
            {
                Import import = new Import();
                import.strUrl = _oriUrl;
                import.SessionKey = PubFuncYH.SessionId;
                import.m_Helper = PubFuncYH.helper;
                import.ShowDialog();
                if (import.bclosed)
                {
                    if (import.errMsg != null && import.errMsg.Trim() != "")
                    {
                        if (import.errMsg.Contains("504") || import.errMsg.Contains("502"))
                        {
                            DevTips.ShowMsg("单据正在后台执行导入任务，请稍后刷新查看单据，无需重复导入!", DevTips.MsgType.Tips);
                        }
                        else if (import.errMsg.Contains("413"))
                        {
                            DevTips.ShowMsg("当前Excel导入单据量过大，请拆分后分别导入！建议单次导入单量不大于2000", DevTips.MsgType.Tips);
                        }
                        else
                        {
                            DevTips.ShowMsg(import.errMsg, DevTips.MsgType.Tips);

                        }
                    }
                    RefreshData();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are mapped the same way by their message text; for 504 and 502 the
                // tip is shown as an error.
                if (ex.Message.Contains("504") || ex.Message.Contains("502"))
                {
                    DevTips.ShowMsg("单据正在后台执行导入任务，请稍后刷新查看单据，无需重复导入!", DevTips.MsgType.Error);
                }
                else if (ex.Message.Contains("413"))
                {
                    DevTips.ShowMsg("当前Excel导入单据量过大，请拆分后分别导入！建议单次导入单量不大于2000", DevTips.MsgType.Tips);
                }
            }
        }

        private void ebFilterCtrl1_SearchClick(object sender, EventArgs e)
        {
            // isHandSearch stays true for the whole reload, because RefreshData returns only after
            // the loader thread closes the modal wait dialog. The shared sort string, the sort
            // column list and the grid's own sorting are cleared before the reload.
            isHandSearch = true;
            //在条件里面添加排序语句
            PubFuncYH.SortFilterString = "";
            PubFuncYH.SortList = new List<GridColumn>();
            gridVch_list.ClearSorting();

            RefreshData();

            isHandSearch = false;
        }

    }
}
