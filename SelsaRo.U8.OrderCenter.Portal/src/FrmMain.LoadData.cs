/*
 * Loads one page of order-list rows for a card type into the main grid, and runs the grid's bulk
 * actions. LoadData builds filter conditions and fetches a page through OmsBillData. It then
 * rebuilds the shared DataSet ds and the totalTable/listTable fields, restores earlier checkbox
 * selections by id, writes composite label icons to disk and binds the grid on its UI thread.
 * Merge and unmerge read the selcol checkbox column through IsRowSelected, collect row ids and
 * hand them to TransactionProcessing, which posts them on a background task. Export and import
 * first call TaskApply and stop when it returns a non-empty message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using log4net;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        #region 过滤数据

        /// <summary>
        /// Loads one page (pageSize rows, page number current) for the card type and rebinds
        /// gridVch_list. Failures are reported with DevTips and never rethrown, and the finally
        /// block always closes the wait dialog. reCreateColumns and needRefresh are not read in
        /// this body.
        /// </summary>
        private void LoadData(CommonCls.Enum.enumCardType _enumCardType, int pageSize, int current, bool reCreateColumns, bool needRefresh = false)
        {
            // Bails out before the form has a window handle, because the Invoke calls below need
            // one.
            if (!this.IsHandleCreated)
                return;
            // Re-reads the system switches on every load so that each query sees current settings.
            _sysyemSwitches = GetSysSwitches();
            int nTotalCount = 0;
            var log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
            List<SystemCondition> SystemConditions = new List<SystemCondition>();
            var ebFilterConditions = ebFilterCtrl1.GetConditions();
            var EbBatchConditions = ebFilterCtrl1.GetBatchConditions();
            // Jump mode: when CardName matches the shared flag, the user's filter is discarded and
            // the query becomes a batch filter on CardIds only. The finally block rewrites the
            // flag so that this applies to a single load.
            if (CardName == ConstClass.INDEXTOCARDFlAG)
            {
                SystemConditions = new List<SystemCondition>();
                ebFilterConditions = new List<Dictionary<string, object>>();
                EbBatchConditions = new Dictionary<string, object>();
                EbBatchConditions.Add("id", CardIds);
            }
            Dictionary<string, object> listCondition = new Dictionary<string, object>();
            // A non-empty solution name marks the search as started from the index page.
            if (!string.IsNullOrEmpty(this._solutionName))
            {
                listCondition.Add("searchFromIndex", "true");
            }
            listCondition.Add("systemConditions", SystemConditions);
            listCondition.Add("ebFilterConditions", ebFilterConditions);
            listCondition.Add("ebBatchConditions", EbBatchConditions);
            // For the service-customer document, CheckServicecustomerDoc must pass first;
            // otherwise the wait dialog is closed and nothing is loaded.
            if (enumCardType == CommonCls.Enum.enumCardType.ServicecustomerDocument)
            {
                if (!CheckServicecustomerDoc())
                {
                    //关闭窗口
                    CloseWaitDailog(true);
                    return;
                }
                //获取退换货料件列表
                listCondition.Add("searchFromServicecustomerDoc", "true");
            }
            // Resets the selection counter before the reload. Invoke runs the label update on the
            // thread that owns bdnInfo, so LoadData can be called off the UI thread.
            iSelectedRowCount = 0;
            bdnInfo.Invoke(new MethodInvoker(() => toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount)));
            try
            {
                LoggerUtils.Logger("******************加载列表数据开始[" + DateTime.Now + "]");
                DateTime dtsBak = DateTime.Now;
                ds = new DataSet();
                DataTable tmpTable;
                try
                {
                    // Fetches the page and returns the grand total through nTotalCount, which
                    // later drives the page count. A fetch exception is shown as a warning and
                    // ends the load.
                    tmpTable = OmsBillData.GetListData(_enumCardType, listCondition, pageSize, current, ref nTotalCount, this._enValue);
                }
                catch (Exception ex)
                {
                    CloseWaitDailog(true);
                    DevTips.ShowMsg(ex.Message, DevTips.MsgType.Msg_Warn);
                    return;
                }
                // An empty service-customer result is treated as an error. SearchErrMsg is parsed
                // as XML and its root/message text is shown if that node exists; otherwise the raw
                // text is shown.
                if (enumCardType == CommonCls.Enum.enumCardType.ServicecustomerDocument && (tmpTable == null || tmpTable.Rows.Count == 0))  //退换货
                {
                    CloseWaitDailog(true);
                    XmlDocument xd = new XmlDocument();
                    xd.LoadXml(OmsBillData.SearchErrMsg);
                    XmlNode xn = xd.SelectSingleNode("root/message");
                    if (xn != null)
                    {
                        DevTips.ShowMsg(xn.InnerText, DevTips.MsgType.Msg_Warn);
                    }
                    else
                    {
                        DevTips.ShowMsg(OmsBillData.SearchErrMsg, DevTips.MsgType.Msg_Warn);
                    }
                    return;
                }
                try
                {
                    // A null result becomes an empty table so that the selcol column can still be
                    // added. In jump mode the load simply stops, and the finally block still
                    // resets the flag.
                    if (tmpTable == null)
                    {
                        tmpTable = new DataTable();
                        if (CardName == ConstClass.INDEXTOCARDFlAG)
                        {
                            CloseWaitDailog(true);
                            return;
                        }
                    }
                    // Adds the selcol checkbox column with default "0" so that every fetched row
                    // starts unchecked before earlier selections are reapplied.
                    DataColumn selcol = new DataColumn("selcol", typeof(string));
                    selcol.DefaultValue = "0";
                    tmpTable.Columns.Add(selcol);
                    // Updates the pager labels from the server's total, not from the number of
                    // rows on this page.
                    ResetPageInfo(nTotalCount);
                    DataTable dtCopy = UpdateDataTable(tmpTable);

                    #region
                    // Rebuilds the id set from the previous page's listTable before it is
                    // replaced. A row counts as checked when selcol is 'true', '1' or 'True'.
                    _checkIds.Clear();
                    if (listTable != null && listTable.Rows.Count > 0)
                    {
                        //选择记录
                        List<DataRow> selectedRow = listTable.Select("selcol ='true' or selcol = '1' or selcol = 'True'").ToList();
                        foreach (DataRow row in selectedRow)
                        {
                            if (row["id"] != null)
                            {
                                _checkIds.Add(row["id"].ToString());
                            }
                        }
                    }

                    // Adds ids from InsertIds that are not already present, so the set stays free
                    // of duplicates.
                    if (InsertIds != null && InsertIds.Count > 0)
                    {
                        foreach (string id in InsertIds)
                        {
                            if (!_checkIds.Contains(id))
                            {
                                _checkIds.Add(id);
                            }
                        }
                    }
                    // Copies the processed table into totalTable, which keeps every column;
                    // listTable below keeps only the configured list fields.
                    totalTable = dtCopy.DefaultView.ToTable();
                    if (totalTable == null) return;
                    totalTable.TableName = "total";

                    // Narrows totalTable to the comma-separated fields in _selectField_list to
                    // form the grid's "list" table.
                    listTable = findSpecifiedColumnsTable(totalTable, "list", _selectField_list.Split(','));
                    // 选择判断
                    if (_checkIds.Count > 0 && (!isHandSearch) && (!_isAuditMq))
                    {
                        int count = 0;
                        var enList = listTable.AsEnumerable().Select(val => val);
                        foreach (DataRow dr in enList)
                        {
                            if (_checkIds.Contains(dr.Field<string>("id")))
                            {
                                //选择
                                dr.SetField<string>("selcol", "1");
                                count++;
                            }
                        }

                        iSelectedRowCount = count;
                        bdnInfo.Invoke(new MethodInvoker(() => toolStripSelectCount.Text = string.Format("已选择{0}条记录", iSelectedRowCount < 0 ? 0 : count)));
                    }

                    // Registers listTable as the "list" table in ds, which the grid binds below,
                    // then adds any template columns from _selectDt_list that it lacks.
                    AddTableToDs(listTable, "list");
                    if (listTable == null) listTable = new DataTable();
                    else
                    {
                        DataTableHelper.AddColumnFromTemplate(_selectDt_list, listTable);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Processing errors are logged and shown, but execution continues to the icon
                    // and binding steps with whatever listTable now holds.
                    log.Info("数据加载出现错误aa:" + ex.Message, ex);
                    DevTips.ShowMsg("查询列表数据出现错误,请重新刷新数据", DevTips.MsgType.Msg_Error);
                }
                #region 设置图片
                // For each row with a label column, builds a 19-character flag code and merges the
                // matching icon files into a single PNG named after the code. The first 13
                // characters record, in a fixed order, which label keywords appear; the last 6 are
                // "2", a two-character pair for the two rejection keywords, and "000".
                foreach (DataRow dr in listTable.Rows)
                {
                    if (dr != null)
                    {
                        if (listTable.Columns.Contains("lablecolumn") && dr["lablecolumn"] != null)
                        {
                            if (dr != null)
                            {
                                if (listTable.Columns.Contains("lablecolumn2") && dr["lablecolumn2"] != null)
                                {
                                    // When a second label column exists, its text is appended to
                                    // the first before the keywords are tested.
                                    dr["lablecolumn"] = dr["lablecolumn"].ToString() + dr["lablecolumn2"].ToString();
                                }
                            }

                            string s = string.Empty;
                            string typeStr = string.Empty;
                            List<string> typeNum = new List<string>();
                            string tmpStr = dr["lablecolumn"].ToString();
                            // Drops the last character of a non-empty label, so "abc," becomes
                            // "abc". An empty label skips the row, and the cell keeps its empty
                            // value.
                            if (!string.IsNullOrEmpty(tmpStr))
                            {
                                dr["lablecolumn"] = tmpStr.Substring(0, tmpStr.Length - 1);
                            }
                            else
                            {
                                continue;
                            }
                            s = dr["lablecolumn"].ToString();
                            // Each keyword test appends "1" or "0" at its fixed position and, on a
                            // match, queues the icon file for that position. The thirteen tests
                            // are independent, so several icons can be combined for one row.
                            if (s.Contains("退款"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("1000000000000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("换货"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0100000000000.png");

                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("存量缺"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0010000000000.png");

                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("挂起"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0001000000000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("关闭"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000100000000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("提前预警"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000010000000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("超时预警"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000001000000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("菜鸟仓订单"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000000100000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("有备注"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000000010000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("已合并"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000000001000.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("已拆单"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000000000100.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("京东仓订单"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000000000010.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }
                            if (s.Contains("存在待付"))
                            {
                                typeStr = typeStr + "1";
                                typeNum.Add("0000000000001.png");
                            }
                            else
                            {
                                typeStr = typeStr + "0";
                            }

                            // The rejection pair is "10" or "11" and never both: the first keyword
                            // wins, and only the second keyword queues two icons. For example, a
                            // label containing only the first keyword yields the tail "210000".
                            string geipajia = "2";
                            if (s.Contains("拒收"))
                            {
                                geipajia = geipajia + "10";
                                typeNum.Add("210000.png");
                            }
                            else if (s.Contains("拒退"))
                            {
                                geipajia = geipajia + "11";
                                typeNum.Add("210000.png");
                                typeNum.Add("211000.png");
                            }
                            else
                            {
                                geipajia = geipajia + "00";
                            }
                            geipajia = geipajia + "000";
                            typeStr += geipajia;
                            List<FileInfo> fileInfos = new List<FileInfo>();
                            // Rows with no queued icon are skipped. The all-off code (thirteen
                            // zeros followed by "200000") means the same thing and is skipped as
                            // well.
                            if (typeNum.Count == 0 || typeStr == "0000000000000200000")
                            {
                                continue;
                            }
                            else
                            {
                                foreach (string type in typeNum)
                                {
                                    // Icon files are read from Pictures\lable under the startup
                                    // path, and the combined image is written to SelectFieldInfo,
                                    // laid out horizontally with the argument 5.
                                    fileInfos.Add(new FileInfo(PubFuncYH.StartupPath + "\\Pictures\\lable\\" + type));
                                }
                                PicMerge pict = new PicMerge();
                                pict.CombineImages(fileInfos.ToArray(), PubFuncYH.StartupPath + "\\SelectFieldInfo\\" + typeStr + ".png", ImageMergeOrientation.Horizontal, 5);
                            }

                        }
                    }
                }
                #endregion
                // Binding and column editors are applied through Invoke so that they run on the
                // grid's UI thread.
                gridControl1.Invoke(new MethodInvoker(() =>
                {
                    gridControl1.DataSource = ds.Tables["list"];
                    gridControl1.RefreshDataSource();
                    // Shows cApproveFlag through an image combo: each item maps a stored value to
                    // an index in imageList1. The column is skipped when the current layout lacks
                    // it.
                    RepositoryItemImageComboBox repositoryItemImageComboBoxStatus = new RepositoryItemImageComboBox();
                    repositoryItemImageComboBoxStatus.Items.AddRange(
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("可用量不足", "可用量不足",5),
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("信息不完整", "信息不完整",6),
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("买家有未付款订单",  "买家有未付款订单",7)});
                    //控制状态
                    repositoryItemImageComboBoxStatus.Name = "repositoryItemImageComboBoxStatus";
                    repositoryItemImageComboBoxStatus.SmallImages = this.imageList1;
                    repositoryItemImageComboBoxStatus.LargeImages = this.imageList1;
                    if (gridVch_list.Columns["cApproveFlag"] != null) gridVch_list.Columns["cApproveFlag"].ColumnEdit = repositoryItemImageComboBoxStatus;

                    // The seller_flag column stores "1" to "5", mapped to image indexes 0 to 4 in
                    // imageList1, with a display name for each.
                    RepositoryItemImageComboBox repositoryItemImageComboBoxStatus2 = new RepositoryItemImageComboBox();
                    repositoryItemImageComboBoxStatus2.Items.AddRange(
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("红旗", "1",0),
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("黄旗", "2",1),
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("绿旗",  "3",2),
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("蓝旗", "4",3),
                        new DevExpress.XtraEditors.Controls.ImageComboBoxItem("紫旗", "5",4)});
                    //控制状态
                    repositoryItemImageComboBoxStatus2.Name = "repositoryItemImageComboBoxStatus";
                    repositoryItemImageComboBoxStatus2.SmallImages = this.imageList1;
                    repositoryItemImageComboBoxStatus2.LargeImages = this.imageList1;
                    if (gridVch_list.Columns["seller_flag"] != null) gridVch_list.Columns["seller_flag"].ColumnEdit = repositoryItemImageComboBoxStatus2;
                    // Reapplies the shared filter string after rebinding, keeps groups expanded
                    // when sorting, and stores data settings in the saved layout.
                    gridVch_list.ActiveFilterString = PubFuncYH.SortFilterString;
                    gridVch_list.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                    gridVch_list.OptionsLayout.StoreDataSettings = true;
                    gridVch_list.RefreshData();
                }));
            }
            catch (Exception ex)
            {
                log.Info("数据加载出现错误:" + ex.Message, ex);
                // Closes the wait dialog, logs the error and warns the user. The finally block
                // also calls CloseWaitDailog(true) afterwards.
                CloseWaitDailog(false);
                DevTips.ShowMsg("数据加载出现错误,请重新刷新数据！", DevTips.MsgType.Msg_Warn);
            }
            finally
            {
                // Prefixing "no" makes the flag longer than CardName, so the next load cannot
                // match it and falls back to the normal filter.
                ConstClass.INDEXTOCARDFlAG = "no" + CardName;
                CloseWaitDailog(true);
            }
        }

        /// <summary>
        /// Makes selcol (compared case-insensitively) the only editable column; every other column
        /// becomes read-only.
        /// </summary>
        public void SetListColumnEdit()
        {
            for (int i = 0; i < this.gridVch_list.Columns.Count; i++)
            {
                this.gridVch_list.Columns[i].OptionsColumn.ReadOnly = this.gridVch_list.Columns[i].FieldName.ToLower() == "selcol" ? false : true;
                this.gridVch_list.Columns[i].OptionsColumn.AllowEdit = this.gridVch_list.Columns[i].FieldName.ToLower() == "selcol" ? true : false;
                string str = this.gridVch_list.Columns[i].FieldName;
            }
        }
        /// <summary>
        /// Puts a checkbox editor on selcol that treats null as unchecked and routes value queries
        /// and changes to the two handlers. It pins the column to the left. gridVch_list must
        /// already contain a selcol column.
        /// </summary>
        private void setGridCheckBox()
        {
            RepositoryItemCheckEdit riCheckEdit = new RepositoryItemCheckEdit();
            riCheckEdit.ValueChecked = true;
            riCheckEdit.ValueUnchecked = false;
            riCheckEdit.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            riCheckEdit.QueryCheckStateByValue += new DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventHandler(riCheckEdit_QueryCheckStateByValue);
            riCheckEdit.CheckedChanged -= RiCheckEdit_CheckStateChanged;
            riCheckEdit.CheckedChanged += RiCheckEdit_CheckStateChanged;
            gridVch_list.Columns["selcol"].ColumnEdit = riCheckEdit;
            gridVch_list.Columns["selcol"].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            GridCheckEdit(gridVch_list, "selcol", 33);
        }
        /// <summary>
        /// Puts dt into ds under tableName, replacing any table with that name, because a DataSet
        /// does not accept two tables with the same name. A non-empty orderField sorts the rows by
        /// materializing a new table from the sorted view. A null dt leaves ds unchanged.
        /// </summary>
        private void AddTableToDs(DataTable dt, string tableName, string orderField = "")
        {
            if (dt == null) return;
            if (!string.IsNullOrEmpty(orderField))
            {
                dt.DefaultView.Sort = orderField;
                dt = dt.DefaultView.ToTable();
            }
            dt.TableName = tableName;
            if (ds.Tables.Contains(tableName))
            {
                ds.Tables.Remove(tableName);
            }
            ds.Tables.Add(dt);
        }
        //表头表体数据重新分页
        private void ResetPageInfo(int nTotalCount)
        {
            // Recomputes the page count with ceiling division on the pageSize field, which must be
            // non-zero. For example, 45 rows at 20 per page give 2 full pages plus a remainder of
            // 5, so 3 pages.
            bdnInfo.Invoke(new MethodInvoker(() =>
            {
                LoggerUtils.Logger("******************ResetPageInfo开始*********************");
                pageCount = nTotalCount / pageSize;
                if (nTotalCount % pageSize > 0) pageCount++;
                tslblTotalRows.Text = string.Format("共{0}条记录", nTotalCount);
                // The Tag of tslblTotalPages holds the format string that receives the page count.
                tslblTotalPages.Text = string.Format(tslblTotalPages.Tag.ToString(), pageCount);
                tsTxtPageRows.Text = pageSize.ToString();
                tsTxtCurrentPage.Text = pageCurrent.ToString();
                LoggerUtils.Logger("******************ResetPageInfo结束*********************");
            }));
        }
        private void OrderColSet()
        {
            // Only an admin, or a user whose auth code list contains ECORDER013, may open the
            // column settings.
            if (!PubFuncYH.bAdmin && (PubFuncYH.authCodeList == null || !PubFuncYH.authCodeList.Contains("ECORDER013")))
            {
                DevTips.ShowMsg("没有栏目设置的权限", DevTips.MsgType.Msg_Warn);
                return;
            }
            DataTable arrys = new DataTable();
            // Fetches the saved column settings for this voucher type and body setting, then opens
            // the dialog with the head columns parsed from them.
            string tmp = PubFuncYH.OmsGetSetCol(ConstClass.GetVoucherBillnum(enumCardType), ConstClass.GetBodyColSet(_enValue));
            SetColData sc = new SetColData(tmp);
            arrys = sc.GetHeadColSet();
            FrmColset frmColset = new FrmColset(arrys, false, _enValue, enumCardType);
            frmColset.groupsColSet = new List<string>() { "ec_tradeorder_base_page_base_data" };
            frmColset.RefershColsetDefaultEvent += FrmColset_RefershColsetDefaultEvent1;
            // On OK, rebuilds the table body, memo display and focus handlers so that the new
            // column choices take effect.
            if (DialogResult.OK == frmColset.ShowDialog())
            {
                InitTableBody();
                ShowMemoAndMsg(enumCardType);
                FoucsEvent();
            }
        }
        /// <summary>
        /// When the dialog asks to restore defaults, OrderColSet runs again, which re-checks
        /// permission and opens a fresh dialog.
        /// </summary>
        private void FrmColset_RefershColsetDefaultEvent1()
        {
            OrderColSet();
        }
        /// <summary>
        /// Commits any pending cell edit first so that a checkbox clicked just now is counted. The
        /// loop stops at the second checked row.
        /// </summary>
        private bool BMultiRowSelected()
        {
            int count = 0;
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    count++;
                    if (count > 1)
                        return true;
                }
            }

            return false;
        }
        private bool IsCanModify()
        {
            string sys_Status = string.Empty;
            string strHold = string.Empty;
            string strTid = gridVch_list.GetRowCellValue(gridVch_list.FocusedRowHandle, "tid").ToString();
            strHold = gridVch_list.GetRowCellValue(gridVch_list.FocusedRowHandle, "isHold").ToString();
            return true;
        }
        /// <summary>
        /// Treats the call as successful only when postResult's text is exactly "success". On
        /// failure it shows falseMsg plus postErr, or, when postErr is null, trueMsg with ':'
        /// replaced by '!'. Each outcome refreshes only if its own flag is set.
        /// </summary>
        private void ReturnInfo(object postResult, object postErr, string trueMsg, string falseMsg, bool errNeedRef, bool sucNeedRef)
        {
            if (postResult != null && postResult.ToString() == "success")
            {
                MessageBox.Show(trueMsg);
                if (sucNeedRef)
                {
                    RefreshData();
                }
            }
            else
            {
                if (postErr != null)
                {
                    MessageBox.Show(falseMsg + postErr);
                }
                else
                {
                    MessageBox.Show(trueMsg.Replace(":", "!"));
                }

                if (errNeedRef)
                {
                    RefreshData();
                }

            }
        }

        /// <summary>
        /// Only for the approve service, adds the number of checked rows to _auditTotal. The total
        /// is not reset here, so repeated calls keep accumulating.
        /// </summary>
        private void SumTotalNum(ServiceIdEnum enumService)
        {
            if (enumService == ServiceIdEnum.Bizapprove)
            {
                gridVch_list.CloseEditor();
                gridVch_list.UpdateCurrentRow();
                int count = gridVch_list.RowCount;
                for (int i = 0; i < count; i++)
                {
                    if (IsRowSelected(i))
                    {
                        _auditTotal++;
                    }
                }
            }
        }


        /// <summary>
        /// Checks the selcol column at visible row index i.
        /// </summary>
        private bool IsRowSelected(int i)
        {
            return GridViewSelItemHelper.IsRowSelected(gridVch_list, i, "selcol");

        }
        /// <summary>
        /// Collects the distinct ids of checked rows and sends them for automatic merging. Every id
        /// is mapped to an empty value in partParam.
        /// </summary>
        private void TradeAutoMerge()
        {
            string msg1 = "";
            string strMsg3 = "";   //错误提示
            string sysapprove1 = "";
            string errMsg = "";
            int failCount = 0;
            string strError = string.Empty;
            int isSelected = 0;         //选中张数

            List<string> ids = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();   //内部表格ts逐条传

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int showIndex = 0; showIndex < gridVch_list.RowCount; showIndex++)     //验证
            {
                if (IsRowSelected(showIndex))
                {
                    string ls_style = gridVch_list.GetRowCellValue(showIndex, "id").ToString();
                    if (!ids.Contains(ls_style))
                    {
                        ids.Add(ls_style);
                        partParam.Add(ls_style, strMsg3);
                    }
                    isSelected++;
                }
            }

            // isSelected counts checked rows, including duplicates, while ids holds distinct
            // values. A merge needs at least two distinct ids.
            if (isSelected <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作!", DevTips.MsgType.Msg_Warn);
                return;
            }

            if (ids.Count > 0)
            {
                if (ids.Count == 1)
                {
                    DevTips.ShowMsg("请选择两张或两张以上订单做合并操作", DevTips.MsgType.Msg_Warn);
                }
                else
                {
                    // failCount is 0 and msg1 is empty here, so TransactionProcessing shows the
                    // server message without a failure note.
                    TransactionProcessing(ServiceIdEnum.TradeCombineByAuto, ids, failCount, partParam, msg1);
                }
            }
            else if (failCount > 0)
            {
                DevTips.ShowMsg("本次成功自动合并:" + 0 + " 组订单,失败" + failCount + "张", DevTips.MsgType.Msg_Info);
            }
        }
        /// <summary>
        /// 取消合并
        /// </summary>
        private void tradeUnMerge()
        {
            string strMsg3 = "";   //错误提示
            string tid = "";
            string pubts = "";
            string shipCode = "";
            int nError = 0;
            int isSelected = 0;         //选中张数

            List<string> ids = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();   //内部表格ts逐条传

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            // Any checked row that is shipped (sys_Status "shipconfirm", case-insensitive) or on
            // hold cancels the whole operation before anything is sent.
            for (int showIndex = 0; showIndex < gridVch_list.RowCount; showIndex++)     //验证
            {
                if (IsRowSelected(showIndex))
                {
                    isSelected++;
                    if (PubFuncVoucher.ConvertToString(gridVch_list.GetDataRow(showIndex)["sys_Status"]).ToLower() != "shipconfirm" && !PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(showIndex)["ishold"]))
                    {
                        string ls_style = gridVch_list.GetRowCellValue(showIndex, "id").ToString();
                        tid = gridVch_list.GetRowCellValue(showIndex, "tid").ToString();
                        pubts = gridVch_list.GetRowCellValue(showIndex, "pubts").ToString();
                        // The ship-code cell is read only when the list layout includes cshipcode.
                        // A checked row with an empty ship code is counted in nError and not sent.
                        if (listTable.Columns.Contains("cshipcode"))    //栏目设置没有此项
                        {
                            shipCode = gridVch_list.GetRowCellValue(showIndex, "cshipcode").ToString();
                        }

                        if (string.IsNullOrEmpty(shipCode))
                        {
                            nError++;
                        }
                        else
                        {
                            if (!ids.Contains(ls_style))
                            {
                                ids.Add(ls_style);
                                // Unmerge sends each id together with its pubts value, taken from
                                // the same row.
                                partParam.Add(ls_style, pubts);
                            }

                            if (nError > 0)
                            {
                                strMsg3 = "没有发货单号,无需取消合并\r\n";
                            }
                        }
                    }
                    else
                    {
                        DevTips.ShowMsg("存在已发货或已挂起的数据行,请检查!", DevTips.MsgType.Msg_Warn);
                        return;
                    }
                }
            }

            if (isSelected <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作!", DevTips.MsgType.Msg_Warn);
                return;
            }

            // Passes the empty-ship-code count and its note on, so that the result message can say
            // how many rows were skipped.
            if (ids.Count > 0)
            {
                TransactionProcessing(ServiceIdEnum.TradeCancelCombine, ids, nError, partParam, strMsg3);
            }
            else
            {
                DevTips.ShowMsg("所选单据没有已合并订单,无需取消合并!", DevTips.MsgType.Msg_Warn);
                return;
            }
        }

        private void tradeExport()
        {
            // TaskApply returns an empty string when the action is allowed; any other text is
            // shown, and the export stops.
            string resultStr = TaskApply("EB102075").Trim();
            if (resultStr.Trim() != "")
            {
                MessageBox.Show(resultStr);
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            try
            {
                // Set the dialog box's caption.
                sfd.Title = "导出Excel";
                sfd.Filter = "Excel文件(*.xls)|*.xls|CSV（逗号分隔）(*.csv)|*.csv";

                // Shows the dialog box and returns the Windows constant that corresponds to the button that was clicked by the user, either OK or Cancel
                DialogResult result = sfd.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    // FilterIndex is 1-based, so 2 is the CSV entry. For CSV, the grid's source
                    // table is first replaced by DataTableHelper.UpdateDataTable's result, and the
                    // grid is then exported.
                    if (sfd.FilterIndex == 2)
                    {
                        gridControl1.DataSource = DataTableHelper.UpdateDataTable(gridControl1.DataSource as DataTable);

                        CsvExportOptions csvExportOptions = new CsvExportOptions();

                        gridControl1.ExportToCsv(sfd.FileName, csvExportOptions);
                    }
                    else
                    {
                        XlsExportOptions options = new XlsExportOptions();
                        // The XLS branch exports with the default options.
                        gridControl1.ExportToXls(sfd.FileName);
                    }
                    DevExpress.XtraEditors.XtraMessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
            }
        }

        #region 事务处理数据
        /// <summary>
        /// 审批、取消审批、挂起取消挂起、合并、取消合并、数据处理
        /// </summary>
        /// <param name="serviceId">接口Id</param>
        /// <param name="ids">表体ID</param>
        /// <param name="failCount">失败总数</param>
        /// <param name="partParam">每项id带出的参数</param>
        /// <param name="errMsg">错误提示</param>
        private void TransactionProcessing(ServiceIdEnum serviceId, List<string> ids, int failCount, Dictionary<string, string> partParam, string errMsg)
        {
            // Joins the ids with commas, for example [A, B] becomes "A,B". The request runs on a
            // background task, and any exception's message is stored in res instead of being
            // thrown.
            string res = string.Empty;
            if (ids.Count > 0)
            {
                string idStr = string.Join(",", ids.ToArray());
                Task.Run(() =>
                {
                    try
                    {
                        res = PubFuncYH.OmsHttpRequest(serviceId, idStr, partParam, null);
                    }
                    catch (Exception er)
                    {
                        res = er.Message;
                    }
                    CloseWaitDailog(true);
                });

                // res is read only after ShowWaitDialog returns. The task sets res before calling
                // CloseWaitDailog.
                ShowWaitDialog(true);

                // A response containing "200" is parsed as ResultMsg. Its message is shown alone
                // when errMsg is empty, or with the failure count and note otherwise.
                if (res.Contains("200"))
                {
                    ResultMsg resultModel = JsonConvert.DeserializeObject<ResultMsg>(res);
                    if (string.IsNullOrEmpty(errMsg))
                        DevTips.ShowMsg(resultModel.message, DevTips.MsgType.Msg_Info);
                    else
                        Pop_FailMsg(resultModel.message, failCount.ToString(), errMsg);
                }
                else
                {
                    // Any other response is shown as a warning and the list is not refreshed; only
                    // the success path refreshes.
                    DevTips.ShowMsg(res, DevTips.MsgType.Msg_Warn);
                    return;
                }

                RefreshData();
            }
            else if (!string.IsNullOrEmpty(errMsg))
            {
                DevTips.ShowMsg(errMsg, DevTips.MsgType.Msg_Warn);
            }
        }

        private void Pop_FailMsg(string msg, string failCount, string errMsg)
        {
            // Builds the result line, for example msg "done", failCount "2" and errMsg "x" give
            // "done", a line break, then the count text with 2 and x.
            DevTips.ShowMsg(msg + "\r\n其中有" + failCount + "张：" + errMsg, DevTips.MsgType.Msg_Info);
        }
        #endregion
        private void submitData()
        {
        }
        /// <summary>
        /// 导入订单
        /// </summary>
        private void tradeImport()
        {
            // TaskApply must return an empty string before the import dialog opens; otherwise its
            // text is shown and the import stops.
            string resultStr = TaskApply("EB101020").Trim();
            if (resultStr.Trim() != "")
            {
                MessageBox.Show(resultStr);
                return;
            }

            // The import dialog receives the service URL, session id and shared helper from the
            // portal's state.
            Import importfrom = new Import();
            importfrom.strUrl = oriUrl;
            importfrom.SessionKey = PubFuncYH.SessionId;
            importfrom.m_Helper = PubFuncYH.helper;
            importfrom.ShowDialog();
            // An error text is shown only when the dialog reports bclosed and the text is not
            // blank. The list is refreshed however the dialog was closed.
            if (importfrom.bclosed)
            {
                if (importfrom.errMsg != null && importfrom.errMsg.Trim() != "")
                {
                    PubFunc.ShowMessage(importfrom.errMsg);
                }
            }
            RefreshData();
        }

        #endregion
    }
}
