/*
 * Runs the shipping-related actions of the main order list on the grid gridVch_list. Most actions
 * first commit any pending cell edit, then scan the grid for selected rows and collect their ids,
 * keyed to pubts or utfs values. The collected data then opens a dialog or web form, or is posted
 * through PostData, CommonActionHttp or PubFuncYH. Some actions set postUrl and call PostData,
 * then hand the _postResult and _postErr fields to ReturnInfo. Dialogs report a needed reload
 * through CardFormFunc.bNeedRefresh, which callers reset after RefreshData. ProcessCmdKey maps key
 * chords to itemEvent action names for two card types, and DoActionBefore/DoActionAfter call
 * TradeLockAll on the selected rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Threading.Tasks;
using System.Timers; 

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraSplashScreen;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.VoucherControl;
using System.Runtime.InteropServices;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

using Newtonsoft.Json;
using System.Net.NetworkInformation;
using SelsaRo.U8.OrderCenter.Portal.CloudPrint;
using SelsaRo.U8.OrderCenter.Portal.Model;
using System.Data.SqlClient;
using System.IO.Compression;
using WebSocketSharp;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {

        /// <summary>
        /// 查看存量
        /// </summary>
        private void tradeGetCurStock()
        {
            // rowC counts every selected row, including rows that repeat an id, so it is the
            // selection count rather than the number of distinct orders sent.
            int rowC = 0;
            string vrid = string.Empty;
            List<string> autoIDList = new List<string>();
            // CloseEditor followed by UpdateCurrentRow commits a check box the user is still
            // editing into the row data, so the selection read in the loop includes the last
            // click; without it the focused row's newest state could be missed.
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            // Row handles 0 to RowCount-1 are the view's visible rows, so rows hidden by a filter
            // are never collected.
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i))
                {
                    rowC++;
                    string autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    // Repeated ids collapse into one entry: selected rows with ids 7, 7 and 9 give
                    // rowC = 3 and the cached list "7,9".
                    if (!autoIDList.Contains(autoID))
                    {
                        autoIDList.Add(autoID);
                    }
                }
            }
            if (rowC > 0)
            {
                string gUID = string.Empty;
                // The "N" format yields 32 hex digits without hyphens. The id list is written to
                // the cache under this key, and the web form receives only the key as guidnew, not
                // the ids themselves.
                gUID = Guid.NewGuid().ToString("N");
                PubFuncYH.PostWriteCache(String.Join(",", autoIDList.ToArray()), gUID);
                Dictionary<string, object> parPas = new Dictionary<string, object>();
                parPas.Add("guidnew", gUID);
                CommonMethod.InvokeWebFrom invw = new CommonMethod.InvokeWebFrom(this, "查看存量", "/meta/voucherlist/ec_stockanalysisExtend", parPas);
                invw.ShowWebFrom();
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.错误);
            }
        }

        /// <summary>
        /// 添加备注
        /// </summary>
        private void tradeRemark()
        {
            string cTradeCode = "";
            string pubts = "";
            int rowC = 0;
            int rowP = 0;
            string vrid = string.Empty;
            // idList and partParam are filled together, and the Contains check keeps
            // Dictionary.Add from throwing on a repeated id; each id is paired with the pubts of
            // its first selected row.
            List<string> idList = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i))
                {
                    rowP++;
                    string id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubtsstr = this.gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    // cTradeCode is overwritten on every selected row, so after the loop it holds
                    // the tid of the last selected row.
                    cTradeCode = this.gridVch_list.GetRowCellValue(i, "tid").ToString();
                    if (!idList.Contains(id))
                    {
                        idList.Add(id);
                        partParam.Add(id, pubtsstr);
                    }
                }
            }
            if (rowP > 0)
            {
                if (idList.Count > 0)
                {
                    // The modal frmResult dialog, flagged with bFlag, collects the remark text;
                    // the post is made only when bclosed is set after it closes, and frmre.Result
                    // supplies the remark.
                    frmResult frmre = new frmResult();
                    frmre.bFlag = "备注";
                    frmre.ShowDialog();
                    if (frmre.bclosed)
                    {
                        CommonMethod.CommonActionHttp commonAction = new CommonMethod.CommonActionHttp();
                        string idsStr = String.Join(",", idList.ToArray());
                        // The post runs on a thread-pool task that captures idsStr, partParam and
                        // the remark text, and it calls CloseWaitDailog(true) from that task once
                        // PostTradeRemark returns.
                        Task.Run(() => {
                            Dictionary<string, string> dicExtendInfo = new Dictionary<string, string>();
                            dicExtendInfo.Add("cRemark", frmre.Result);
                            commonAction.PostTradeRemark(idsStr, "traderemark", partParam, dicExtendInfo);

                            CloseWaitDailog(true);
                        });
                        //提示用户备注保存
                        ShowWaitDialog(true);
                        DevTips.ShowMsg(commonAction.GetMsgPop(), DevTips.MsgType.提示);
                        RefreshData();
                    }
                }
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.错误);
            }
        }

        /// <summary>
        /// 发货明细
        /// </summary>
        private void tradeShipDetails()
        {
            string autoID = "";
            string cTradeCode = "";
            string str = "";
            string pubts = "";
            // The dictionaries below are filled only from business-audited rows: dicPubts maps id
            // to pubts and dicIdAndSysStatus maps id to sys_Status.
            string sys_Status = string.Empty;
            int rowC = 0;
            int rowP = 0;
            List<string> idList = new List<string>();
            Dictionary<string, string> dicPubts = new Dictionary<string, string>();
            Dictionary<string, string> dicIdAndSysStatus = new Dictionary<string, string>();
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();

            #region RowSelected version
            string partSelectedIds = "";
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    rowP++;
                    autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    pubts = this.gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    // isbizaudited can arrive as "0"/"1" or as "False"/"True", depending on how
                    // the column is typed, so both spellings of not-audited are tested; ToLower
                    // makes "False" and "false" match alike.
                    string s_isbizaudited = this.gridVch_list.GetRowCellValue(i, "isbizaudited").ToString();
                    sys_Status = this.gridVch_list.GetRowCellValue(i, "sys_Status").ToString();
                    if (s_isbizaudited == "0" || s_isbizaudited.ToLower() == "false")
                    {
                        // Unaudited rows are counted in rowC and noted in str, and they are left
                        // out of the id list handed to the dialog.
                        rowC++;
                        str += "交易编号[" + cTradeCode + "]未客审,无发货明细.\r\n";
                    }
                    else
                    {
                        if (!idList.Contains(autoID))
                        {
                            // partSelectedIds gets a trailing comma after each new id, so ids 12
                            // and 15 build "12,15,", which is trimmed below.
                            partSelectedIds = partSelectedIds + autoID + ",";
                            idList.Add(autoID);
                            dicPubts.Add(autoID, pubts);
                        }

                        if (!dicIdAndSysStatus.ContainsKey(autoID))
                        {
                            dicIdAndSysStatus.Add(autoID, sys_Status);
                        }
                    }
                }
            }
            #endregion

            // The dialog opens only when at least one selected row is audited; no selection at all
            // and an all-unaudited selection both end in the same error asking for audited rows.
            if (dicPubts.Count > 0)
            {

                FrmTwoLists dt = new FrmTwoLists();
                EnumListType edt = EnumListType.发货明细;
                // Whenever dicPubts is non-empty the string holds at least "x,", so the last
                // character is removed: "12,15," becomes "12,15". The trimmed ids and the pubts
                // map are also stored in the form fields _ids and partPubtsDic, which outlast this
                // call.
                if (partSelectedIds.Length > 1)
                {
                    partSelectedIds = partSelectedIds.Substring(0, partSelectedIds.Length - 1);
                    _ids = partSelectedIds;
                    partPubtsDic = dicPubts;
                }
                // The card type picks the enumcardType text and the column layout. 未发货单, 财务单据查询
                // and any card type not listed here get TwoColumn; the other listed types get
                // OneColumn. The final else leaves enumcardType unset.
                if (this.enumCardType == enumCardType.保存单据查询)
                {
                    dt.SetInitVoucherState(EBVoucherState.OneColumn);
                    dt.enumcardType = "TradePostedDoc";
                }
                else if (this.enumCardType == enumCardType.全部订单)
                {
                    dt.SetInitVoucherState(EBVoucherState.OneColumn);
                    dt.enumcardType = "AllDoc";
                }
                else if (this.enumCardType == enumCardType.未发货单)
                {
                    dt.enumcardType = "UnShipDoc";
                    dt.SetInitVoucherState(EBVoucherState.TwoColumn);
                }
                else if (this.enumCardType == enumCardType.已发货单)
                {
                    dt.enumcardType = "ShippedDoc";
                    dt.SetInitVoucherState(EBVoucherState.OneColumn);
                }
                else if (this.enumCardType == enumCardType.财务单据查询)
                {
                    dt.enumcardType = "FinDoc";
                    dt.SetInitVoucherState(EBVoucherState.TwoColumn);
                }
                else
                {
                    dt.SetInitVoucherState(EBVoucherState.TwoColumn);
                }

                // Status map, admin flag and authorization codes are assigned before InitListPara
                // is called with the detail list type and the trimmed ids.
                dt.dicIdAndSysStatus = dicIdAndSysStatus;
                dt.bAdmin = PubFuncYH.bAdmin;
                dt.authCodes = PubFuncYH.authCodeList;
                dt.InitListPara(edt, partSelectedIds);
                // Handlers are attached to a dialog created on each call, so repeated invocations
                // never stack subscriptions on the same instance.
                dt.eventSpecifyBatch += new SelsaRo.U8.OrderCenter.Portal.FrmTwoLists.SpecifyBatchHandler(Frm_eventSpecifyBatch);
                dt.eventSpecifyPosition += new SelsaRo.U8.OrderCenter.Portal.FrmTwoLists.SpecifyPositionHandler(Frm_eventSpecifyPosition);
                dt.eventSaveItem += new SelsaRo.U8.OrderCenter.Portal.FrmTwoLists.SaveItemHandler(Frm_eventSaveItem);
                dt.Width = this.Width;
                dt.ShowDialog();

                // The dialog may set CardFormFunc.bNeedRefresh; the grid reloads only in that
                // case, and the flag is then cleared so the next dialog starts from false.
                if (CardFormFunc.bNeedRefresh)
                    RefreshData();

                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                DevTips.ShowMsg("请勾选已客审数据再进行操作！", DevTips.MsgType.错误);
            }
        }


        //自动批号
        private void tradeAutoPiHao()
        {
            string autoID = "", utfs = "";
            Dictionary<string, string> dicUtfsIds = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string tData = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i))
                {
                    // This action works on detail rows keyed by autoID with their utfs value, not
                    // on the order-level id/pubts pair; each autoID is sent once, with the utfs of
                    // its first selected row.
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    tData += autoID + ",";

                    if (!dicUtfsIds.ContainsKey(autoID))
                        dicUtfsIds.Add(autoID, utfs);
                }
            }
            if (dicUtfsIds.Count > 0)
            {
                // The payload serializes as an object with AutoidUtfsDic, a map such as
                // {"101":"<utfs>","102":"<utfs>"}, and SessionKey holding the current session id.
                postUrl = oriUrl + "/trade/AutoMakeBatch4Trade";
                Dictionary<string, object> _sendParam = new Dictionary<string, object>();
                _sendParam.Add("AutoidUtfsDic", dicUtfsIds);
                _sendParam.Add("SessionKey", PubFuncYH.SessionId);
                string strParam = JsonConvert.SerializeObject(_sendParam);
                this.PostData(strParam, convertType.toString);
                // ReturnInfo reads the _postResult and _postErr fields right after PostData
                // returns and shows the success text or the failure prefix with the error.
                ReturnInfo(_postResult, _postErr, "指定批号成功", "指定批号失败:", false, true);
            }
            else
            {
                // This path reports an empty selection with a plain MessageBox instead of DevTips.
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }


        //自动货位
        private void tradeAutoHuoWei()
        {
            string autoID = "", utfs = "";
            Dictionary<string, string> dicUtfsIds = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string tData = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i))
                {
                    // Same collection as the automatic batch action: autoID mapped to utfs, one
                    // entry per autoID.
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    tData += autoID + ",";

                    if (!dicUtfsIds.ContainsKey(autoID))
                        dicUtfsIds.Add(autoID, utfs);
                }
            }
            if (dicUtfsIds.Count > 0)
            {
                // Only the endpoint differs from the automatic batch action; the payload has the
                // same AutoidUtfsDic/SessionKey shape.
                postUrl = oriUrl + "/trade/AutoMakePosition4Trade";
                Dictionary<string, object> _sendParam = new Dictionary<string, object>();
                _sendParam.Add("AutoidUtfsDic", dicUtfsIds);
                _sendParam.Add("SessionKey", PubFuncYH.SessionId);
                string strParam = JsonConvert.SerializeObject(_sendParam);
                this.PostData(strParam, convertType.toString);
                // Outcome is reported through ReturnInfo from the fields PostData fills, with the
                // position-specific success and failure texts.
                ReturnInfo(_postResult, _postErr, "指定货位成功", "指定货位失败:", false, true);
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        /// <summary>
        /// 重算物流
        /// </summary>
        void MenuReCalcWeight_Click(object sender, EventArgs e)
        {
            // The whole action is delegated to RequestHttpService with the
            // PostTradeWeightCalculate service id; no selection is read here.
            RequestHttpService(ServiceIdEnum.PostTradeWeightCalculate);
        }
        /// <summary>
        /// 发货物流明细
        /// </summary>
        private void tradeExpressDetais()
        {
            Dictionary<string, string> dicPubts = new Dictionary<string, string>();
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();

            // partSelectedIds gets an entry for every selected row, repeats included, while
            // dicPubts keeps each id once; selected ids 5, 5, 8 give "5,5,8" but a count of 2.
            string partSelectedIds = "";
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    string autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = this.gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    partSelectedIds = partSelectedIds + autoID + ",";
                    if (!dicPubts.ContainsKey(autoID))
                        dicPubts.Add(autoID, pubts);
                }
            }
            // dicPubts is used only to test that something is selected; the dialog receives the id
            // string, not the pubts values.
            if (dicPubts.Count > 0)
            {

                if (partSelectedIds.Length > 1)
                {
                    partSelectedIds = partSelectedIds.Substring(0, partSelectedIds.Length - 1);
                }
                FrmSimpleList dt = new FrmSimpleList();
                // Both the form's own enumListType field and the dialog's m_enumListType are set
                // to 出库称重 before InitListPara runs.
                enumListType = EnumListType.出库称重;
                dt.m_enumListType = EnumListType.出库称重;
                dt.InitListPara(enumListType, partSelectedIds);
                dt.eventSaveCheck += new SelsaRo.U8.OrderCenter.Portal.FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                dt.eventSaveClicked += new SelsaRo.U8.OrderCenter.Portal.FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                dt.ShowDialog();
                // Like the shipping detail dialog, the reload depends on
                // CardFormFunc.bNeedRefresh, which is reset afterwards.
                if (CardFormFunc.bNeedRefresh)
                    RefreshData();

                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        /// <summary>
        /// Opens the same weighing list as the express detail action, but built from detail rows
        /// (autoID/utfs) and with the ids wrapped in parentheses.
        /// </summary>
        private void barexpressDetail_ItemClick(object sender, ItemClickEventArgs e)
        {
            string autoID = "", utfs = "";
            Dictionary<string, string> dicUtfsIds = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string tData = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i))
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    utfs = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    tData += autoID + ",";

                    if (!dicUtfsIds.ContainsKey(autoID))
                        dicUtfsIds.Add(autoID, utfs);
                }
            }
            if (dicUtfsIds.Count > 0)
            {
                FrmSimpleList dt = new FrmSimpleList();
                enumListType = EnumListType.出库称重;
                if (tData.Length > 1)
                {
                    // The trailing comma is dropped and the list is wrapped in parentheses: "3,4,"
                    // becomes "(3,4)", which is the form InitListPara receives here.
                    tData = "(" + tData.Substring(0, tData.Length - 1) + ")";
                }
                dt.InitListPara(enumListType, tData);
                dt.eventSaveCheck += new SelsaRo.U8.OrderCenter.Portal.FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                dt.eventSaveClicked += new SelsaRo.U8.OrderCenter.Portal.FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                dt.ShowDialog();
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
            // The grid is reloaded on both paths, even when nothing was selected, and
            // CardFormFunc.bNeedRefresh is neither checked nor reset here.
            RefreshData();
        }

        /// <summary>
        /// 电子面单申请下载测试(债券单)
        /// </summary>
        private void GetWaybilltplpull()
        {

            string result = CloudController.GetWaybilltplpull();
            // The outcome is decided by a substring test on the raw response text. "200" is tested
            // first, so a response containing both "200" and "999" is treated as success. A
            // response containing neither is shown verbatim as an error.
            if (result.Contains("200"))//成功  
            {
                // On success the ResultMsg data member is displayed; on the failure branch below
                // its message member is displayed instead.
                ResultMsg resultMsg = (ResultMsg)JsonConvert.DeserializeObject(result, typeof(ResultMsg));

                DevTips.ShowMsg(resultMsg.data, DevTips.MsgType.提示);
            }
            else if (result.Contains("999")) //失败 999 
            {
                ResultMsg resultMsg = (ResultMsg)JsonConvert.DeserializeObject(result, typeof(ResultMsg));

                DevTips.ShowMsg(resultMsg.message, DevTips.MsgType.错误);
            }
            else
            {
                DevTips.ShowMsg(result, DevTips.MsgType.错误);
            }
        }
        /// <summary>
        /// 设置发货打印
        /// </summary>
        private void tradeShipPrintSet()
        {
            try
            {
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        /// <summary>
        /// 物流跟踪
        /// </summary>
        private void tradeLogisticTrace()
        {
            string id = string.Empty;
            long rowcount = 0;
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {

                // Selection is read straight from the selcol cell; "True" in any letter case and
                // "1" both count as checked.
                if (this.gridVch_list.GetRowCellValue(i, "selcol").ToString().ToLower() == "true" || this.gridVch_list.GetRowCellValue(i, "selcol").ToString() == "1")
                {
                    id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    if (!string.IsNullOrEmpty(id))
                    {
                        // Only the first checked row with a non-empty id is traced, and any
                        // further checked rows are ignored.
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(id))
            {
                DevTips.ShowMsg("请选择订单!", DevTips.MsgType.错误);
                return;
            }
            // GetTrackQuery returns the raw response text for the chosen order id. "200" anywhere
            // in it selects the deserialize path; any other text is shown as an error and the
            // dialog is not opened.
            string res = PubFuncYH.GetTrackQuery(id);
            TrackResult track = new TrackResult();
            try
            {
                // Deserialization and the nested track.data.trackdata access are inside the try,
                // so a malformed reply or a missing member ends as an error message rather than an
                // unhandled exception.
                if (res.Contains("200"))
                {
                    track = (TrackResult)JsonConvert.DeserializeObject(res, typeof(TrackResult));
                    // Success is carried as text and compared case-insensitively with "false". A
                    // failed lookup shows trackdata.Reason and returns before the tracking dialog
                    // opens.
                    if (track.data.trackdata.Success.ToLower() == "false")
                    {
                        DevTips.ShowMsg(track.data.trackdata.Reason, DevTips.MsgType.错误);
                        return;
                    }
                }
                else
                {
                    DevTips.ShowMsg(res, DevTips.MsgType.错误);
                    return;
                }
                // This line is reached only after a "200" reply whose Success is not "false", so
                // the dialog always gets the deserialized result, not the empty TrackResult
                // created above.
                FrmExpressTrack frm = new FrmExpressTrack(track);
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.错误);

            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcuts apply only to the 出库账单 and 全部订单 card types; on any other card type the key
            // goes straight to the base handler.
            if (this.enumCardType == enumCardType.出库账单)
            {
                // keyData holds the full chord, so Ctrl+A matches but Ctrl+Shift+A does not.
                switch (keyData)
                {
                    case Keys.Control | Keys.A:
                        itemEvent("tradeadd");
                        break;
                }
            }
            if (this.enumCardType == enumCardType.全部订单)
            {
                // Each Shift chord runs itemEvent with an action name. For example, Shift+F8 on
                // the all-orders card passes "remark" and Shift+W passes "logistictrace".
                switch (keyData)
                {
                    case Keys.Shift | Keys.F1:
                        itemEvent("bizaudit");
                        break;
                    case Keys.Shift | Keys.F2:
                        itemEvent("finaudit");
                        break;
                    case Keys.Shift | Keys.F3:
                        itemEvent("unaudit");
                        break;
                    case Keys.Shift | Keys.F4:
                        itemEvent("hold");
                        break;
                    case Keys.Shift | Keys.F5:
                        itemEvent("unhold");
                        break;
                    case Keys.Shift | Keys.F6:
                        itemEvent("unholdnew");
                        break;
                    case Keys.Shift | Keys.F7:
                        itemEvent("uploadcancel");
                        break;
                    case Keys.Shift | Keys.F8:
                        itemEvent("remark");
                        break;
                    case Keys.Shift | Keys.F9:
                        itemEvent("close");
                        break;
                    case Keys.Shift | Keys.F10:
                        itemEvent("open");
                        break;
                    case Keys.Shift | Keys.F11:
                        itemEvent("sfexpressreturninfo");
                        break;
                    case Keys.Shift | Keys.F12:
                        itemEvent("sfreturninfo");
                        break;
                    case Keys.Shift | Keys.W:
                        itemEvent("logistictrace");
                        break;
                    case Keys.Shift | Keys.S:
                        itemEvent("colset");
                        break;
                    case Keys.Shift | Keys.B:
                        itemEvent("expressdetails");
                        break;
                    case Keys.Shift | Keys.F:
                        itemEvent("shipdetails");
                        break;
                    case Keys.Shift | Keys.E:
                        itemEvent("savefile");
                        break;
                    default:
                        break;
                }
            }
            // The base result is returned even after a shortcut has run, so the key is not
            // consumed here and still gets the form's normal processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region 订单锁定解锁 //订单锁定解锁
        public void DoActionBefore()
        {
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            try
            {
                List<string> idList = new List<string>();
                for (int i = 0; i < this.gridVch_list.RowCount; i++)
                {
                    // ConvertToBoolean interprets the raw selcol cell value. Ids are not
                    // de-duplicated here, so a repeated id is passed to TradeLockAll more than
                    // once.
                    if (PubFuncVoucher.ConvertToBoolean(this.gridVch_list.GetRowCellValue(i, "selcol")))
                    {
                        string autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                        idList.Add(autoID);
                    }
                }
                TradeLocReturnInfo tradeLocReturn = new TradeLocReturnInfo();
                if (idList != null && idList.Count > 0)
                {
                    // TradeLockAll is called with false before the action; the result is held only
                    // in a local and does not affect the grid.
                    tradeLocReturn = TradeLockAll(idList, false);
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the log and not rethrown, so the caller continues
                // with its action even when this step fails.
                CommonMethod.WriteLogMsg.Write("订单锁定解锁动作前收集异常：" + ex.Message);
            }
        }

        /// <summary>
        /// 操作后的行记录//operate
        /// </summary>
        private Dictionary<string, string> DoActionAfter()
        {
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            Dictionary<string, string> dicLockInfo = new Dictionary<string, string>();

            try
            {

                List<string> idList = new List<string>();
                for (int i = 0; i < this.gridVch_list.RowCount; i++)
                {
                    if (PubFuncVoucher.ConvertToBoolean(this.gridVch_list.GetRowCellValue(i, "selcol")))
                    {

                        string autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                        idList.Add(autoID);
                    }
                }
                TradeLocReturnInfo tradeLocReturn = new TradeLocReturnInfo();
                if (idList != null && idList.Count > 0)
                {
                    // After the action, TradeLockAll is called with true. Its failSet lists the
                    // ids that could not be handled, and it is matched against every grid row
                    // below, not only the selected ones.
                    tradeLocReturn = TradeLockAll(idList, true);
                }
                for (int i = 0; i < this.gridVch_list.RowCount; i++)
                {
                    string autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    // Rows whose id is in failSet are unchecked and iSelectedRowCount is
                    // incremented once per such row. If an id appears on two rows, both are
                    // unchecked and the counter rises by 2.
                    if (tradeLocReturn.failSet != null && tradeLocReturn.failSet.Contains(autoID))
                    {
                        this.gridVch_list.SetRowCellValue(i, "selcol", false);
                        iSelectedRowCount++;
                    }
                }
                if (tradeLocReturn.failSet != null && tradeLocReturn.failSet.Count > 0)
                {
                    // The count shown is the size of failSet, i.e. distinct failed ids, which can
                    // differ from the number of rows unchecked above.
                    DevTips.ShowMsg("有" + tradeLocReturn.failSet.Count + "张单据锁定,请稍后重试！", DevTips.MsgType.提示);
                }
            }
            catch (Exception ex)
            {
                // As in DoActionBefore, exceptions are logged and swallowed; the caller still
                // receives the dictionary.
                CommonMethod.WriteLogMsg.Write("订单锁定异常：" + ex.Message);
            }
            return dicLockInfo;
        }
        #endregion

        /// <summary>
        /// Follows the same steps as the stock lookup action: selected ids are cached under a new
        /// GUID and the same stock-analysis page is opened with that key.
        /// </summary>
        private void webtest()
        {
            int rowC = 0;
            string vrid = string.Empty;
            List<string> autoIDList = new List<string>();
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i))
                {
                    rowC++;
                    string autoID = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    if (!autoIDList.Contains(autoID))
                    {
                        autoIDList.Add(autoID);
                    }
                }
            }
            if (rowC > 0)
            {
                string gUID = string.Empty;
                gUID = Guid.NewGuid().ToString("N");
                PubFuncYH.PostWriteCache(String.Join(",", autoIDList.ToArray()), gUID);
                Dictionary<string, object> parPas = new Dictionary<string, object>();
                parPas.Add("guidnew", gUID);
                CommonMethod.InvokeWebFrom invw = new CommonMethod.InvokeWebFrom(this, "查看存量", "/meta/voucherlist/ec_stockanalysisExtend", parPas);
                invw.ShowWebFrom();
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.错误);
            }
        }

        /// <summary>
        /// 顺丰丰桥打印
        /// </summary>
        private void sfexpressreturninfo()
        {
            int rowC = 0;
            string vrid = string.Empty;
            Dictionary<string, object> _param = new Dictionary<string, object>();
            Dictionary<string, object> dicPubts = new Dictionary<string, object>();
            // idList keeps the first occurrence of each id in selection order, and dicPubts pairs
            // each id with that row's pubts.
            var idList = new List<string>();
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i)) //选择
                {
                    rowC++;
                    string id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = this.gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    if (!idList.Contains(id))
                    {
                        idList.Add(id);
                        dicPubts.Add(id, pubts);
                    }
                }
            }

            // The request and the reload run only when at least one row is selected; the call
            // passes the comma-joined ids, the pubts map and null as the third argument.
            if (rowC > 0)
            {
                CommonMethod.CommonActionHttp commonActionHttp = new CommonMethod.CommonActionHttp();
                commonActionHttp.SfExpressReturnInfo(String.Join(",", idList.ToArray()), dicPubts, null);
                // The grid is reloaded right after SfExpressReturnInfo returns, without checking a
                // refresh flag.
                RefreshData();
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.错误);
            }
        }

        /// <summary>
        /// 顺丰物流运单
        /// </summary>
        private void sfreturninfo()
        {
            int rowC = 0;
            string vrid = string.Empty;
            Dictionary<string, object> _param = new Dictionary<string, object>();
            Dictionary<string, object> dicPubts = new Dictionary<string, object>();
            this.gridVch_list.CloseEditor();
            this.gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {

                if (IsRowSelected(i)) //选择
                {
                    rowC++;
                    string id = this.gridVch_list.GetRowCellValue(i, "id").ToString();
                    string pubts = this.gridVch_list.GetRowCellValue(i, "pubts").ToString();
                    // cshipcode is read per row; _param maps each order id to its shipping code.
                    string cshipcode = this.gridVch_list.GetRowCellValue(i, "cshipcode").ToString();
                    //因为发送了多个打印单号所以允许出现重复的物流单号
                    if (!_param.ContainsKey(id))
                    {
                        // Keys are order ids, so orders 1 and 2 that share shipping code X both
                        // reach the request, as {1:X, 2:X}, while a repeated id keeps only its
                        // first row's values.
                        _param.Add(id, cshipcode);
                        dicPubts.Add(id, pubts);
                    }
                }
            }
            if (rowC > 0)
            {
                CommonMethod.CommonActionHttp commonActionHttp = new CommonMethod.CommonActionHttp();
                // _param supplies the shipping code per order and dicPubts the matching pubts;
                // null is passed as the third argument and the grid is reloaded after the call.
                commonActionHttp.SfReturnInfo(_param, dicPubts, null);
                RefreshData();
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.错误);
            }
        }
    }
}
