/*
 * Adds order-list actions to the FrmDemo form: auto-merge and un-merge of checked grid rows, Excel
 * export, import, per-row submit, toolbar paging and grid context menus. Merge and un-merge scan
 * gridVch_list for checked rows and collect autoID-to-utfs pairs. They post these to a trade
 * endpoint through the shared postUrl, PostData, _postResult and _postErr fields, then reload with
 * RefreshData. Submit and ExecuteSqlData use the same shared fields, so postUrl must be set before
 * each PostData call and _postResult read right after it. The paging buttons only change the page
 * text box, and its TextChanged handler does the reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using Newtonsoft.Json;
using System.Net.Sockets;
using Microsoft.Win32;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraNavBar;
using System.IO.Ports;
using System.Speech;
using System.Speech.Synthesis;

using System.Linq;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : System.Windows.Forms.Form
    {
        #region autoMerge

        /// <summary>
        /// Collects checked rows that are not ShipConfirm and have an empty cshiplot value, keyed
        /// by autoID, and posts them to AutoMergeTrade only when at least two remain. A single
        /// checked ShipConfirm row stops the whole operation before anything is posted. Example:
        /// three checked rows, one with a cshiplot value, give canNotCount 1 and two dictionary
        /// entries, so the request is sent and the result message reports 1 failure.
        /// </summary>
        private void tradeAutoMerge()
        {
            string autoids = ""; string autoid = "";   
            string message = ""; string phone = ""; string name = ""; string utf8 = "";
            string deliveryOrderRec = "";
            int canNotCount = 0;                               //1*不能自动合并的订单数                           
            Dictionary<string, string> autoidAndUtfs = new Dictionary<string, string>();

            // Commits any cell edit in progress, so the SelCol checkbox values read below match
            // what the user sees.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // SelCol counts as checked when its text is "1" or "true" in any letter case.
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    // A checked ShipConfirm row shows a warning and returns at once, even if other
                    // checked rows were valid.
                    if (PubFuncVoucher.ConvertToString(gridVch_list.GetDataRow(i)["sysStatus"]) != "ShipConfirm")
                    {
                        autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                        phone = gridVch_list.GetRowCellValue(i, "tid").ToString();
                        utf8 = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                        deliveryOrderRec = gridVch_list.GetRowCellValue(i, "cshiplot").ToString();
                        //有电商发货号的订单不能自动合并      
                        if (!string.IsNullOrEmpty(deliveryOrderRec))
                        {
                            // Rows that already have a delivery number are counted as failures and
                            // left out of the request rather than aborting the run.
                            canNotCount = canNotCount + 1;
                            continue;
                        }
                        else
                        {
                            // A duplicate autoID keeps only the first utfs value seen for it.
                            if (!autoidAndUtfs.ContainsKey(autoid))
                                autoidAndUtfs.Add(autoid, utf8);
                        }
                    }
                    else
                    {
                        MessageBox.Show("存在已发货的数据行，请检查！");
                        return;
                    }
                }
            }
            if (autoidAndUtfs.Count > 0)
            {
                // One eligible row cannot be merged, and the message shown depends on whether
                // other checked rows were rejected.
                if (autoidAndUtfs.Count == 1)
                {
                    if (canNotCount > 0)
                    {
                        MessageBox.Show("已发货或有电商发货号的订单不能自动合并");
                    }
                    else
                        MessageBox.Show("请选择两张或两张以上订单做合并操作");
                }
                else
                {
                    postUrl = oriUrl + "/trade/AutoMergeTrade";
                    Dictionary<string, object> p1 = new Dictionary<string, object>();
                    //带查询条件的自动合并
                    p1.Add("WhereStr", totalWhere);
                    // AddSessionKey receives both the collected pairs and the parameter
                    // dictionary, and p1 is serialized only after it returns.
                    AddSessionKey(autoidAndUtfs, p1);

                    string strPara = JsonConvert.SerializeObject(p1);
                    // With convertType.toDictionary the reply is read back from _postResult as a
                    // string dictionary; a null result is treated as failure and _postErr is
                    // shown.
                    PostData(strPara, convertType.toDictionary);
                    Dictionary<string, string> Msg = (Dictionary<string, string>)_postResult;
                    if (Msg == null)
                    {
                        MessageBox.Show(_postErr.ToString());
                        // The list is reloaded on failure as well as on success.
                        RefreshData();
                        return;
                    }
                    // EffectiveCount is the number of merged groups reported in the reply; a reply
                    // without that key throws KeyNotFoundException.
                    string mergeCount = Msg["EffectiveCount"].ToString();
                    // The failure count shown is only canNotCount, the rows rejected locally
                    // before posting.
                    if (canNotCount > 0)
                        MessageBox.Show("本次成功自动合并: " + mergeCount + " 组订单,失败" + canNotCount.ToString() + "条:已发货或有电商发货号的订单不能自动合并");
                    else
                        MessageBox.Show("本次成功自动合并: " + mergeCount + " 组订单,失败" + canNotCount.ToString() + " 条");
                    RefreshData();
                }
            }
            else
            {
                // No eligible rows: either every checked row had a delivery number, or nothing was
                // checked.
                if (canNotCount > 0)
                {
                    MessageBox.Show("本次成功自动合并: " + 0 + " 组订单,失败" + canNotCount.ToString() + "条：已发货或有电商发货号的订单不能自动合并");
                }
                else
                {
                    if (!string.IsNullOrEmpty(message))
                        MessageBox.Show(message);
                    else
                        MessageBox.Show("请勾选数据再进行操作！");
                }
            }
        }

        /// <summary>
        /// Works like tradeAutoMerge with the cshiplot test inverted: only checked, non-ShipConfirm
        /// rows that do have a delivery number go to UnMergeTrade. One eligible row is enough to
        /// post. No WhereStr filter is sent.
        /// </summary>
        private void tradeUnMerge()
        {
            string autoids = ""; string autoid = "";
            string message = ""; string phone = ""; string name = ""; string utf8 = "";
            string deliveryOrderRec = "";
            int canNotCount = 0;//1*不能取消合并的订单数                           
            Dictionary<string, string> autoidAndUtfs = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    if (PubFuncVoucher.ConvertToString(gridVch_list.GetDataRow(i)["sysStatus"]) != "ShipConfirm")
                    {
                        autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                        phone = gridVch_list.GetRowCellValue(i, "tid").ToString();
                        utf8 = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                        deliveryOrderRec = gridVch_list.GetRowCellValue(i, "cshiplot").ToString();
                        //没有电商发货号的订单不能取消合并      
                        if (string.IsNullOrEmpty(deliveryOrderRec))
                        {
                            // Rows without a delivery number are counted as failures and skipped.
                            canNotCount = canNotCount + 1;
                            continue;
                        }
                        else
                        {
                            if (!autoidAndUtfs.ContainsKey(autoid))
                                autoidAndUtfs.Add(autoid, utf8);
                        }
                    }
                    else
                    {
                        MessageBox.Show("存在已发货的数据行，请检查！");
                        return;
                    }
                }
            }
            if (autoidAndUtfs.Count > 0)
            {
                postUrl = oriUrl + "/trade/UnMergeTrade";
                Dictionary<string, object> p1 = new Dictionary<string, object>();
                AddSessionKey(autoidAndUtfs, p1);

                string strPara = JsonConvert.SerializeObject(p1);
                PostData(strPara, convertType.toDictionary);
                Dictionary<string, string> Msg = (Dictionary<string, string>)_postResult;
                if (Msg == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                    return;
                }
                // Failures are derived as posted rows plus rejected rows minus EffectiveCount.
                // Example: 3 posted, 1 rejected and EffectiveCount 2 give 3 + 1 - 2 = 2.
                string mergeCount = Msg["EffectiveCount"].ToString();
                if (canNotCount > 0)
                    MessageBox.Show("本次成功取消合并: " + mergeCount + " 张订单,失败" + (autoidAndUtfs.Count + canNotCount - PubFuncVoucher.ConvertToInt32(mergeCount)).ToString() + "条：已发货或没有电商发货号的订单不能取消合并");
                else
                    MessageBox.Show("本次成功取消合并: " + mergeCount + " 张订单,失败" + (autoidAndUtfs.Count - PubFuncVoucher.ConvertToInt32(mergeCount)).ToString() + " 条");
                RefreshData();
            }
            else
            {
                if (canNotCount > 0)
                {
                    MessageBox.Show("本次成功取消合并: " + 0 + " 张订单,失败" + canNotCount.ToString() + "条：已发货或没有电商发货号的订单不能取消合并");
                }
                else
                {
                    MessageBox.Show("没有需要取消合并记录或没有勾选数据！");
                }
            }
        }
        #endregion

        /// <summary>
        /// Pins every visible column to the left of the focused one, leaving the focused column
        /// itself unpinned. Example: focus on VisibleIndex 3 fixes columns 0, 1 and 2. Columns that
        /// were fixed earlier are not released when focus moves further left.
        /// </summary>
        private void barFixCols()
        {
            //将焦点单元格前的列全部固定
            int focusedIndex = 0;
            GridColumn col = gridVch_list.FocusedColumn;
            if (col == null) return;
            focusedIndex = col.VisibleIndex;

            for (int i = 0; i < focusedIndex; i++)
            {
                gridVch_list.VisibleColumns[i].Fixed = FixedStyle.Left;
            }
        }

        /// <summary>
        /// Data row handles are zero-based and group rows have negative handles, so only data rows
        /// get a 1-based number.
        /// </summary>
        private void gridList_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            //行号
            if (e.Info.IsRowIndicator && e.RowHandle >= 0)
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
        }

        /// <summary>
        /// Sends a template-list request for card eb21, then a style-and-data request with fixed
        /// ids, card EB21 and a named printer, both through helper.post. The preview runs only when
        /// styleXml and dataXml are both non-empty.
        /// </summary>
        private void tradePrintPreview()
        {
            string result = string.Empty;
            string styleXml = string.Empty;
            string dataXml = string.Empty;
            string templateId = "";
            string cardNum = "eb21";
            // Clears the reply field that the form's other requests share before this sequence
            // starts.
            _postResult = null;
            postUrl = oriUrl + "/trade/GetPrintTemplateList";
            Dictionary<string, object> para = new Dictionary<string, object>();
            para.Add("cardNum", cardNum);
            string strPara = JsonConvert.SerializeObject(para);
            // helper.post is called directly rather than through PostData, so the reply goes to
            // result and not to _postResult.
            result = helper.post(postUrl, "", strPara);

            string selectedIds = getSelectedIds();
            postUrl = oriUrl + "/trade/GetStyleAndData";
            para = new Dictionary<string, object>();
            para.Add("vt_id", templateId);
            para.Add("strids", "1000000068,1000000072".Split(',').ToList());
            para.Add("cardNum", "EB21");
            para.Add("printer", "发送到 OneNote 2013");
            strPara = JsonConvert.SerializeObject(para);
            result = helper.post(postUrl, "", strPara);

            if (!string.IsNullOrEmpty(styleXml) && !string.IsNullOrEmpty(dataXml))
            {
                axPrintControl1.SetDataStyleXML(dataXml, false, styleXml, false, "default");
                axPrintControl1.PrintPreview();
            }
        }

        /// <summary>
        /// Claims task code EB102075 through TaskApply; a non-empty trimmed return is shown as the
        /// reason and nothing is exported. The finally block frees the task on the claimed path
        /// whether the user cancels, saves, or the export throws.
        /// </summary>
        private void tradeExport()
        {
            string rt = TaskApply("EB102075").Trim();
            if (rt != "")
            {
                MessageBox.Show(rt);
            }
            else
            {
                try
                {
                    SaveFileDialog saveDialog = new SaveFileDialog();
                    saveDialog.Title = "导出Excel";
                    saveDialog.Filter = "Excel文件(*.xls)|*.xls";
                    DialogResult dr = saveDialog.ShowDialog(this);
                    if (dr == DialogResult.OK)
                    {
                        // Writes the whole gridControl1 in the .xls format that the dialog filter
                        // offers.
                        gridControl1.ExportToXls(saveDialog.FileName);
                        XtraMessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                finally
                {
                    TaskFree("EB102075");
                }
            }
        }

        #region 分页
        private void tsTxtPageRows_Click(object sender, EventArgs e)
        {
        }

        private void tsTxtCurrentPage_Click(object sender, EventArgs e)
        {
        }

        private void tslblFirstPage_Click(object sender, EventArgs e)
        {
            // Only sets the text; the reload happens in tsTxtCurrentPage_TextChanged while the box
            // is not focused.
            tsTxtCurrentPage.Text = "1";
        }

        /// <summary>
        /// Enter applies a new page size: non-numeric text shows a warning and zero or a negative
        /// value is ignored silently. The last LoadData argument is true here and false on page
        /// changes.
        /// </summary>
        private void TsTxtPageRows_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                int rows;
                if (!int.TryParse(tsTxtPageRows.Text, out rows))
                {
                    MessageBox.Show("每页行数必须是正整数。");
                }
                else
                {
                    if (rows <= 0) return;
                    pageSize = rows;
                    LoadData(pageSize, pageCurrent, false, true);
                }
            }
        }

        /// <summary>
        /// Enter jumps to the typed page, and only the upper bound is clamped. Example: pageCount 5
        /// and a typed 9 give pageCurrent 5.
        /// </summary>
        private void TsTxtCurrentPage_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                int page;
                if (!int.TryParse(tsTxtCurrentPage.Text, out page))
                {
                    MessageBox.Show("当前页必须是正整数。");
                }
                else
                {
                    if (page > pageCount) page = pageCount;
                    pageCurrent = page;
                    LoadData(pageSize, pageCurrent, false, false);
                }
            }
        }

        /// <summary>
        /// Returns while the box is focused, so typing reloads only on Enter through the KeyUp
        /// handler, while text set by the navigation buttons reloads here. An unchanged page number
        /// returns before LoadData, so the same page is not fetched twice.
        /// </summary>
        private void tsTxtCurrentPage_TextChanged(object sender, EventArgs e)
        {
            if (tsTxtCurrentPage.Focused) return;
            int page;
            if (!int.TryParse(tsTxtCurrentPage.Text, out page))
            {
                MessageBox.Show("当前页必须是正整数。");
            }
            else
            {
                if (page > pageCount) page = pageCount;
                if (pageCurrent == page) return;
                pageCurrent = page;
                LoadData(pageSize, pageCurrent, false, false);
            }
        }

        private void tsTxtPageRows_Validating(object sender, CancelEventArgs e)
        {
        }

        private void tsTxtCurrentPage_Validating(object sender, CancelEventArgs e)
        {
        }

        private void tslblLastPage_Click(object sender, EventArgs e)
        {
            // Jumps to pageCount by setting the text, which triggers the TextChanged reload.
            tsTxtCurrentPage.Text = pageCount.ToString();
        }

        private void tslblPrevious_Click(object sender, EventArgs e)
        {
            // The guard keeps navigation from going below page 1.
            if (pageCurrent <= 1) return;
            tsTxtCurrentPage.Text = (pageCurrent - 1).ToString();
        }

        private void tslblNext_Click(object sender, EventArgs e)
        {
            // Does nothing on the last page; otherwise the new text triggers the reload.
            if (pageCurrent >= pageCount) return;
            tsTxtCurrentPage.Text = (pageCurrent + 1).ToString();
        }
        #endregion

        private void gridControl1_DoubleClick(object sender, EventArgs e)
        {
        }

        private void gridList_MasterRowGetChildList(object sender, MasterRowGetChildListEventArgs e)
        {
        }

        /// <summary>
        /// 这是下面两个函数的辅助函数
        /// 目的是找到指定的列
        /// </summary>
        /// <param name="sourceDT">数据来源：从数据库直接取得的datatable</param>
        /// <param name="desttbName">目标datatable的名称</param>
        /// <param name="columnsList">需要的column的名字，例如：new string[]{"id","name","age","preferences"};</param>
        /// <returns></returns>
        private DataTable findSpecifiedColumnsTable(DataTable sourceDT, string desttbName, string[] columnsList)
        {
            // DefaultView.ToTable copies only the listed columns, in the order given, and keeps
            // duplicate rows because distinct is false. It follows any RowFilter or Sort set on
            // the source's DefaultView.
            DataTable resultDT = sourceDT.DefaultView.ToTable(desttbName, false, columnsList);
            return resultDT;
        }

        /// <summary>
        /// 这是下面两个函数的辅助函数
        /// 目的是找到指定的行
        /// </summary>
        /// <param name="sourceDT">数据来源：从数据库直接取得的datatable</param>
        /// <param name="desttbName">目标datatable的名称</param>
        /// <param name="rowsList">需要的row的名字，例如：new string[]{"defaultValue","editdict","keyControlType"};</param>
        /// <returns></returns>
        private DataTable findSpecifiedRowsTable(DataTable sourceDT, string desttbName, string[] rowsList)
        {
            DataTable desttbl = new DataTable();
            // Clone copies the schema only, so the imported rows fit the same columns.
            desttbl = sourceDT.Clone();
            foreach (string rwname in rowsList)//需要的行的名字
            {
                // Rows are matched on the cfld column. Only the first match for each name is
                // imported, names missing from the source are skipped, and the result follows the
                // order of rowsList.
                if (sourceDT.Select(@"cfld" + "='" + rwname + "'").Length != 0)
                {
                    DataRow findRow = sourceDT.Select(@"cfld" + "='" + rwname + "'")[0];
                    desttbl.ImportRow(findRow);
                }
            }
            return desttbl;
        }

        //点击gridview上的每一行的按钮的提交按钮才会起作用的提交方法，让提交触发在当前焦点单元格上
        private void addGridViewButton()
        {
            // Checks only the last column's FieldName, because that is where the button column is
            // appended, so repeated calls add it once.
            if (gridVch_body.Columns[gridVch_body.Columns.Count - 1].FieldName == "操作")
                return;
            GridColumn gridcoltmp = gridVch_body.Columns.AddField("操作");
            // A VisibleIndex equal to the column count places the column after all the others.
            gridcoltmp.VisibleIndex = gridVch_body.Columns.Count;
            gridcoltmp.UnboundType = DevExpress.Data.UnboundColumnType.String;
            gridcoltmp.OptionsColumn.AllowEdit = true;
            gridcoltmp.Width = 80;
            gridcoltmp.OptionsColumn.AllowSize = false;
            RepositoryItemButtonEdit riTest = new RepositoryItemButtonEdit();
            // Text entry is disabled, so the cell acts only as a Submit button whose click runs
            // submitData for the focused row.
            riTest.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            riTest.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
            riTest.Buttons[0].Caption = "提交";
            riTest.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.riButtonEdit_ButtonClick);
            // The editor is added to the control's repository items before it is assigned as the
            // column's editor.
            this.gridControl1.RepositoryItems.Add(riTest);
            gridcoltmp.ColumnEdit = riTest;
        }

        /// <summary>
        /// Saves the focused master row. It copies the matching header rows from vchTable_base and
        /// posts them with the body table and the autoID/utfs pair to /trade/savetrade. On success
        /// it runs an update that writes the summed EB_Order quantity into eb_trade. It returns
        /// early when the focused row has no level-0 detail view; every later path ends with
        /// RefreshData.
        /// </summary>
        private void submitData()
        {
            string tag = gridVch_list.GetFocusedDataRow()["autoid"].ToString();
            GridView detailView = (GridView)gridVch_list.GetDetailView(gridVch_list.FocusedRowHandle, 0);
            if (detailView == null) return;
            DataTable headData = new DataTable();
            headData = vchTable_base.Clone();
            DataRow[] headDataRows = vchTable_base.Select(@"autoid" + "=" + tag);
            foreach (DataRow headDataRow in headDataRows)
            {
                // Copies values through ItemArray because a DataRow cannot belong to two tables.
                headData.Rows.Add(headDataRow.ItemArray);
            }

            string autoid = gridVch_list.GetFocusedRowCellValue("autoID").ToString();
            string utf8 = gridVch_list.GetFocusedRowCellValue("utfs").ToString();

            Dictionary<string, string> autoidUtfs = new Dictionary<string, string>();
            autoidUtfs.Add(autoid, utf8);

            postUrl = oriUrl + "/trade/savetrade";
            Dictionary<string, object> our_own_dic = new Dictionary<string, object>();

            our_own_dic.Add("AutoidUtfsDic", autoidUtfs);
            our_own_dic.Add("SessionKey", PubFuncYH.SessionId);
            our_own_dic.Add("Head", headData);
            // The whole body table of ds_ForSave is serialized under Modified.
            our_own_dic.Add("Modified", ds_ForSave.Tables["body"]);

            string postStr = JsonConvert.SerializeObject(our_own_dic);
            PostData(postStr, convertType.toString);
            // Only the exact reply text success counts as a successful save.
            if (_postResult != null && _postResult.ToString() == "success")
            {
                // Single quotes are doubled so the value stays inside the SQL string literals
                // below.
                string safeAutoid = autoid.Replace("'", "''");
                // Sets eb_trade.num to the sum of EB_Order.num over rows whose parentid equals
                // this autoid. With no child rows the inner join matches nothing and num keeps its
                // old value.
                string rlt = ExecuteSqlData(@"update eb_trade set num =  b.num from eb_trade t inner join ( select sum(num) as num,parentid from EB_Order where parentid='" + safeAutoid + "' group by parentid ) b on t.autoid = b.parentid where t.autoid='" + safeAutoid + "'");//同步子表数量到表头
                // ExecuteSqlData returns the reply text, or empty when there is none, and an empty
                // reply is reported as a failed save.
                if (string.IsNullOrEmpty(rlt))
                    MessageBox.Show("保存失败:" + rlt.ToString());
                else
                    MessageBox.Show("保存成功");
            }
            else
            {
                if (_postErr != null)
                    MessageBox.Show("保存失败:" + _postErr.ToString());
                else
                    MessageBox.Show("保存失败:调用出错");
            }

            RefreshData();
        }

        private void riButtonEdit_ButtonClick(Object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            submitData();
        }

        /// <summary>
        /// Posts the SQL text with the session key to /common/ExecuteSql and returns the reply as a
        /// string, or an empty string when _postResult is null. It overwrites postUrl and
        /// _postResult, so callers must read any earlier reply before calling it.
        /// </summary>
        public string ExecuteSqlData(string strSql)
        {
            string result = "";
            this.postUrl = "";
            // The shared reply is reset to an empty string, not null, before the request.
            _postResult = "";
            this.postUrl = oriUrl + "/common/ExecuteSql";
            Dictionary<string, string> jsondic = new Dictionary<string, string>();
            jsondic.Add("SessionKey", PubFuncYH.SessionId);
            jsondic.Add("SqlStr", strSql);
            string postStr = JsonConvert.SerializeObject(jsondic);
            PostData(postStr, convertType.toString);
            if (_postResult != null)
            {
                result = _postResult.ToString();
            }
            return result;
        }

        private void gridVch_body_DoubleClick(Object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Keeps ReadOnly and Editable as opposites, so a view is never both editable and
        /// read-only.
        /// </summary>
        private void setGridEnable(GridView obj, bool bEnable)
        {
            obj.OptionsBehavior.ReadOnly = !bEnable;
            obj.OptionsBehavior.Editable = bEnable;
        }

        /// <summary>
        /// Adjusts detail views by Name as they gain focus: the log view hides orderid and its
        /// group panel, the promotion view hides its group panel, and the body view hides autoid.
        /// The column lookups by name require those columns to exist in the view.
        /// </summary>
        private void gridControl1_FocusedViewChanged(object sender, ViewFocusEventArgs e)
        {
            if (e.View == null)
                return;
            if (e.View.Name == "gridVch_log")
            {
                ((GridView)e.View).Columns["orderid"].Visible = false;
                ((GridView)e.View).OptionsView.ShowGroupPanel = false;
            }
            if(e.View.Name=="gridVch_promotion")
            {
                ((GridView)e.View).OptionsView.ShowGroupPanel = false;
            }
            if (e.View.Name == "gridVch_body")
            {
                GridView view = (GridView)e.View;
                view.Columns["autoid"].Visible = false;
            }
        }

        /// <summary>
        /// Adds a copy item and a Submit item to row menus, and only when the right-click lands on
        /// a data cell.
        /// </summary>
        private void CreateMenusTest(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == GridMenuType.Row)
            {
                if (e.HitInfo.InRowCell)
                {
                    e.Menu.Items.Add(CreateCopymitMenuItem((GridView)sender, e.HitInfo.RowHandle, e.HitInfo.Column));
                    e.Menu.Items.Add(CreateSubmitMenuItem((GridView)sender, e.HitInfo.RowHandle, e.HitInfo.Column));
                }
            }
        }

        private DevExpress.Utils.Menu.DXMenuItem CreateSubmitMenuItem(GridView sender, int rowHandle, GridColumn column)
        {
            DevExpress.Utils.Menu.DXMenuItem item = new DevExpress.Utils.Menu.DXMenuItem("提交", new EventHandler(OnSubmitClick));
            // Tag holds the clicked column, but OnSubmitClick does not read it and submits the
            // focused row.
            item.Tag = column;
            return item;
        }


        private void OnSubmitClick(object sender, EventArgs e)
        {
            submitData();
        }

        private DevExpress.Utils.Menu.DXMenuItem CreateCopymitMenuItem(GridView sender, int rowHandle, GridColumn column)
        {
            // The item caption is 复制 followed by the column's caption.
            DevExpress.Utils.Menu.DXMenuItem item = new DevExpress.Utils.Menu.DXMenuItem("复制" + column.Caption, new EventHandler(OnCopyCellClick));
            item.Tag = column;
            return item;
        }


        private void OnCopyCellClick(object sender, EventArgs e)
        {
            // The column comes from the menu item's Tag. The copied text is that column's display
            // text in the focused row of its view, and passing true keeps the clipboard data after
            // the application exits.
            GridColumn column = (GridColumn)((DevExpress.Utils.Menu.DXMenuItem)sender).Tag;
            string fieldname = column.FieldName;
            Clipboard.SetDataObject(column.View.GetRowCellDisplayText(column.View.FocusedRowHandle, column), true);
            
        }

        #region 右键表头菜单事件
        /// <summary>
        /// Resets every item's visibility, then disables all items before enabling them by
        /// selection count. MenuBatModBody and the lock, unlock, unship and batch items stay hidden
        /// whatever their enabled state. Auto-position is hidden for posted and all-document cards.
        /// Posted cards return with everything disabled; exactly one selected row enables all items
        /// except MenuBatModBody, and more than one leaves all of them disabled.
        /// </summary>
        private void gridVch_list_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            MenuBatModHead.Visible = true;
            MenuBatModBody.Visible = false;
            MenuLock.Visible = false;
            MenuUnLock.Visible = false;
            MenuReCalcWeight.Visible = true;
            MenuUnShipLot.Visible = false;
            MenuAutoBatch.Visible = false;
            if (_enumcardType == enumCardType.TradePostedDoc || _enumcardType == enumCardType.AllDoc)
            {
                MenuAutoPosition.Visible = false;
            }
            else
            {
                MenuAutoPosition.Visible = true;
            }
           
            int rowcounts = gridVch_list.SelectedRowsCount;
            MenuBatModHead.Enabled = false;
            MenuBatModBody.Enabled = false;
            MenuLock.Enabled = false;
            MenuUnLock.Enabled = false;
            MenuReCalcWeight.Enabled = false;
            MenuUnShipLot.Enabled = false;
            MenuAutoBatch.Enabled = false;
            MenuAutoPosition.Enabled = false;

            if (_enumcardType == enumCardType.TradePostedDoc)
                return;
            if (rowcounts == 1)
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
            else if (rowcounts > 1)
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

        /// <summary>
        /// Hides every custom item, so the body grid's menu shows none of the list actions.
        /// </summary>
        private void gridVch_body_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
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
        /// Only the three test items are handled, each by its Name; other items do nothing.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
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
        #endregion

        private void gridControl1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Claims task code EB101020, and a non-empty reply blocks the import. Otherwise it opens
        /// the import dialog with the server URL, session key and helper. errMsg is shown only when
        /// the dialog reports bclosed. The list is reloaded after the dialog, and the task is freed
        /// in finally.
        /// </summary>
        private void tradeImport()
        {
            string rt = TaskApply("EB101020").Trim();
            if (rt != "")
            {
                MessageBox.Show(rt);
            }
            else
            {
                try
                {
                    Import form = new Import();
                    form.strUrl = oriUrl;
                    form.SessionKey = PubFuncYH.SessionId;
                    form.m_Helper = PubFuncYH.helper;
                    form.ShowDialog();
                    if (form.bclosed)
                    {
                        if (form.errMsg != null && form.errMsg.Trim() != "")
                        {
                            MessageBox.Show(form.errMsg);
                        }
                    }
                    RefreshData();
                }
                finally
                {
                    TaskFree("EB101020");
                }
            }
        }
        private void ebFilterCtrl1_SearchClick(object sender, EventArgs e)
        {
            // A new search clears the saved sort string and the grid's sorting before reloading.
            SortFilterString = "";
            gridVch_list.ClearSorting();
            RefreshData();
        }

        private void MenuBatModHead_Click(object sender, EventArgs e)
        {
            // Delegates to tradeBatModHead, the batch header edit enabled when exactly one row is
            // selected.
            tradeBatModHead();
        }
      
    }
}
