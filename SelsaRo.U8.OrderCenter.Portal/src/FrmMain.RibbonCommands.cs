/*
 * Runs the main form's ribbon commands and several grid actions on the selected rows of
 * gridVch_list. A ribbon click is lowercased and routed by itemEvent to trade operations, dialogs
 * or RequestHttpService. The batch and location request posts through PostData, which reads the
 * shared postUrl field, and reads its outcome back from the _postResult and _postErr fields. Cloud
 * printing and additional-package printing check each selected row, split the valid rows into
 * tables, and open one print dialog per table; the dialogs report back through events that refresh
 * the grid and set ConstClass.isCrossCompany. The audit progress handler uses the _firstkey,
 * _secondkeyList, _auditTotal, _countRate and _oldRate fields set by the "bizaudit" command. Every
 * handler calls CloseEditor and UpdateCurrentRow before reading the selection, so a checkbox still
 * being edited counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System.Web;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.Portal.Model;
using DevExpress.Utils;
using SelsaRo.U8.OrderCenter.Portal.CloudPrint;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using System.Data.SqlClient;
using SelsaRo.U8.OrderCenter.VoucherControl;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Data.Common;
using DevExpress.XtraEditors.ViewInfo;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;



namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        #region 自动指定批号货位
        private void MenuAutoPosition_Click(object sender, EventArgs e)
        {
            // A non-empty string from PageTaskApply is shown and ends the command. Only an empty
            // string lets it continue.
            string applyMsg = PubFuncYH.PageTaskApply("EB102015", oriUrl);
            if (applyMsg != "")
            {
                MessageBox.Show(applyMsg);
                return;
            }
            string autoId = "";
            string utfs = "";
            string bizAuditer = string.Empty;
            int unAuditCount = 0;
            Dictionary<string, string> autoIdDic = new Dictionary<string, string>();
            // Commits the cell being edited so that a selection toggled just before the click is
            // visible to IsRowSelected.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            // Rows with an empty cBizAuditer count as not yet audited and are left out. Each
            // audited row maps its autoID to its utfs, and a repeated autoID keeps its first utfs.
            // For example, two selected audited rows that share autoID 7, plus one unaudited row,
            // give one dictionary entry.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    bizAuditer = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    if (string.IsNullOrEmpty(bizAuditer))
                    {
                        unAuditCount++;
                    }
                    else
                    {
                        autoId = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                        utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                        if (!autoIdDic.ContainsKey(autoId))
                            autoIdDic.Add(autoId, utfs);
                    }
                }
            }
            // The request is sent only when at least one selected row is audited. Otherwise the
            // user is prompted to select audited rows.
            if (autoIdDic.Count > 0)
            {
                // postUrl is a shared field that PostData reads, so it must be set before the
                // call.
                postUrl = oriUrl + "/trade/AutoMakePositionAndBatchByBP";
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("AutoidUtfsDic", autoIdDic);
                dic.Add("SessionKey", PubFuncYH.SessionId);
                // The JSON body has the form
                // {"AutoidUtfsDic":{"<autoID>":"<utfs>",...},"SessionKey":"..."}.
                string postJson = JsonConvert.SerializeObject(dic);
                PostData(postJson, convertType.toBoolean);
                // PostData does not return the outcome; it is read from _postResult afterwards. A
                // null result and false are both treated as failure, and _postErr supplies the
                // reason. On success the grid is reloaded.
                if (_postResult != null && (bool)_postResult)
                {
                    MessageBox.Show("自动指定批号货位完成!");
                    RefreshData();
                }
                else
                {
                    MessageBox.Show("自动指定批号货位失败:" + _postErr);
                }
            }
            else
            {
                MessageBox.Show("请勾选已客审数据再进行操作！");
            }
        }
        #endregion

        #region 云打印
        /// <summary>
        /// 追加打印
        /// </summary>
        private void additionalPrint()
        {
            DataTable dtSelected = new DataTable();
            List<DataRow> selectedRows = new List<DataRow>();
            string errMsg = string.Empty;
            string printStatus = string.Empty;
            int selectedCount = 0;
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            List<string> ids;
            List<DataTable> tables;
            // This first pass only counts the selected rows, because additional printing accepts
            // exactly one row. Zero rows and more than one row are each rejected with their own
            // message.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    selectedCount++;
                }
            }
            if (selectedCount == 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Error);
                return;
            }
            if (selectedCount > 1)
            {
                DevTips.ShowMsg("不支持多张单据同时追加打印快递单！", DevTips.MsgType.Error);
                return;
            }
            // The counter is reset and the selection scanned again, this time checking the single
            // selected row.
            selectedCount = 0;
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    selectedCount++;
                    object tradeCode = gridVch_list.GetRowCellValue(i, "cTradeCode");
                    printStatus = gridVch_list.GetRowCellValue(i, "cExcoPrintStatus").ToString();
                    // A print status of "0" or "false" (in any letter case) means no waybill was
                    // ever printed for the order. There is then nothing to add packages to.
                    if (printStatus == "0" || printStatus.ToLower() == "false")
                    {
                        errMsg = errMsg + "电商订单[" + tradeCode + "]未打印过快递单,不能追加打印包裹数.\r\n";
                    }
                    else if (listTable.Columns.Contains("cshipcode"))
                    {
                        // The ship code can be checked only when listTable has a cshipcode column.
                        // Without that column the row is rejected as having an empty ship code.
                        // Rows whose ship mode is StoreDeliver are rejected too.
                        string shipMode = gridVch_list.GetRowCellValue(i, "cShipMode").ToString();
                        if (string.IsNullOrEmpty(gridVch_list.GetRowCellValue(i, "cshipcode").ToString()))
                        {
                            errMsg = errMsg + "电商订单[" + tradeCode + "]的发货单号为空,不能追加打印包裹数.\r\n";
                        }
                        else if (shipMode == "StoreDeliver")
                        {
                            errMsg = errMsg + "电商订单[" + tradeCode + "]的发货模式=门店发货,不能追加打印包裹数.\r\n";
                        }
                        else
                        {
                            // Only a row that passes every check is collected for printing.
                            selectedRows.Add(gridVch_list.GetDataRow(i));
                        }
                    }
                    else
                    {
                        errMsg = errMsg + "电商订单[" + tradeCode + "]的发货单号为空,不能追加打印包裹数.\r\n";
                    }
                }
            }
            // Any collected error aborts the whole operation before any dialog opens.
            if (!string.IsNullOrEmpty(errMsg))
            {
                DevTips.ShowMsg(errMsg, DevTips.MsgType.Error);
                return;
            }
            // Copies the collected rows into a new table and takes the "id" column as the list
            // passed to each dialog.
            dtSelected = DataTableHelper.ToDataTable(selectedRows.ToArray());
            ids = this.GetColumnValues<string>(dtSelected, "id");
            // Only a missing cExpressCoID column stops the print here; an empty value in that
            // column is not checked.
            if (!dtSelected.Columns.Contains("cExpressCoID"))
            {
                DevTips.ShowMsg("快递公司为空，请检查！", DevTips.MsgType.Error);
                return;
            }
            // SelectedDataToProcess returns a list of tables, and each one gets its own package
            // dialog, shown modally one after another.
            tables = CloudController.SelectedDataToProcess(dtSelected);
            foreach (DataTable dt in tables)
            {
                FrmPackageModify frmPackage = new FrmPackageModify(dt);
                // A dialog that is already disposed once constructed is skipped, and the next
                // table is tried.
                if (frmPackage.IsDisposed)
                    continue;
                frmPackage.idlist = ids;
                // When the user confirms the packages, the dialog raises this event. The handler
                // below then opens the print form with the adjusted table.
                frmPackage.additionalPackageInfoHandleEvent += FrmPackageModify_additionalPackageInfoHandleEvent;
                frmPackage.ShowDialog();
            }
        }

        private void FrmPackageModify_additionalPackageInfoHandleEvent(DataTable dt, List<string> idlist)
        {
            // A null or empty package table from the dialog means there is nothing to print.
            if (dt == null || dt.Rows.Count <= 0)
                return;
            FrmCaiNiaoPrint frmPrint = new FrmCaiNiaoPrint(dt);
            if (frmPrint.IsDisposed)
                return;
            // Two kinds of waybill are refused for additional printing: one specific cpCode value,
            // and a waybillType of "6" or the name of EnumWaybilltype.PDD. Any other waybill goes
            // on to the print form.
            if (frmPrint._shopExpressInfo != null && frmPrint._shopExpressInfo.cpCode != null && frmPrint._shopExpressInfo.cpCode == "3108002701_1011")
            {
                DevTips.ShowMsg("网络型快运不支持追加打印", DevTips.MsgType.Error);
            }
            else if (frmPrint._shopExpressInfo != null && (frmPrint._shopExpressInfo.waybillType == "6" || frmPrint._shopExpressInfo.waybillType == EnumWaybilltype.PDD.ToString()))
            {
                DevTips.ShowMsg("拼多多电子面单不支持追加打印", DevTips.MsgType.Error);
            }
            else
            {
                frmPrint.eventFrmCaiNiaoPrintReresh += FrmCaiNiaoPrintOnEventFrmCaiNiaoPrintReresh;
                frmPrint.eventFrmCaiNiaoPrintPickingHandle += FrmCaiNiaoPrintOnEventFrmCaiNiaoPrintPickingHandle;
                // A fixed print count of 1 together with baddpackagecount = true marks this as an
                // additional-package print. CaiNiaoCloudPrint instead numbers each batch.
                frmPrint._iPrintCount = 1;
                frmPrint._IdsAllList = idlist;
                frmPrint.baddpackagecount = true;
                frmPrint.Height = 565;
                frmPrint.StartPosition = FormStartPosition.CenterParent;
                frmPrint.ShowDialog();
            }
        }

        /// <summary>
        /// 云打印
        /// </summary>
        private void CaiNiaoCloudPrint()
        {
            DataTable dtSelected = new DataTable();
            List<DataRow> selectedRows = new List<DataRow>();
            string errMsg = string.Empty;
            string holdStatus = string.Empty;
            int selectedCount = 0;
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            List<string> ids;
            List<DataTable> tables;
            int printCount;
            // A single pass counts the selected rows and checks each one. Unlike additional
            // printing, any number of rows may be printed at once.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    selectedCount++;
                    object tid = gridVch_list.GetRowCellValue(i, "tid");
                    // isHold is read only when the card type is Trade. For other card types,
                    // holdStatus is left unchanged by this row.
                    if (enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Trade)
                        holdStatus = gridVch_list.GetRowCellValue(i, "isHold").ToString();
                    // A hold status of "1" or "true" (in any letter case) marks the trade as held,
                    // and a held trade is not printed.
                    if (holdStatus == "1" || holdStatus.ToLower() == "true")
                    {
                        errMsg = errMsg + "交易编号[" + tid + "]已挂起,不能打印.\r\n";
                    }
                    else if (listTable.Columns.Contains("cshipcode"))
                    {
                        string shipMode = gridVch_list.GetRowCellValue(i, "cShipMode").ToString();
                        if (string.IsNullOrEmpty(gridVch_list.GetRowCellValue(i, "cshipcode").ToString()))
                        {
                            errMsg = errMsg + "交易编号[" + tid + "]的发货单号为空,不能打印.\r\n";
                        }
                        else if (shipMode == "StoreDeliver")
                        {
                            errMsg = errMsg + "交易编号[" + tid + "]的发货模式=门店发货,不能打印.\r\n";
                        }
                        else
                        {
                            selectedRows.Add(gridVch_list.GetDataRow(i));
                        }
                    }
                    else
                    {
                        errMsg = errMsg + "交易编号[" + tid + "]的发货单号为空,不能打印.\r\n";
                    }
                }
            }
            // Checked after the loop: with nothing selected errMsg is still empty, so this message
            // is the one shown.
            if (selectedCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Error);
                return;
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                DevTips.ShowMsg(errMsg, DevTips.MsgType.Error);
                return;
            }
            dtSelected = DataTableHelper.ToDataTable(selectedRows.ToArray());
            ids = this.GetColumnValues<string>(dtSelected, "id");
            if (!dtSelected.Columns.Contains("cExpressCoID"))
            {
                DevTips.ShowMsg("快递公司为空，请检查！", DevTips.MsgType.Error);
                return;
            }
            tables = CloudController.SelectedDataToProcess(dtSelected);
            // printCount starts at 1 and rises once for each dialog actually opened. A table whose
            // form is already disposed hits continue before the increment. For example, three
            // tables with the second skipped number the others 1 and 2.
            printCount = 1;
            foreach (DataTable dt in tables)
            {
                FrmCaiNiaoPrint frmPrint = new FrmCaiNiaoPrint(dt);
                if (frmPrint.IsDisposed)
                    continue;
                frmPrint.eventFrmCaiNiaoPrintReresh += FrmCaiNiaoPrintOnEventFrmCaiNiaoPrintReresh;
                frmPrint.eventFrmCaiNiaoPrintPickingHandle += FrmCaiNiaoPrintOnEventFrmCaiNiaoPrintPickingHandle;
                frmPrint._iPrintCount = printCount;
                // ConstClass.isCrossCompany can be set by the picking event of an earlier dialog
                // in this loop. When it is set, the next dialogs get sale-out status false and
                // _bAllPick true.
                if (ConstClass.isCrossCompany)
                {
                    frmPrint.SetPrintSaleOutSattus(false);
                    frmPrint._bAllPick = true;
                }
                else
                {
                    frmPrint.SetPrintSaleOutSattus(true);
                    frmPrint._bAllPick = false;
                }
                frmPrint._IdsAllList = ids;
                printCount++;
                frmPrint.Height = 565;
                frmPrint.StartPosition = FormStartPosition.CenterParent;
                frmPrint.ShowDialog();
            }
            // Clears the cross-company flag after all dialogs close, so the next print run starts
            // with it off.
            ConstClass.isCrossCompany = false;
        }

        /// <summary>
        /// Stores the flag that a print dialog reports in the global ConstClass.isCrossCompany.
        /// Later dialogs in the same CaiNiaoCloudPrint loop read it from there.
        /// </summary>
        private void FrmCaiNiaoPrintOnEventFrmCaiNiaoPrintPickingHandle(bool isSpanIsPrintPicking)
        {
            ConstClass.isCrossCompany = isSpanIsPrintPicking;
        }

        /// <summary>
        /// Reloads the grid when a print dialog asks for a refresh.
        /// </summary>
        private void FrmCaiNiaoPrintOnEventFrmCaiNiaoPrintReresh()
        {
            RefreshData();
        }

        /// <summary>
        /// 获取表中某列的值
        /// </summary>
        public List<T> GetColumnValues<T>(DataTable dtSource, string filedName)
        {
            // Returns one value per row, in row order, using DataRowExtensions.Field. A DBNull
            // becomes null for a reference type such as string, and a column that does not exist
            // throws.
            return dtSource.AsEnumerable().Select(r => r.Field<T>(filedName)).ToList();
        }
        #endregion

        #region ribbonControl事件
        void ribbonControl1_ItemCommonClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            
            // The item name is lowercased so it matches the lowercase case labels. A name with no
            // matching case does nothing.
            itemEvent(e.Item.Name.ToLower());
        }

        private void itemEvent(string name)
        {
            // Any exception thrown by a command is shown as an error message and does not
            // propagate out of the ribbon click.
            try
            {
                switch (name)
                {
                    
                    #region 常用
                    case "batchupdateexpresscode"://批量编辑快递公司（导入导出）
                        batchupdateexpresscode();
                        break;
                    case "tradeadd":
                        TradeAdd();
                        break;
                    case "savefile":
                        tradeExport();
                        break;
                    case "import":
                        tradeImport();
                        break;
                    case "delete":
                        RequestHttpService(ServiceIdEnum.Tradedelete);
                        break;
                    case "automatch":
                        RequestHttpService(ServiceIdEnum.Tradeautomatch);
                        break;
                    #endregion
                    #region 编辑
                    case "modify":
                        // With more than one row selected, the headers are batch-edited; otherwise
                        // the single row is edited.
                        if (BMultiRowSelected())
                            tradeBatModHead();//批量修改
                        else
                            tradeModify();//单张修改
                        break;
                    case "regift":
                        tradeReGift();
                        break;
                    case "getcurstock":
                        tradeGetCurStock();
                        break;
                    case "itemadjust":
                        tradeReItem();
                        break;
                    #endregion
                    #region "合并拆单"
                    case "handmerge":
                        tradeHandMerge();
                        break;
                    case "automerge":
                        TradeAutoMerge();
                        break;
                    case "cancelmerge":
                        tradeUnMerge();
                        break;
                    case "handsplit":
                        tradeHandSplit();
                        break;
                    case "batchsplit":
                        tradeAutoSplit();
                        break;
                    #endregion
                    #region "审核"
                    //客审
                    case "bizaudit":
                        // With the MQ audit switch on, firstKey joins "bizaudit" with the current
                        // org. secondKey is a fresh GUID in "N" format, 32 hex digits with no
                        // hyphens. Each new secondKey is appended to _secondkeyList, so the
                        // progress handler polls every audit run started so far.
                        if (_sysyemSwitches != null && _sysyemSwitches.isAuditByMQ)
                        {
                            _isAuditMq = true;
                            _firstkey = "bizaudit" + PubFuncYH.curOrg;
                            _secondkey = Guid.NewGuid().ToString("N");
                            _secondkeyList.Add(_secondkey);
                            // A new dictionary carries both keys with the approve request,
                            // replacing whatever externalDataForUnHoldNew held before.
                            externalDataForUnHoldNew = new Dictionary<string, object>();
                            externalDataForUnHoldNew.Add("firstKey", _firstkey);
                            externalDataForUnHoldNew.Add("secondKey", _secondkey);

                            SumTotalNum(ServiceIdEnum.Bizapprove);
                            RequestHttpService(ServiceIdEnum.Bizapprove);
                            // _isAuditMq is true only for the duration of the request. Resetting
                            // _countRate restarts the progress handler's stall counter before the
                            // mini form is shown.
                            _isAuditMq = false;
                            _countRate = 0;
                            miniFrom.MinFormHttpEvent += new MiniForm.MinFormHttpDelegate(MiniFrom_MinFormHttpEvent);
                            miniFrom.Show();
                        }
                        else
                        {
                            // Without MQ auditing, any mini progress form already open is hidden
                            // and the approve request is sent directly.
                            if (miniFrom != null)
                            {
                                miniFrom.Hide();
                            }
                            RequestHttpService(ServiceIdEnum.Bizapprove);
                        }
                        break;
                    //财审
                    case "finaudit":
                        RequestHttpService(ServiceIdEnum.Finapprove);
                        break;
                    //作废
                    case "unaudit":
                        tradeUnApprove();
                        break;
                    #endregion
                    #region "分析"
                    case "remark":
                        tradeRemark();
                        break;
                    #endregion
                    #region "挂起解挂开起关闭"
                    case "hold":
                        tradeHold();
                        break;
                    //解挂
                    case "unhold":
                        //退款挂起的情况
                        if (isHasRefundHold())
                        {
                            // Confirmation is asked only when a refund-held order is among the
                            // rows. Any answer other than OK leaves itemEvent with no request
                            // sent.
                            if (DevTips.ShowMsgBox("退款挂起的订单手工解挂可能导致商品多发，请确认是否解挂？", "确认", DevTips.MsgType.QUERY) != DialogResult.OK)
                            {
                                return;
                            }
                        }
                        RequestHttpService(ServiceIdEnum.Tradeunhold);
                        break;
                        
                    case "unholdnew":
                        //退款挂起的情况
                        if (isHasRefundHold()) {
                            if (DevTips.ShowMsgBox("退款挂起的订单手工解挂可能导致商品多发，请确认是否解挂？", "确认", DevTips.MsgType.QUERY) != DialogResult.OK) {
                                return;
                            }
                        }
                        // The shared dictionary is cleared first because Dictionary.Add throws on
                        // a key it already holds, such as keys left by an earlier command.
                        externalDataForUnHoldNew.Clear();
                        string showText = "解挂原因";
                        
                        FrmUnApproveReason frm = new FrmUnApproveReason(showText);
                        frm.eventFrmUnApproveReasonIsCancel += HoldReason_eventFrmUnApproveReasonIsCancel;
                        frm.bFlag = "解挂";
                        frm.Text = "解挂重审";
                        frm.ShowDialog();
                        // bclosed means the reason dialog was cancelled, so no unhold request is
                        // sent.
                        if (frm.bclosed)
                            return;
                        
                        externalDataForUnHoldNew.Add("cUnApproveReason", frm.Result);
                        // Each checkbox becomes the string form of ConvertBoolToInt's result
                        // before it is sent with the reason.
                        externalDataForUnHoldNew.Add("bClearShipStatus", PubFuncVoucher.ConvertBoolToInt(frm.ClearShipStatus).ToString());
                        externalDataForUnHoldNew.Add("bClearExpressStatus", PubFuncVoucher.ConvertBoolToInt(frm.ClearExpressStatus).ToString());
                        externalDataForUnHoldNew.Add("bClearPickupStatus", PubFuncVoucher.ConvertBoolToInt(frm.ClearPickupStatus).ToString());
                        RequestHttpService(ServiceIdEnum.TradeunholdNew);
                        break;
                    //开启
                    case "open":
                        RequestHttpService(ServiceIdEnum.Tradeopen);
                        break;
                    //关闭
                    case "close":
                        RequestHttpService(ServiceIdEnum.Tradeclose);
                        break;
                    #endregion
                    #region"设置"
                    case "colset":
                        TradeColSet();
                        break;
                    #endregion
                    #region "发货"
                    //发货
                    case "shipconfirm":
                        RequestHttpService(ServiceIdEnum.Tradeshipconfirm);
                        break;
                    //发货_保持ems兼容
                    case "shipconfirmbylabel":
                        RequestHttpService(ServiceIdEnum.TradeshipconfirmByLabel);
                        break;
                    //取消发货
                    case "unship":
                        RequestHttpService(ServiceIdEnum.Cancelshipconfirm);
                        break;
                    //上传快递单
                    case "upload":
                        RequestHttpService(ServiceIdEnum.Tradeupload);
                        break;
                    case "uploadcancel":
                        RequestHttpService(ServiceIdEnum.Tradecancelupload);
                        break;
                    case "endupload":
                        RequestHttpService(ServiceIdEnum.TradeEndUpload);
                        break;
                    case "logistictrace":
                        tradeLogisticTrace();
                        break;
                    case "shipprintset":
                        tradeShipPrintSet();
                        break;
                    // "shipprint" is matched but does nothing.
                    case "shipprint":
                        break;
                    case "shipdetails":
                        tradeShipDetails();
                        break;
                    case "expressdetails":
                        tradeExpressDetais();
                        break;
                    case "cloudprit":
                        CaiNiaoCloudPrint();
                        break;
                  case "addprint"://追加打印
                        additionalPrint();
                        break;
                    case "waybilltplpull":
                        GetWaybilltplpull();
                        break;
                    #endregion
                    #region 退款
                    case "refconfirm":
                        RefConfirm();
                        break;
                    case "colsetreftrade":
                        ColSetRefTrade();
                        break;
                    #endregion
                    #region 暂时隐藏
                    case "refuseapi":
                        refuseapi();
                        break;
                    case "sfreturninfo":
                        sfreturninfo();
                        break;
                    case "sfexpressreturninfo":
                        sfexpressreturninfo();
                        break;
                    case "webtest":
                        webtest();
                        break;
                        #endregion
                }
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.Error);
            }
        }
        #endregion

        #region 进度条回显
        private void MiniFrom_MinFormHttpEvent(object sender, Dictionary<string, object> reservDic)
        {
            #region 进度条显示

            // Once _countRate reaches 20000 polls, every later call returns at once, and the 100%
            // painted at the end stays on screen.
            if (_countRate >= 20000)
            {
                return;
            }
            var minifrom = sender as MiniForm;
            int countRateAll = 0;
            CommonActionHttp t = new CommonActionHttp();
            List<string> temp = new List<string>();
            // Iterates over a copy of _secondkeyList, so the loop walks a fixed snapshot of the
            // keys.
            temp.AddRange(_secondkeyList);
            foreach (var key in temp)
            {
                // msgmodels is reset for each key. The results for that key are read from
                // t.msgmodels after PostProcessRateHandle returns.
                t.msgmodels = new List<MsgModel>();
                t.PostProcessRateHandle(_firstkey, key, null);
                List<MsgModelList> tempmlist = new List<MsgModelList>();
                List<ProcessRateModel> tempProcessRate = new List<ProcessRateModel>();
                foreach (var item in t.msgmodels)
                {
                    // Entries with no inner message list add nothing.
                    if (item.msgmodels == null)
                    {
                        continue;
                    }
                    tempmlist.AddRange(item.msgmodels);
                }
                if (tempmlist.Count > 0)
                {
                    // Flattens the messages into a table, splits it into one table per actionName,
                    // and sums the counts of each group.
                    var toDt = ListMapTable.ListToTable(tempmlist);
                    string[] groupcol = { "actionName" };
                    var tbs = DataTableHelper.GetTables(toDt, groupcol);
                    foreach (var tb in tbs)
                    {
                        List<MsgModelList> tempmlist2 = new List<MsgModelList>();
                        ProcessRateModel boxtemp = new ProcessRateModel();

                        tempmlist2 = ListMapTable.TableToList<MsgModelList>(tb, true);
                        string actionname = string.Empty;
                        int countsucc = 0;
                        int countfail = 0;
                        string innermsg = string.Empty;
                        var isShowMsg = true;
                        // Counts are summed over the group, while isShowMsg and actionname keep
                        // the last row's values. For example, two rows of "订单客审" with successCount
                        // 3 and 2 and failCount 0 and 1 give "订单客审5张成功,1张失败".
                        foreach (var item in tempmlist2)
                        {
                            isShowMsg = item.isShowMsg;
                            actionname = item.actionName;
                            countsucc = countsucc + PubFuncVoucher.ConvertToInt16(item.successCount);
                            countfail = countfail + PubFuncVoucher.ConvertToInt16(item.failCount);
                        }
                        boxtemp.actionname = actionname;
                        boxtemp.firstkey = _firstkey;
                        boxtemp.secondkey = key;
                        boxtemp.sucCount = countsucc;
                        boxtemp.failCount = countfail;
                        // If the last row's isShowMsg is false, the group's message stays empty
                        // but its counts are still kept.
                        if (isShowMsg)
                        {
                            if (countfail <= 0)
                            {
                                innermsg = actionname + countsucc + "张成功";
                            }
                            else
                            {
                                innermsg = actionname + countsucc + "张成功," + countfail + "张失败";
                            }
                        }

                        boxtemp.message = innermsg;
                        tempProcessRate.Add(boxtemp);
                    }
                    // Keys are counted and the ball display updated only when _auditTotal is
                    // positive.
                    if (_auditTotal > 0)
                    {
                        // When there is no group named 订单客审, this key adds nothing to the count.
                        var tempbox = tempProcessRate.Where(x => x.actionname == "订单客审").ToList().FirstOrDefault();
                        if (tempbox != null)
                            countRateAll += (tempbox.sucCount + tempbox.failCount);
                        minifrom.bigFormBallControl(tempProcessRate);
                    }

                }
            }
            // Progress is the processed total over _auditTotal, capped at 1. For example, 45 of 60
            // gives 0.75 and paints "75%"; 70 of 60 is capped at "100%".
            var rate = countRateAll / Convert.ToDouble(_auditTotal);
            if (rate >= 1)
            {
                rate = 1;
            }
            // {0:N0} rounds to a whole percentage, so 0.756 compares as "76". When the percentage
            // equals the previous one, _countRate counts one more poll without progress.
            if (_oldRate == string.Format("{0:N0}", 100 * rate))
            {
                _countRate++;
                minifrom.paintMiniBallControl(string.Format("{0:N0}", 100 * rate) + "%");
                _oldRate = string.Format("{0:N0}", 100 * rate);
            }
            else
            {
                minifrom.paintMiniBallControl(string.Format("{0:N0}", 100 * rate) + "%");
                _oldRate = string.Format("{0:N0}", 100 * rate);
            }

            // After 20000 polls without progress, 100% is painted and the check at the top stops
            // all further polling.
            if (_countRate >= 20000)
            {
                minifrom.paintMiniBallControl(string.Format("{0:N0}", 100) + "%");
            }
            #endregion
        }
        #endregion



        #region 复制表格当前单元格
        private void gridVch_list_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C on the grid copies the focused cell through the handler below.
            CopyCurrentCellValue(sender, e);
        }

        /// <summary>
        /// 复制表格当前单元格
        /// </summary>
        /// <param name="view"></param>
        private void CopyCurrentCellValue(DevExpress.XtraGrid.Views.Base.ColumnView view)
        {
            // Copies the focused cell of the view as text; a null cell copies nothing.
            var val = view.GetFocusedRowCellValue(view.FocusedColumn);
            if (val != null)
            {
                try
                {
                    // With copy = true the text stays on the clipboard after the application
                    // exits. The call retries 10 times 10 ms apart if the clipboard is busy. If it
                    // still throws, it tries once more with 20 retries 20 ms apart.
                    Clipboard.SetDataObject(val.ToString(), true, 10, 10);
                }
                catch (Exception)
                {
                    Clipboard.SetDataObject(val.ToString(), true, 20, 20);
                }
            }
        }
        /// <summary>
        /// 复制表格当前单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            // Only Ctrl+C is handled; the sender is taken as the grid's column view. Setting
            // Handled stops the control from processing the key further.
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopyCurrentCellValue(sender as DevExpress.XtraGrid.Views.Base.ColumnView);
                e.Handled = true;
            }
        }
        #endregion

        #region 设置挂起原由
        private void upLoadFlagAndMemo_Click(object sender, EventArgs e)
        {
            string tid = "";
            string idPubts = string.Empty;
            int rowCount = 0;
            List<string> idList = new List<string>();
            Dictionary<string, string> idPubtsDic = new Dictionary<string, string> { };//用于传递pubts
            CommonActionHttp actionAndMemoFactory = new CommonActionHttp();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            // Collects the id and pubts of each selected row. A repeated id keeps only its first
            // pubts, so the dictionary never gets a duplicate key.
            for (int i = 0; i < gridVch_list.RowCount; ++i)
            {
                if (this.IsRowSelected(i))
                {
                    ++rowCount;
                    string id = gridVch_list.GetRowCellValue(i, "id").ToString();

                    tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();//获取选择行的pubts
                    if (!idList.Contains(id))
                    {
                        idList.Add(id);
                        idPubtsDic.Add(id, pubts);//用于传递pubts
                    }
                }
            }

            // No selected row shows an error and opens no dialog.
            if (rowCount <= 0)
            {

                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Error);
                return;
            }

            // The dialog receives the ids joined with commas, for example "12,15", plus the
            // id-to-pubts map. It raises a refresh event when done.
            if (idList.Count > 0)
            {
                FrmUpLoadFlagAndMemo frm = new FrmUpLoadFlagAndMemo();
                frm.eventRefreshDataHandl += FrmUpload_eventRefreshDataHandl;
                frm.ids = string.Join(",", idList.ToArray());
                frm.idPubts = idPubtsDic;
                frm.ShowDialog();
            }
        }

        private void FrmUpload_eventRefreshDataHandl()
        {
            // Reloads the grid after the flag and memo dialog reports a change.
            RefreshData();
        }
        #endregion
    }

}
