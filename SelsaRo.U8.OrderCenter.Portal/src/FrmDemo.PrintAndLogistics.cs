/*
 * Runs the order list's ribbon commands (outbound weighing, waybill printing, carrier change,
 * tracking and waybill number assignment), loads an order's detail rows when its master row is
 * expanded, and copies a focused cell with Ctrl+C. Most commands commit the grid's pending edit,
 * then scan every grid row and treat a row as selected when its SelCol cell reads "1" or "true".
 * Server calls set _postUrl, call PostData, then read _postResult (or _postErr on failure), so
 * each set-post-read sequence must stay in that order with nothing in between.
 * ribbonControl1_ItemCommonClick routes item names to the handlers and then calls
 * RemoveSelectAutoid. Most handlers end with RefreshData.
 */
using DevExpress.XtraBars.Ribbon;
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using System.Collections.Generic;
using System.Text;
using DevExpress.XtraGrid;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraEditors.Repository;
using System.Data;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : System.Windows.Forms.Form
    {
        #region 菜单响应

        /// <summary>
        /// Collects the selected rows' autoIDs and opens FrmSimpleList as a modal dialog in the
        /// 出库称重 list mode for those IDs. If nothing is selected, it shows a prompt instead.
        /// </summary>
        private void barexpressDetail_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string strautoID = "";
            string iUFTS = "";
            Dictionary<string, string> dicAutoIDUts = new Dictionary<string, string>();
            // Close the editor and commit the current row first, so a checkbox the user has just
            // ticked is already in the values read below.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string autoIDs = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // A row counts as selected when SelCol reads "1" or, ignoring case, "true". Every
                // selection loop in this file uses this same test.
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1"
                    || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    strautoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    iUFTS = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    autoIDs += strautoID + ",";
                    // If an autoID appears more than once, only its first utfs value is kept. The
                    // autoIDs string still gets the ID once per selected row.
                    if (!dicAutoIDUts.ContainsKey(strautoID))
                        dicAutoIDUts.Add(strautoID, iUFTS);
                }
            }
            if (dicAutoIDUts.Count > 0)
            {
                FrmSimpleList fr = new FrmSimpleList();
                // This sets the form-level enumListType field, not a local variable, before the
                // list dialog is initialised with it.
                enumListType = enumListType.出库称重;
                if (autoIDs.Length > 1)
                {
                    // Strips the trailing comma and wraps the list in parentheses, e.g. "12,15,"
                    // becomes "(12,15)", for use in an SQL in-list.
                    autoIDs = "(" + autoIDs.Substring(0, autoIDs.Length - 1) + ")";
                }
                fr.InitListPara(enumListType, autoIDs);
                // Both handlers are attached before ShowDialog because the dialog is modal and
                // raises these events while it is open.
                fr.eventSaveCheck += Frm_eventSaveCheck;
                fr.eventSaveClicked += Frm_eventSaveClicked;
                fr.ShowDialog();
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
            // The list is reloaded on both branches, including when nothing was selected.
            RefreshData();
        }

        /// <summary>
        /// Rebuilds the list from a HashSet, so each distinct string is kept once. Because of
        /// Clear, the list object the caller passed in ends up empty, and the ref parameter then
        /// points to a new list.
        /// </summary>
        private void removeDuplicateWithOrder(ref List<string> list)
        {
            HashSet<string> set = new HashSet<string>(list);
            list.Clear();
            list = set.ToList<string>();
        }

        private void tradeShipPrint()
        {
            // A non-empty, trimmed reply from TaskApply blocks the command: its text is shown and
            // nothing runs. TaskFree is not reached on this path.
            string flag = TaskApply("EB102090").Trim();
            if (flag != "")
            {
                MessageBox.Show(flag);
                return;
            }
            // Once TaskApply has passed, the finally block calls TaskFree("EB102090") on every
            // exit, including the early return and any exception.
            try
            {
                int iaccID = 0;//默认账套
                Dictionary<string, string> dicShopList = new Dictionary<string, string>();//客户的财务账套ID集合    <客户ID，账套ID>
                List<int> lstAccountListID = new List<int>();//打印账套ID集合



                int shopid = 0;

                List<int> lstCustomerId = new List<int>();
                string autoids = string.Empty;

                List<string> lstShopID = new List<string>();
                List<string> lstshipLot = new List<string>();
                string cExpressCoID = "";


                PrinterSetParamter printerSetParamter = new PrinterSetParamter();
                gridVch_list.CloseEditor();
                gridVch_list.UpdateCurrentRow();
                List<PrintDateSave> lstSave = new List<PrintDateSave>();
                // Groups the selected rows by the integer in their cExpressCoID column. Each group
                // ends up with distinct shop IDs, distinct autoIDs and an autoID-to-cshiplot map.
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                    {
                        // Despite its name, cExpressCoID here holds the row's autoID. This is the
                        // value added to diccShipLotList below.
                        cExpressCoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                        // The grouping key, called iaccID, is read from the cExpressCoID column.
                        // All three printerSetParamter dictionaries are keyed by its string form.
                        iaccID = PubFuncVoucher.ConvertToInt32(gridVch_list.GetRowCellValue(i, "cExpressCoID").ToString());
                        shopid = PubFuncVoucher.ConvertToInt32(gridVch_list.GetRowCellValue(i, "cShopID").ToString());

                        #region  添加打印账套ID  与订单ID dic
                        // The three per-key containers are created together the first time a key
                        // is seen, so the indexing below can never miss a key.
                        if (!printerSetParamter.dicShopIDList.ContainsKey(iaccID.ToString()))
                        {
                            printerSetParamter.dicShopIDList.Add(iaccID.ToString(), new List<string>());
                        }
                        if (!printerSetParamter.diccShipLotList.ContainsKey(iaccID.ToString()))
                        {
                            printerSetParamter.diccShipLotList.Add(iaccID.ToString(), new List<string>());
                        }
                        if (!printerSetParamter.dicshipAutoDic.ContainsKey(iaccID.ToString()))
                        {
                            printerSetParamter.dicshipAutoDic.Add(iaccID.ToString(), new Dictionary<string, string>());
                        }
                        #endregion

                        // lstAccountListID keeps keys in first-seen row order. That order sets the
                        // order in which print dialogs open.
                        if (!lstAccountListID.Contains(iaccID))
                        {
                            lstAccountListID.Add(iaccID);
                        }
                        if (!printerSetParamter.dicShopIDList[iaccID.ToString()].Contains(shopid.ToString()))
                        {
                            printerSetParamter.dicShopIDList[iaccID.ToString()].Add(shopid.ToString());
                        }
                        if (!printerSetParamter.diccShipLotList[iaccID.ToString()].Contains(cExpressCoID))
                        {
                            printerSetParamter.diccShipLotList[iaccID.ToString()].Add(cExpressCoID);
                        }
                        string rowAutoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                        // Maps each autoID to its cshiplot. If an autoID repeats, the first row's
                        // value is kept.
                        if (!printerSetParamter.dicshipAutoDic[iaccID.ToString()].ContainsKey(rowAutoID))
                        {
                            printerSetParamter.dicshipAutoDic[iaccID.ToString()].Add(rowAutoID, gridVch_list.GetRowCellValue(i, "cshiplot").ToString());
                        }
                    }
                }
                // All three dictionaries gain keys together, so this only fires when no row was
                // selected. The finally block still runs TaskFree.
                if (printerSetParamter.dicShopIDList.Count == 0 || printerSetParamter.diccShipLotList.Count == 0 || printerSetParamter.dicshipAutoDic.Count == 0)
                {
                    MessageBox.Show("请重新选择需要打印的订单!");
                    return;
                }

                // nofinishcount, printsuccess and number are only advanced together at the end of
                // a completed group. They therefore stay equal to 0, 0 and 1 plus the number of
                // groups already printed.
                int nofinishcount = 0; //未走完打印流程账套的账套数量
                List<PrintDateSave> lstPrintDateSave = new List<PrintDateSave>();
                int printsuccess = 0; //判断是否第一个账套打印成功
                bool isException = false;
                int number = 1;

                // AllShipLotList joins every group's autoID list in group order. Every FrmPrint
                // receives the full set, not just its own group's IDs.
                List<string> shiplotalllist = new List<string>();
                foreach (int _accid in lstAccountListID)
                {
                    shiplotalllist.AddRange(printerSetParamter.diccShipLotList[_accid.ToString()]);
                }
                printerSetParamter.AllShipLotList = shiplotalllist;
                foreach (int _accid in lstAccountListID)
                {

                    if (printerSetParamter.dicShopIDList[_accid.ToString()] == null || printerSetParamter.diccShipLotList[_accid.ToString()] == null || printerSetParamter.dicshipAutoDic[_accid.ToString()] == null)
                    {
                        MessageBox.Show("请重新选择需要打印的订单!");
                        continue;
                    }

                    if (printerSetParamter.diccShipLotList[_accid.ToString()].Count > 0)
                    {
                        //去重
                        HashSet<string> setship = new HashSet<string>(printerSetParamter.diccShipLotList[_accid.ToString()]);
                        // Removes repeats from this group's autoID list before it is handed to
                        // FrmPrint. The insertion checks above already keep it distinct.
                        printerSetParamter.diccShipLotList[_accid.ToString()].Clear();
                        printerSetParamter.diccShipLotList[_accid.ToString()] = setship.ToList<string>();

                        // Chooses the FrmPrint mode argument. A single group gets 3. With several
                        // groups, the last gets 2, the first gets 1 and any middle group gets 0.
                        // For example, three groups open dialogs with modes 1, 0, 2 and number
                        // values 1, 2, 3.
                        FrmPrint frmPrint = null;
                        //判断是否只有一个客户在打印
                        if (lstAccountListID.Count == 1)
                        {
                            //一个账套
                            frmPrint = new FrmPrint(_accid, printerSetParamter.dicShopIDList[_accid.ToString()], printerSetParamter.diccShipLotList[_accid.ToString()], oriUrl, 3, printerSetParamter.AllShipLotList, number);
                        }
                        else
                        {
                            //判断是否是最后一个账套
                            if (nofinishcount == lstAccountListID.Count - 1)
                            {
                                frmPrint = new FrmPrint(_accid, printerSetParamter.dicShopIDList[_accid.ToString()], printerSetParamter.diccShipLotList[_accid.ToString()], oriUrl, 2, printerSetParamter.AllShipLotList, number);
                                // Only the last dialog of a multi-group run receives mprint, which
                                // was taken from the first dialog after it closed.
                                frmPrint.mWaitDailog = mprint;
                            }
                            else
                            {
                                if (printsuccess == 0)
                                {
                                    frmPrint = new FrmPrint(_accid, printerSetParamter.dicShopIDList[_accid.ToString()], printerSetParamter.diccShipLotList[_accid.ToString()], oriUrl, 1, printerSetParamter.AllShipLotList, number);
                                }
                                else
                                {
                                    frmPrint = new FrmPrint(_accid, printerSetParamter.dicShopIDList[_accid.ToString()], printerSetParamter.diccShipLotList[_accid.ToString()], oriUrl, 0, printerSetParamter.AllShipLotList, number);
                                }
                            }
                        }
                        // Each dialog receives only its own group's autoID-to-cshiplot map.
                        frmPrint.shipAutoDic = printerSetParamter.dicshipAutoDic[_accid.ToString()];
                        // lstSave is handed to each dialog before it opens. Afterwards the
                        // dialog's whole list is appended back, so later groups see the entries
                        // saved by earlier ones.
                        frmPrint.lstPrintDateSave.AddRange(lstSave);
                        frmPrint.ShowDialog();
                        lstSave.AddRange(frmPrint.lstPrintDateSave);
                        // In a multi-group run, mprint is captured from the first dialog only
                        // (printsuccess is still 0), ready for the last dialog.
                        if (printsuccess == 0 && lstAccountListID.Count != 1)
                        {
                            mprint = frmPrint.mWaitDailog;
                        }
                        // When the dialog reports bDeletePrint, the remaining groups are skipped
                        // and the counters are not advanced.
                        if (frmPrint.printDateSave.bDeletePrint)
                        {
                            break;
                        }

                    }
                    else
                    {
                        MessageBox.Show("请重新选择需要打印的订单!");
                        continue;
                    }
                    //用于判断是否是最后打印的一个账套
                    nofinishcount++;
                    // Reached only when a dialog was shown. The continue paths above skip these
                    // increments, so the last-group test against lstAccountListID.Count - 1 counts
                    // printed groups only.
                    printsuccess++;
                    number++;
                }
                // Reloads the list after the print loop ends. This is not reached on the early
                // return when nothing was selected.
                RefreshData();
            }
            finally
            {
                // Paired with the TaskApply("EB102090") check at the top.
                TaskFree("EB102090");
            }



        }

        /// <summary>
        /// Lets the user change the carrier of the selected orders. The current carrier's details
        /// are prefilled only when every selected row shares one cExpressCoID. The change is posted
        /// to trade/UpdateLogistic with the autoID-to-cshiplot map. Guarded by TaskApply/TaskFree
        /// with code "EB102055".
        /// </summary>
        private void tradeUpdatelogistic()
        {
            // Same gate as printing, using its own code "EB102055". A non-empty reply is shown and
            // the method stops before the try block.
            string flag = TaskApply("EB102055").Trim();
            if (flag != "")
            {
                MessageBox.Show(flag);
                return;
            }
            try
            {
            #region 获取参数
            string iCompanyId = string.Empty;
            string iCompanyCode = string.Empty;
            string cExpressCoID = "";
            string cExpressCoName = string.Empty;
            string strStartExpressCode = string.Empty;
            string ccodesrc = string.Empty;
            string iexCodesrc = _oriUrl;

            //获取选中的单据autoid
            List<string> lstExpressCoID = new List<string>();
            // Maps each selected autoID to its cshiplot. Add throws if the same autoID is reached
            // twice.
            Dictionary<string, string> shipAutoDic = new Dictionary<string, string>();
            FrmUpdateExpressInfo frm = null;
            bool isUpdate = true;

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            //要先判断是否是一个物流公司，不是不能更新物流公司
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    // Each selected row overwrites the carrier ID, name and code, so without a
                    // mismatch they end up holding the last selected row's values.
                    shipAutoDic.Add(gridVch_list.GetRowCellValue(i, "autoID").ToString(), gridVch_list.GetRowCellValue(i, "cshiplot").ToString());
                    //物流ID
                    iCompanyId = gridVch_list.GetRowCellValue(i, "cExpressCoID").ToString();
                    //物流名称
                    cExpressCoName = gridVch_list.GetRowCellValue(i, "cExpressCoName").ToString();
                    //物流编码
                    iCompanyCode = gridVch_list.GetRowCellValue(i, "cExpressCode").ToString();
                    // The first selected row's carrier ID is the reference. Any later row with a
                    // different ID clears the prefill values and turns isUpdate off.
                    if (lstExpressCoID.Count == 0) lstExpressCoID.Add(iCompanyId);
                    else
                    {
                        if (!lstExpressCoID.Contains(iCompanyId))
                        {
                            iCompanyId = "";
                            cExpressCoName = "";
                            strStartExpressCode = "";
                            ccodesrc = "";
                            isUpdate = false;
                        }
                    }
                }
            }
            if (lstExpressCoID.Count > 0)
            {
                // A later row can refill the fields after a mismatch has cleared them, so they are
                // cleared again here. With mixed carriers, the dialog therefore opens blank.
                if (!isUpdate)
                {
                    iCompanyId = "";
                    cExpressCoName = "";
                    strStartExpressCode = "";
                    ccodesrc = "";
                }
                else
                {
                    _postUrl = _oriUrl + "/common/query";
                    Dictionary<string, string> argDic = new Dictionary<string, string>();
                    // Looks up the carrier's start number, name and code source. Single quotes in
                    // the ID are doubled so that it stays inside the SQL string literal.
                    string strSql = "select isnull(cStartExpressCode,'') as cStartExpressCode, cExpressCoName,ccodesrc from EB_ExpressCo where OID = '" + iCompanyId.Replace("'", "''") + "'";
                    argDic.Add("SqlStr", strSql);
                    argDic.Add("SessionKey", PubFuncYH.SessionId);
                    // The dictionary overload of PostData is used here. The reply, if any, is left
                    // in _postResult as a DataTable.
                    PostData(argDic, convertType.toDataTable);
                    DataTable dtret = new DataTable();
                    if (_postResult != null) dtret = (DataTable)_postResult;

                    // If the carrier ID has no match in EB_ExpressCo, the dialog opens with empty
                    // fields instead of stopping.
                    if (dtret != null && dtret.Rows.Count > 0)
                    {
                        cExpressCoName = dtret.Rows[0]["cExpressCoName"].ToString();
                        strStartExpressCode = dtret.Rows[0]["cStartExpressCode"].ToString();
                        ccodesrc = dtret.Rows[0]["ccodesrc"].ToString();
                    }
                    else
                    {
                        iCompanyId = "";
                        cExpressCoName = "";
                        strStartExpressCode = "";
                        ccodesrc = "";
                    }
                }
                frm = new FrmUpdateExpressInfo();
                frm.InitForm(iexCodesrc, cExpressCoName, iCompanyId, strStartExpressCode, ccodesrc);
                // Set after InitForm and before the dialog opens. tradeDistributeBill does not set
                // it.
                frm.isupdate = true;
                frm.ShowDialog();
                // isclose is read as the dialog's confirmation. Without it, nothing is posted, but
                // the list is still refreshed.
                if (frm.isclose)
                {
                    string cNewExpressCoID = frm.cNewExpressCoID;
                    string cNewcStartNo = frm.cNewcStartNo;

                    _postUrl = _oriUrl + "/trade/UpdateLogistic";
                    Dictionary<string, object> argDic = new Dictionary<string, object>();
                    argDic.Add("cNewExCoID", cNewExpressCoID);
                    argDic.Add("StartNo", cNewcStartNo);
                    // The old carrier ID is always sent empty. The server receives only the new
                    // carrier, the start number and the selected autoID-to-cshiplot map.
                    argDic.Add("cExCoID", "");
                    argDic.Add("shipAutoDic", shipAutoDic);
                    argDic.Add("SessionKey", PubFuncYH.SessionId);
                    string strJson = Newtonsoft.Json.JsonConvert.SerializeObject(argDic);
                    // The arguments are serialized to JSON first and sent through the string
                    // overload of PostData, expecting a plain string reply.
                    PostData(strJson, convertType.toString);
                    string strRet = (string)_postResult;
                    if (strRet != null)
                    {
                        // Only the exact reply "success" counts as success. Any other reply, or no
                        // reply, shows the text of _postErr.
                        if (strRet == "success")
                        {
                            MessageBox.Show("更新物流公司成功!");
                        }
                        else
                        {
                            MessageBox.Show("更新物流公司失败:" + _postErr.ToString());
                        }
                    }
                    else
                    {
                        MessageBox.Show("更新物流公司失败:" + _postErr.ToString());
                    }
                }
                // Runs whenever the dialog was opened, whether the user confirmed or not.
                RefreshData();
            }
            else
            {
                // Reached only when no row was selected, since the first selected row always adds
                // to lstExpressCoID.
                MessageBox.Show("请选择订单!");
            }
            #endregion
            }
            finally
            {
                TaskFree("EB102055");
            }
        }

        /// <summary>
        /// Opens a tracking window for one selected order. Unlike the other logistics commands, it
        /// takes no TaskApply gate and does not reload the list.
        /// </summary>
        private void tradeLogisticTrace()
        {
            string autoid = string.Empty;
            long shopid = 0;

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1")
                {
                    autoid = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    // long.Parse throws if the row's cShopID is empty or not a whole number.
                    shopid = long.Parse(gridVch_list.GetRowCellValue(i, "cShopID").ToString());
                    // Stops at the first selected row with a non-empty autoID. If an earlier
                    // selected row had an empty autoID, shopid still comes from the row where the
                    // loop stops.
                    if (!string.IsNullOrEmpty(autoid)) break;
                }
            }
            if (string.IsNullOrEmpty(autoid))
            {
                MessageBox.Show("请选择订单!");
                return;
            }

            FrmExpressTrack frm = new FrmExpressTrack(autoid, shopid, oriUrl);
            // Show, not ShowDialog, so the tracking window is modeless and this method returns at
            // once.
            frm.Show();

        }

        /// <summary>
        /// Assigns waybill numbers to the selected orders. All of them must share one carrier. Its
        /// record in EB_ExpressCo supplies the code source and company code, and the user picks a
        /// start number in FrmUpdateExpressInfo. The result is then posted to trade/DistributeBill.
        /// </summary>
        private void tradeDistributeBill()
        {

            #region 参数
            string cCompanyCode = "";
            string cCompanyCodeexceptautonull = "";

            string ExpressCoID = "";
            string cExpressCoName = string.Empty;
            string strStartExpressCode = string.Empty;
            string ccodesrc = string.Empty;
            string iexCodesrc = _oriUrl;
            string strCode = "";

            //获取选中的单据autoid
            List<string> lstExpressCoID = new List<string>();
            Dictionary<string, string> shipAutoDic = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            bool isok = true;
            string cStartNo = "";
            string cExpressCoCodesrc = "";
            string ShopID = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" || gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    ExpressCoID = gridVch_list.GetRowCellValue(i, "cExpressCoID").ToString();
                    // The first selected row sets the reference carrier. A row with a different
                    // cExpressCoID sets isok to false and ends the scan, and the mismatch message
                    // is shown instead.
                    if (lstExpressCoID.Count == 0) lstExpressCoID.Add(ExpressCoID);
                    else
                    {
                        if (!lstExpressCoID.Contains(ExpressCoID))
                        {
                            isok = false;
                            break;
                        }
                    }
                    // Rows scanned before a mismatch are still added, but with isok false they are
                    // never sent. Add throws if an autoID repeats.
                    shipAutoDic.Add(gridVch_list.GetRowCellValue(i, "autoID").ToString(), gridVch_list.GetRowCellValue(i, "cshiplot").ToString());
                    // ShopID is overwritten per row, so the last selected row's shop is the one
                    // sent to the server.
                    ShopID = gridVch_list.GetRowCellValue(i, "cShopID").ToString();
                }
            }
            #endregion
            if (!isok)
            {
                MessageBox.Show("所选订单物流公司不相同，不能分配单号！");
            }
            else if (shipAutoDic.Count > 0)
            {

                _postUrl = _oriUrl + "/common/query";
                Dictionary<string, object> argExDic = new Dictionary<string, object>();
                // Also fetches cCompanyCode, which the later post requires. The ID's single quotes
                // are doubled as in tradeUpdatelogistic.
                string strExSql = "select isnull(cStartExpressCode,'') as cStartExpressCode,cCompanyCode, cExpressCoName,ccodesrc from EB_ExpressCo where OID = '" + ExpressCoID.Replace("'", "''") + "'";
                argExDic.Add("SqlStr", strExSql);
                argExDic.Add("SessionKey", PubFuncYH.SessionId);
                // This query goes through the JSON-string overload of PostData, while other
                // queries in this file pass the dictionary directly.
                string strExJson = Newtonsoft.Json.JsonConvert.SerializeObject(argExDic);
                PostData(strExJson, convertType.toDataTable);
                DataTable dtresult = new DataTable();
                // With no reply at all, the list is refreshed before returning. The empty-result
                // branch below returns without refreshing.
                if (_postResult != null)
                {
                    dtresult = (DataTable)_postResult;
                }
                else
                {
                    MessageBox.Show("物流公司不存在或物流公司档案信息有误！");
                    RefreshData();
                    return;
                }

                if (dtresult != null && dtresult.Rows.Count > 0)
                {
                    cExpressCoName = dtresult.Rows[0]["cExpressCoName"].ToString();
                    strStartExpressCode = dtresult.Rows[0]["cStartExpressCode"].ToString();
                    ccodesrc = dtresult.Rows[0]["ccodesrc"].ToString();
                    cCompanyCode = dtresult.Rows[0]["cCompanyCode"].ToString();
                }
                else
                {
                    MessageBox.Show("物流公司不存在或物流公司档案信息有误！");
                    return;
                }
                FrmUpdateExpressInfo frm = new FrmUpdateExpressInfo();
                frm.InitForm(iexCodesrc, cExpressCoName, ExpressCoID, strStartExpressCode, ccodesrc);
                // Opened without setting isupdate, unlike the carrier-change path.
                frm.ShowDialog();
                if (frm.isclose)
                {
                    cStartNo = frm.cNewcStartNo;
                    // A blank company code or code source from the carrier record stops the post.
                    // Each has its own message, and there is no refresh on these paths.
                    if (cCompanyCode == "") { MessageBox.Show("cCompanyCode 不存在!"); }
                    else if (ccodesrc == "") { MessageBox.Show("ccodesrc 不存在!"); }
                    else
                    {
                        _postUrl = _oriUrl + "/trade/DistributeBill";
                        Dictionary<string, object> argDic = new Dictionary<string, object>();
                        argDic.Add("iExCodeSrc", ccodesrc);
                        argDic.Add("StartNo", cStartNo);
                        argDic.Add("cExpressCoID", ExpressCoID);
                        argDic.Add("ShopID", ShopID);
                        argDic.Add("cCompanyCode", cCompanyCode);
                        argDic.Add("shipAutoDic", shipAutoDic);
                        string strJson = Newtonsoft.Json.JsonConvert.SerializeObject(argDic);
                        PostData(strJson, convertType.toString);
                        string strRet = (string)_postResult;
                        if (strRet != null)
                        {
                            // Success is judged differently depending on the code source. For "0",
                            // the reply must contain "success" but not be exactly "success": for
                            // example, "success:3" passes, while a bare "success" is reported as
                            // failure. For any other code source, only the exact reply "success"
                            // passes.
                            if (ccodesrc == "0")
                            {
                                if (strRet.Contains("success") && strRet != "success")
                                {
                                    MessageBox.Show("分配单号成功!");
                                }
                                else MessageBox.Show("分配单号失败" + strRet);
                            }
                            else
                            {
                                if (strRet == "success")
                                {
                                    MessageBox.Show("分配单号成功!");
                                }
                                else
                                {
                                    MessageBox.Show("分配单号失败" + strRet);
                                }
                            }
                        }
                        else
                        {
                            // A null reply means the post failed, so the error text from _postErr
                            // is shown instead of the reply.
                            MessageBox.Show(_postErr.ToString());
                        }
                        
                        // Refreshes after any completed post, whatever the reply. The earlier
                        // validation messages return without this.
                        RefreshData();
                    }
                }
            }
            else
            {
                MessageBox.Show("请勾选订单!");
            }
        }

        /// <summary>
        /// Routes a ribbon item to its handler by the item's name in lower case. Names with no case
        /// fall through and do nothing.
        /// </summary>
        private void ribbonControl1_ItemCommonClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            switch (e.Item.Name.ToLower())
            {
                case "savefile": tradeExport(); break;
                case "download": tradeDownload(); break;
                case "import": tradeImport(); break;
                case "delete": tradeDelete(); break;
                case "automatch": tradeAutoMatch(); break;
                case "modify":
                    // "modify" edits headers in batch when bMultiRowSelected reports more than one
                    // selected row. Otherwise it runs the single-order edit.
                    if (bMultiRowSelected()) tradeBatModHead(); else tradeModify(); break;
                case "regift": tradeReGift(); break;
                case "itemadjust": tradeReItem(); break;
                case "handmerge": tradeHandMerge(); break;
                case "automerge": tradeAutoMerge(); break;
                case "cancelmerge": tradeUnMerge(); break;
                case "handsplit": tradeHandSplit(); break;
                case "batchsplit": tradeAutoSplit(); break;
                case "bizaudit": tradeBizApprove(); break;
                case "finaudit": tradeFinApprove(); break;
                case "unaudit": tradeUnApprove(); break;
                case "remark": tradeRemark(); break;
                case "hold": tradeHold(); break;
                case "unhold": tradeUnHold(); break;
                case "open": tradeOpen(); break;
                case "close": tradeClose(); break;
                case "colset": tradeColSet(); break;
                case "updatelogistic": tradeUpdatelogistic(); break;
                case "shipconfirm": tradeShipConfirm(); break;
                case "upload": tradeUpload(); break;
                case "uploadcancel": tradeUploadCancel(); break;
                case "delivercheck": tradeDeliverCheck(); break;
                case "print": tradePrintPreview(); break;
                case "logistictrace": tradeLogisticTrace(); break;
                case "shipprint": tradeShipPrint(); break;
                case "distributebill": tradeDistributeBill(); break;
                case "shipdetails": tradeShipDetails(); break;
                case "expressdetails": tradeExpressDetais(); break;
                case "billrelation": tradeRelation(); break;
                case "tradepost": tradePost(); break;
                case "tradeunpost": tradeUnPost(); break;
                default: break;
            }
            // Runs after every click, including unmatched names, but not when a handler throws.
            RemoveSelectAutoid();
        }

        /// <summary>
        /// 检查单据中满足过滤条件的记录
        /// </summary>
        /// <param name="autoIDList"></param>
        /// <param name="strfilter"></param>
        /// <param name="exceptIDList"></param>
        /// <returns></returns>
        public bool checkVoucherStatus(List<string> autoIDList, string strfilter, ref List<string> exceptIDList)
        {
            // Returns true when at least one of the given autoIDs in eb_trade matches the filter.
            // The IDs that did not match come back through exceptIDList.
            bool bFlag = false;
            DataTable TempDataTable = new DataTable();
            List<string> msg = new List<string>();
            string ID = "";
            // strfilter is inserted as raw SQL and the IDs are joined without quotes, so each must
            // already be valid SQL text. An empty autoIDList yields "in()".
            string strsql = "select autoid from eb_trade where "
                          + strfilter
                          + " and autoid in("
                          + string.Join(",", autoIDList.ToArray())
                          + ")";
            _postUrl = _oriUrl + "/common/query";
            Dictionary<string, string> argDic = new Dictionary<string, string>();
            argDic.Add("SqlStr", strsql);
            argDic.Add("SessionKey", PubFuncYH.SessionId);
            PostData(argDic, convertType.toDataTable);
            // If the post returns nothing, TempDataTable stays an empty table, the result is
            // false, and exceptIDList becomes a copy of autoIDList.
            if (_postResult != null) TempDataTable = (DataTable)_postResult;

            if (TempDataTable != null && TempDataTable.Rows != null && TempDataTable.Rows.Count > 0)
                bFlag = true;

            // Only the first column, autoid, is read from each returned row, as text.
            foreach (DataRow dr in TempDataTable.Rows)
            {
                ID = dr.ItemArray[0].ToString();
                msg.Add(ID);
            }
            // Worked example: IDs ["1","2","3"] with server rows for "2" give ["1","3"] and a
            // return of true. Except compares exact strings and also drops repeats.
            exceptIDList = autoIDList.Except(msg).ToList();

            return bFlag;
        }

        #endregion

        #region 私有方法
        private void gridControl1_Click_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// KeyDown事件响应。实现gridveiw中复制CTRL+C
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            // The grid list, base layout, body, log and promotion views all share this one Ctrl+C
            // handler.
            CopyCurrentCellValue(sender, e);
        }

        /// <summary>
        /// 复制选中的单元格值
        /// </summary>
        /// <param name="view"></param>
        private void CopyCurrentCellValue(ColumnView view)
        {

            // Copies the value of the focused row in the focused column.
            object o = view.GetFocusedRowCellValue(view.FocusedColumn);

            // An empty cell holding null copies nothing and leaves the clipboard unchanged.
            if (o == null)
            {
                return;
            }

            try
            {
                // Places the text on the clipboard and keeps it there after the application exits.
                // The call retries up to 10 times, 10 ms apart, if the clipboard is busy.
                Clipboard.SetDataObject(o.ToString(), true, 10, 10);
            }
            catch (System.Exception ex)
            {
                // A clipboard failure is shown to the user and not rethrown.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// view的keydown调用该方法完成控件（gridview/ layoutview）的copy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            // Fires only when Ctrl is held with C. The non-short-circuit & still gives the correct
            // boolean result.
            if (e.Control & e.KeyCode == Keys.C)
            {
                // The sender is cast to ColumnView, so both GridView and LayoutView senders work.
                CopyCurrentCellValue(sender as ColumnView);
                // Marks the key as handled so the view's default handling of Ctrl+C does not also
                // run.
                e.Handled = true;
            }
        }

        /// <summary>
        /// layout的KeyDown事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cdVch_base_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }

        private void gridVch_body_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }

        private void gridVch_log_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }

        private void gridVch_promotion_KeyDown(object sender, KeyEventArgs e)
        {
            CopyCurrentCellValue(sender, e);
        }


        /// <summary>
        /// The first time a master row is expanded, loads its body, log and promotion rows from the
        /// server and merges them into the local tables. autoidList records loaded orders, so later
        /// expansions skip the query.
        /// </summary>
        private void gridVch_list_MasterRowExpanding(object sender, MasterRowCanExpandEventArgs e)
        {
            string autoid = gridVch_list.GetDataRow(e.RowHandle)["autoid"].ToString();
            if (autoidList.ContainsKey(autoid))
                return;
            // Sets up the query and posts it. The DataSet reply is read from _postResult on the
            // next lines, so nothing else may post in between.
            GetPostResult(autoid);

            DataSet ToolSet = new DataSet();
            // A null reply stops here, before autoid is recorded, so the next expansion will try
            // again.
            if (_postResult != null) ToolSet = (DataSet)_postResult;
            else { MessageBox.Show("查询数据出错！"); return; }

            // Tables[0] holds the body rows. An existing body row with the same autoid is updated
            // column by column, and a new one is appended.
            foreach (DataRow dr in ToolSet.Tables[0].Rows)
            {

                string autoid_temp = dr["autoid"].ToString();
                bool isadd = true;
                foreach (DataRow dr_temp in vchTable_body.Rows)
                {
                    if (dr_temp["autoid"].ToString() == autoid_temp)
                    {
                        isadd = false;
                        // Copies every column of vchTable_body by name, so the fetched table must
                        // contain each of those columns.
                        foreach (DataColumn col in vchTable_body.Columns)//赋值原订单相关字段
                        {
                            if (dr_temp[col.ColumnName] != null && dr[col.ColumnName] != null)
                            {
                                dr_temp[col.ColumnName] = dr[col.ColumnName];
                            }
                        }
                    }
                }
                if (isadd)
                {
                    // Appending by ItemArray relies on the fetched body columns being in the same
                    // order as vchTable_body.
                    vchTable_body.Rows.Add(dr.ItemArray);
                }
            }
            // Recomputes enum display values for the body grid and the base layout after body rows
            // change.
            getEnumStr4Body();
            getEnumStr4Base();

            if (ds.Tables["log"] != null)
            {
                if (ds.Tables["log"].Select("orderid=" + autoid) != null && ds.Tables["log"].Select("orderid=" + autoid).Length != 0)
                {
                    // Removes this order's existing log rows before reloading them. Select is
                    // re-run on each pass and removal goes from the last match backwards, so each
                    // index still points to a live row.
                    for (int i = ds.Tables["log"].Select("orderid=" + autoid).Length - 1; i >= 0; i--)
                    {
                        ds.Tables["log"].Rows.Remove(ds.Tables["log"].Select("orderid=" + autoid)[i]);
                    }
                }
            }
            // Tables[1] holds the log rows, added by position into the log table.
            foreach (DataRow dr in ToolSet.Tables[1].Rows)
            {
                ds.Tables["log"].Rows.Add(dr.ItemArray);
            }

            // Same clear-then-reload as the log, for promotion rows keyed by itradeid, which are
            // loaded from Tables[2].
            if (ds.Tables["promotion"] != null)
            {
                if (ds.Tables["promotion"].Select("itradeid=" + autoid) != null && ds.Tables["promotion"].Select("itradeid=" + autoid).Length != 0)
                {
                    for (int i = ds.Tables["promotion"].Select("itradeid=" + autoid).Length - 1; i >= 0; i--)
                    {
                        ds.Tables["promotion"].Rows.Remove(ds.Tables["promotion"].Select("itradeid=" + autoid)[i]);
                    }
                }
            }
            foreach (DataRow dr in ToolSet.Tables[2].Rows)
            {
                ds.Tables["promotion"].Rows.Add(dr.ItemArray);
            }
            // Marks the order as loaded only after all three tables were merged. The value is
            // unused, since only the key is checked.
            if (!autoidList.ContainsKey(autoid))
                autoidList.Add(autoid, null);
        }

        /// <summary>
        /// Builds three SELECT statements joined by semicolons and posts them to common/queryall as
        /// a DataSet. Their order fixes which result becomes Tables[0], Tables[1] and Tables[2]
        /// (body, log, promotion) in MasterRowExpanding.
        /// </summary>
        private void GetPostResult(string mainid)
        {
            StringBuilder sb = new StringBuilder();
            // mainid is concatenated without quotes, so it must be a numeric autoid. For example,
            // "57" gives "... where parentid=57;".
            sb.Append(
                "select " + _selectField_body + " from " +
            _bodyviewName + " with (nolock) where  parentid=" + mainid + ";");
            // Log rows are ordered by dtime, so they are added to the log table in time order.
            sb.Append("select " + _selectField_log + " from eb_operationLog  with (nolock) where   orderid=" + mainid + " order by dtime;");
            sb.Append("select " + _selectField_promotion + " from EB_OrderPromationOnline  with (nolock) where itradeid=" + mainid + ";");
            _postUrl = _oriUrl + "/common/queryall";
            Dictionary<string, string> argDic = new Dictionary<string, string>();
            argDic.Add("SqlStr", sb.ToString());
            argDic.Add("SessionKey", PubFuncYH.SessionId);
            // The reply is left in _postResult for the caller to read. Nothing is returned here.
            PostData(argDic, convertType.toDataSet);
        }
        /// <summary>
        /// Passes the body field definitions flagged isenum=1 to GetEnum together with
        /// gridVch_body.
        /// </summary>
        private void getEnumStr4Body()
        {
            DataRow[] drs_body = _selectDt_body.Select("isenum=1");
            GetEnum(drs_body, gridVch_body);
        }
        /// <summary>
        /// Passes the base field definitions flagged isenum=1 to GetEnum together with the
        /// cdVch_base layout view.
        /// </summary>
        private void getEnumStr4Base()
        {
            DataRow[] drs_base = _selectDt_base.Select("isenum=1");
            GetEnum(drs_base, cdVch_base);
        }
        #endregion

    }
}
