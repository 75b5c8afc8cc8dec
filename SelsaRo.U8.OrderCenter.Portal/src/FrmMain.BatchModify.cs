/*
 * Batch-edit, hold and save handlers for the main order list grid; each reads ticked rows from
 * gridVch_list and posts their ids with their pubts values. tradeBatModHead makes two passes over
 * the selection: the first checks status and collects shop ids, the second gathers ids, opens
 * frmBatchModify once, and turns its changes into one JSON payload. That payload is posted in
 * groups of ConstClass.groupReqNum on background tasks behind a wait dialog, and tradeHold follows
 * the same pattern after FrmHoldReason gives a reason. Frm_eventSaveClicked picks its save path by
 * enumListType: it either posts through PostData and reads the shared _postResult and _postErr, or
 * hands getGroups() batches of partPubtsDic to ThreadPoolInvoke.
 */
using DevExpress.XtraGrid.Columns;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Threading.Tasks;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        #region


        /// <summary>
        /// Runs a header batch edit on the ticked orders. The first pass validates and gathers shop
        /// ids, and the second builds the id list and shows the dialog at the first qualifying row.
        /// The JSON built from the dialog is reused for every group posted. After the last group it
        /// shows the combined message and reloads the list.
        /// </summary>
        private void tradeBatModHead()
        {
            try
            {
                // Batch edit is allowed only for the four named list forms or the 处理中心已处理列表 card
                // type. Anything else warns and returns before the grid is read.
                if (Name != "UnApprovedDoc" && Name != "UnShippedDoc" && Name != "PrintDoc" && Name != "PostDoc" 
                    && enumCardType != SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.处理中心已处理列表)
                {
                    DevTips.ShowMsg("该状态下不允许批改！", DevTips.MsgType.Warning);
                    return;
                }
                string _isBizAudited = String.Empty;
                string isBizAuditedTrue = String.Empty;
                int RowSelectCount = 0;  //勾选条数
                int RowSelectIsChecked = 0;  //业务审核是否勾选
                int RowSelectNotChecked = 0;  //业务审核是否勾选
                // Stays true until the dialog's changes are serialized, so the dialog opens at
                // most once per successful run.
                bool isSelectAll = true;
                string iflg = string.Empty;  //判断是否为审核状态
                List<string> ids = new List<string>();
                Dictionary<string, string> partParam = new Dictionary<string, string>();
                List<string> lstShopId = new List<string>();
                CommonMethod.CommonActionHttp comnonAction = new CommonMethod.CommonActionHttp();
                // Counts the posted groups. It is also the number shown in the wait dialog and
                // decides whether a summary and refresh follow.
                int idGroups = 0;//group请求次数
                string postJsonStr = string.Empty; //批改报头表体表达式拼装的json传递参数
                // Committing the open cell editor and the current row first makes GetRowCellValue
                // and IsRowSelected see a value or tick the user has just changed.
                gridVch_list.CloseEditor();
                gridVch_list.UpdateCurrentRow();
                // The first pass only validates and collects distinct shop ids for the dialog. No
                // id is queued here, so an invalid selection stops before any dialog or post.
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {
                        RowSelectCount++;
                        // These audited and unaudited counts later decide the header type for the
                        // OMS挂起单 card. They are added to in both passes, but only whether each
                        // count is zero is checked.
                        bool isChecked = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "isbizaudited").ToString());
                        string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                        if (isChecked) RowSelectIsChecked++; else RowSelectNotChecked++;
                        if (_isBizAudited == "1" || _isBizAudited.ToLower() == "true")
                        {
                            continue;
                        }
                        string gridShopId = gridVch_list.GetRowCellValue(i, "cShopID").ToString();
                        if (!lstShopId.Contains(gridShopId))
                        {
                            lstShopId.Add(gridShopId);
                        }
                        // For the processed list, the first selected row's status is stored in
                        // iflg, and every later row must have that same status. For example,
                        // statuses unapprove, unapprove, finapprove stop at the third row with a
                        // warning.
                        if(enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.处理中心已处理列表)
                        {
                            string statusFiledName = "sys_Status";
                            string Status = string.Empty;
                            if (listTable != null && listTable.Rows.Count > 0 && listTable.Columns.Contains(statusFiledName))
                            {
                                if (listTable.Rows[i][statusFiledName] != null)
                                {
                                    // The status is looked up by id in listTable, not by grid
                                    // position, so grid sorting does not change which row's status
                                    // is compared.
                                    DataRow[] curRow = listTable.Select("id='" + id + "'");
                                    if (curRow != null && curRow.Length > 0)
                                    {
                                        Status = curRow[0][statusFiledName].ToString();
                                    }
                                    if (RowSelectCount == 1)
                                    {
                                        iflg = Status;
                                    }
                                    // Only unapprove and finapprove are accepted. Any other value
                                    // aborts, including the empty string left when no listTable
                                    // row matches the id.
                                    if (Status == "unapprove" || Status == "finapprove")
                                    {
                                        if (iflg != Status)
                                        {
                                            DevTips.ShowMsg("请选择待审核或待发货的一种类型单据进行操作！", DevTips.MsgType.Warning);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        DevTips.ShowMsg("请选择待审核或待发货的一种类型单据进行操作！", DevTips.MsgType.Warning);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                // The second pass builds ids and partParam, which maps id to pubts. The Contains
                // check keeps an id from being queued twice, which would otherwise make
                // partParam.Add throw on a duplicate key.
                for (int i = 0; i < gridVch_list.RowCount; i++)
                {
                    if (IsRowSelected(i))
                    {
                        RowSelectCount++;
                        bool isChecked = PubFuncVoucher.ConvertToBoolean(gridVch_list.GetRowCellValue(i, "isbizaudited").ToString());
                        if (isChecked) RowSelectIsChecked++; else RowSelectNotChecked++;
                        if (_isBizAudited == "1" || _isBizAudited.ToLower() == "true")
                        {
                            continue;
                        }
                        string id = gridVch_list.GetRowCellValue(i, "id").ToString();
                        string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        if (!ids.Contains(id))
                        {
                            // On the processed list, only rows whose status is unapprove or
                            // finapprove are queued. Other list types queue every selected row.
                            if (enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.处理中心已处理列表)
                            {
                                string statusFiledName = "sys_Status";
                                string Status = string.Empty;
                                if (listTable != null && listTable.Rows.Count > 0 && listTable.Columns.Contains(statusFiledName))
                                {
                                    if (listTable.Rows[i][statusFiledName] != null)
                                    {
                                        DataRow[] curRow = listTable.Select("id='" + id + "'");
                                        if (curRow != null && curRow.Length > 0)
                                        {
                                            Status = curRow[0][statusFiledName].ToString();
                                        }
                                        if (RowSelectCount == 1)
                                        {
                                            iflg = Status;
                                        }
                                        if (Status == "unapprove" || Status == "finapprove")
                                        {
                                            if (iflg != Status)
                                            {
                                                DevTips.ShowMsg("请选择待审核或待发货的一种类型单据进行操作！", DevTips.MsgType.Warning);
                                                frmModifyIsCancel = false;
                                                return;
                                            }
                                            ids.Add(id);
                                            partParam.Add(id, pubts);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ids.Add(id);
                                partParam.Add(id, pubts);
                            }
                            // If the dialog raised its cancel event, frmModifyIsCancel is already
                            // true when the next row reaches here, so the run ends without
                            // posting. The flag is cleared first so the next run starts fresh.
                            if (isSelectAll)
                            {
                                if (frmModifyIsCancel)
                                {
                                    frmModifyIsCancel = false;
                                    return;
                                }
                                frmModifyIsCancel = false;
                                // A new dialog is built each time. Its cancel event writes back
                                // into frmModifyIsCancel through FrmModify_eventFrmIsCancel.
                                frmBatchModify frmModify = new frmBatchModify();
                                frmModify.shopIds = lstShopId;
                                frmModify.eventFrmIsCancel += FrmModify_eventFrmIsCancel;
                                // HeadId tells the dialog which field set to offer. For example, a
                                // processed list whose first status is finapprove gets "unship",
                                // and unapprove or anything else gets "head".
                                if (enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.处理中心已处理列表)
                                {
                                    if (iflg == "finapprove")
                                    {
                                        frmModify.HeadId = "unship"; 
                                    }
                                    else if (iflg == "unapprove")
                                    {
                                        frmModify.HeadId = "head";
                                    }
                                    else
                                    {
                                        frmModify.HeadId = "head";
                                    }
                                }
                                else
                                {
                                    if (Name == "UnShippedDoc" || (Name == "UnApprovedDoc" && enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.处理中心未处理列表))
                                    {
                                        frmModify.HeadId = "unship";
                                    }
                                    else if (Name == "PrintDoc")
                                    {
                                        frmModify.HeadId = "print";
                                    }
                                    else if (Name == "PostDoc")
                                    {
                                        frmModify.HeadId = "tradepost";
                                    }
                                    else if (enumCardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.OMS挂起单)
                                    {
                                        // Because the first pass already counted every ticked row,
                                        // this check covers the whole selection. All unaudited
                                        // gives "head", all audited gives "print", and a mix warns
                                        // and stops.
                                        if (RowSelectIsChecked == 0)
                                        {
                                            frmModify.HeadId = "head";
                                        }
                                        else if (RowSelectNotChecked == 0)
                                        {
                                            frmModify.HeadId = "print";
                                        }
                                        else
                                        {
                                            DevTips.ShowMsg("进行批改时，请确保选择的订单全部是待审核或者待发货!", DevTips.MsgType.Warning);
                                            return;
                                        }
                                    }
                                }
                                frmModify.iFlag = 0;
                                frmModify.ShowDialog();
                                // bClose is true only when the user confirmed the dialog.
                                // Otherwise isSelectAll stays true and the dialog can reopen at
                                // the next selected row.
                                if (frmModify.bClose)
                                {
                                    SelsaRo.U8.OrderCenter.OmsDevRef.RefData.shopIds = null;
                                    Dictionary<string, string> headDic = new Dictionary<string, string>();
                                    Dictionary<string, string> boyDic = new Dictionary<string, string>();
                                    AddressInfo address = new AddressInfo();
                                    address = frmModify.addressInfo;
                                    // The "blankId" district from the dialog is turned into an
                                    // empty id and name before the address is serialized.
                                    if (address.districtId == "blankId")
                                    {
                                        address.districtId = string.Empty;
                                        address.districtName = string.Empty;
                                    }
                                    headDic = frmModify.GetHeaDictionary();
                                    boyDic = frmModify.GetBoyDictionary();
                                    // An address counts as a change only when both stateId and
                                    // cityId are set. So empty head and body dictionaries with a
                                    // missing state or city mean nothing to post.
                                    if (headDic.Keys.Count == 0 && boyDic.Keys.Count == 0 && (string.IsNullOrEmpty(address.stateId)
                                        || string.IsNullOrEmpty(address.cityId)))
                                    {
                                        DevTips.ShowMsg("未做任何更改！");
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The address is serialized to a string first and then
                                            // placed inside BatchModify, so the payload carries
                                            // addressInfo as a JSON string nested in the outer
                                            // JSON.
                                            BatchModify pramModel = new BatchModify();
                                            pramModel.head = headDic;
                                            pramModel.body = boyDic;
                                            pramModel.addressInfo = JsonConvert.SerializeObject(address);
                                            postJsonStr = JsonConvert.SerializeObject(pramModel);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception(ex.Message);
                                        }
                                        finally
                                        {
                                            // This runs in finally, so even if serialization
                                            // throws, the dialog is not offered again for the rest
                                            // of the loop.
                                            isSelectAll = false;
                                        }
                                    }
                                }
                            }
                            // Once the queue reaches the group size, a group is posted. With a
                            // size of 50, for example, 120 queued ids post at 50 and 100 here, and
                            // the remaining 20 post after the loop.
                            if (ids.Count >= ConstClass.groupReqNum)
                            {
                                // With no payload, because the dialog was closed or nothing
                                // changed, the method returns without posting anything.
                                if (string.IsNullOrEmpty(postJsonStr))
                                {
                                    return;
                                }
                                idGroups++;
                                string idsStr = string.Join(",", ids.ToArray());
                                // The post runs on a pool thread that captures the shared ids and
                                // partParam lists. It clears both after posting and closes the
                                // wait dialog opened just below.
                                Task.Run(() =>
                                {
                                    comnonAction.PostTradeBatchModify(idsStr, "tradebatchmodify", postJsonStr, partParam);
                                    ids.Clear();
                                    partParam.Clear();
                                    CloseWaitDailog(true);
                                });
                                ShowWaitDialog(idGroups.ToString(),true);
                            }
                        }
                    }
                }
                // Posts the ids still queued below the group size. The cancel flag is reset so the
                // next batch edit does not stop at its first row.
                if (ids.Count > 0)
                {
                    frmModifyIsCancel = false;
                    if (string.IsNullOrEmpty(postJsonStr))
                    {
                        return;
                    }
                    idGroups++;
                    string idsStr = string.Join(",", ids.ToArray());
                    Task.Run(() =>
                    {
                        comnonAction.PostTradeBatchModify(idsStr, "tradebatchmodify", postJsonStr, partParam);
                        ids.Clear();
                        partParam.Clear();
                        CloseWaitDailog(true);
                    });
                    ShowWaitDialog(idGroups.ToString(),true);
                }
                // comnonAction is shared by every group, so GetMsgPop reports across all posts
                // before the grid is reloaded.
                if (idGroups > 0)
                {
                    DevTips.ShowMsg(comnonAction.GetMsgPop());
                    RefreshData();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a serialization error rethrown with its message, ends
                // the run in a warning box.
                DevTips.ShowMsgBox(ex.Message, "电商通", DevTips.MsgType.Warning);
            }
        }
        /// <summary>
        /// Handles the dialog's cancel event. The flag it sets is checked by tradeBatModHead at its
        /// next selected row.
        /// </summary>
        private void FrmModify_eventFrmIsCancel(bool isCancel)
        {
            frmModifyIsCancel = isCancel;
        }

        /// <summary>
        /// This body menu item runs the header batch edit, tradeBatModHead.
        /// </summary>
        private void MenuBatModBody_Click_1(object sender, EventArgs e)
        {
            tradeBatModHead();
        }
        //批改表体
        private void tradeBatModBody()
        {
            // Collects ticked rows by autoID together with their utfs value, then applies one SET
            // list from the dialog to all of them in a single post.
            string id = "";
            string oriUrl_batchmod = "";
            Dictionary<string, string> dicIds = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    id = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    oriUrl_batchmod = gridVch_list.GetRowCellValue(i, "utfs").ToString();    //以此字段作为电商类型             
                    string ibizaudited = gridVch_list.GetRowCellValue(i, "cBizAuditer").ToString();
                    // Any selected row with a non-empty cBizAuditer stops the whole batch before
                    // the dialog opens.
                    if (!string.IsNullOrEmpty(ibizaudited))
                    {
                        MessageBox.Show("该状态下不允许批改！");
                        return;
                    }
                    // If an autoID appears twice, the first row's utfs is kept.
                    if (!dicIds.ContainsKey(id))
                    {
                        dicIds.Add(id, oriUrl_batchmod);
                    }
                }
            }
            if (dicIds.Count > 0)
            {
                frmBatchModify frmBatModBody = new frmBatchModify();
                frmBatModBody.iFlag = 1;//表体
                frmBatModBody.ShowDialog();
                string sqlStr = "";
                if (frmBatModBody.bClose)
                {
                    string strItems = frmBatModBody.GetSetSql();
                    // GetSetSql returns a comma-terminated list, and its last character is cut
                    // off. For example, "a=1,b=2," becomes "a=1,b=2", while an empty result or a
                    // lone comma returns without posting.
                    if (strItems == "" || strItems == ",") return;
                    sqlStr = strItems.Substring(0, strItems.Length - 1);

                    if (sqlStr == "") return;

                    // postUrl is a shared field that is set just before PostData is called.
                    postUrl = oriUrl + "/trade/BatchModOrder";
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    datas.Add("AutoidUtfsDic", dicIds);
                    datas.Add("SessionKey", PubFuncYH.SessionId);
                    datas.Add("UpdateStr", sqlStr);
                    string strPostData = JsonConvert.SerializeObject(datas);
                    PostData(strPostData, convertType.toString);
                    // ReturnInfo reports from the _postResult and _postErr fields filled by the
                    // PostData call above.
                    ReturnInfo(_postResult, _postErr, "批改成功!", "批改失败:", false, true);
                }
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        private bool isHasRefundHold()
        {
            // Returns false early only when listTable exists and has no iholdtype column.
            // Otherwise it returns true as soon as any ticked row has iholdtype "1".
            if (listTable != null && !listTable.Columns.Contains("iholdtype"))
                return false;
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    string iholdtype = gridVch_list.GetRowCellValue(i, "iholdtype").ToString();
                    if (iholdtype == "1")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        private void tradeHold()
        {
            string _id = "";
            string _tid = "";
            string _pubts = "";
            int RowSelectCount = 0;
            bool isSelectAll = true;
            int idGroups = 0;
            string _cshipcode = string.Empty;
            List<string> ids = new List<string>();
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            SelsaRo.U8.OrderCenter.Portal.CommonMethod.CommonActionHttp comnonAction = new SelsaRo.U8.OrderCenter.Portal.CommonMethod.CommonActionHttp();
            Dictionary<string, object> reserveDic = new Dictionary<string, object>();
            List<string> receiveCodes = new List<string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            // Builds the hold list. Rows with no ship code are always queued, but among rows that
            // share a ship code only the first is queued. For example, A(X), B(X), C(none) queues
            // A and C.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    RowSelectCount++;
                    _id = gridVch_list.GetRowCellValue(i, "id").ToString();
                    _tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                    _pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();

                    string gridShipCode = string.Empty;
                    // The ship code comes from GetFieldValue by id, not from a grid cell.
                    gridShipCode = GetFieldValue(_id, "cshipcode");
                    if (string.IsNullOrEmpty(gridShipCode))
                    {
                        ids.Add(_id);
                        partParam.Add(_id, _pubts);
                    }
                    else
                    {
                        if (!receiveCodes.Contains(gridShipCode))
                        {
                            ids.Add(_id);
                            partParam.Add(_id, _pubts);
                            receiveCodes.Add(gridShipCode);
                        }
                    }
                    // The reason dialog opens at the first selected row. If it is not confirmed,
                    // the method returns before any post; if confirmed, the reason is stored once
                    // under "data" and sent with every group.
                    if (isSelectAll)
                    {
                        FrmHoldReason frmAgent = new FrmHoldReason();
                        frmAgent.oriUrl = oriUrl;
                        frmAgent.bFlag = "挂起";
                        frmAgent.ShowDialog();
                        if (frmAgent.bclosed)
                        {
                            string strAgentID = string.Join(",", ids.ToArray());
                            Dictionary<string, string> dicHead = new Dictionary<string, string>();
                            dicHead.Add("cHoldReason", frmAgent.Result);
                            reserveDic.Add("data", dicHead);
                        }
                        else
                        {
                            return;
                        }
                        isSelectAll = false;
                    }
                    // Full groups are posted on a pool thread that clears the shared ids and
                    // partParam after its request.
                    if (ids.Count >= ConstClass.groupReqNum)
                    {
                        idGroups++;
                        Task.Run(() =>
                        {
                            comnonAction.RequestHttpActionMethod("tradehold", ids, partParam, reserveDic);
                            ids.Clear();
                            partParam.Clear();
                            CloseWaitDailog(true);
                        });
                        ShowWaitDialog(idGroups.ToString(), true);
                    }
                }
            }
            // If nothing is ticked, the method only warns. Otherwise the leftover ids are posted,
            // and the shared comnonAction message and a refresh follow.
            if (RowSelectCount <= 0)
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Warning);
            }
            else
            {
                if (ids.Count > 0)
                {
                    idGroups++;
                    Task.Run(() =>
                    {
                        comnonAction.RequestHttpActionMethod("tradehold", ids, partParam, reserveDic);
                        CloseWaitDailog(true);
                    });
                    ShowWaitDialog(idGroups.ToString(), true);
                }
                if (idGroups > 0)
                {
                    DevTips.ShowMsg(comnonAction.GetMsgPop());
                    RefreshData();//刷新
                }
            }
        }
        /// <summary>
        /// 赠品分组
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, Dictionary<string, string>> getGroups()
        {
            // Splits partPubtsDic into numbered batches of groupReqNum_ReGift, with keys "1", "2"
            // and so on. With a size of 2 and ids a to e, the result is "1":{a,b}, "2":{c,d},
            // "3":{e}. Each batch is deep-copied because partParam is cleared and reused after
            // every batch.
            Dictionary<string, string> partParam = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> dicDics = new Dictionary<string, Dictionary<string, string>>();
            int idGroups = 0;
            List<string> ids = new List<string>();
            foreach (string id in partPubtsDic.Keys)
            {
                if (!ids.Contains(id))
                {
                    ids.Add(id);
                    partParam.Add(id, partPubtsDic[id]);
                }
                if (ids.Count >= ConstClass.groupReqNum_ReGift)
                {
                    idGroups++;
                    dicDics.Add(idGroups.ToString(), CommonCls.CommonMethod.ComMethod.DeepCopy(partParam));
                    partParam.Clear();
                    ids.Clear();
                }
            }
            if (ids.Count > 0)
            {
                idGroups++;
                dicDics.Add(idGroups.ToString(), CommonCls.CommonMethod.ComMethod.DeepCopy(partParam));
            }
            return dicDics;
        }
        #region 发送批量修改api
        private void HttpPostByGroup(string saveJson, EnumListType enumtype, Dictionary<string, object> externalDic)
        {}
        #endregion


        /// <summary>
        /// Handles the child form's save for the current list type. Each type validates its own
        /// input and sets bSuccess to false on failure. The final catch shows the exception
        /// message and sets bSuccess to false.
        /// </summary>
        private void Frm_eventSaveClicked(string saveJson, string strFilter, string strParaXML, ref bool bSuccess)
        {
            try
            {
                #region 赠品保存
                // Only one of these independent sections matches, since enumListType holds a
                // single value.
                if (enumListType == EnumListType.赠品调整)
                {
                    string _saveJson1 = saveJson;
                    if (_saveJson1 == "")
                    {
                        DevTips.ShowMsg("未传入合法表格!");
                        bSuccess = false;
                        return;
                    }            
                    Dictionary<string, object> dicParms = new Dictionary<string, object>();
                    // The full saveJson goes as "data" alongside every batch, and getGroups splits
                    // only the id and pubts pairs. Results arrive through
                    // ThreadPoolInvoke_EventThreadPoolEndResult, so bSuccess is not changed here
                    // after the start.
                    dicParms.Add("data", saveJson);
                    CommonMethod.ThreadPoolInvoke invokeService = new CommonMethod.ThreadPoolInvoke();
                    invokeService.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    invokeService.InitStartThreadPool(ServiceIdEnum.PostGiftAdjust, getGroups(), dicParms);      
                }
                #endregion
                #region tradeeditbody
                if (enumListType == EnumListType.商品调整)
                {                              
                    string _saveJson1 = saveJson;
                    if (_saveJson1 == "")
                    {
                        DevTips.ShowMsg("未传入合法表格!", DevTips.MsgType.Warning);
                        bSuccess = false;
                        return;
                    }            
                    Dictionary<string, object> dicParms = new Dictionary<string, object>();
                    // This mirrors the gift path but uses the goods service id. The same grouped
                    // ids and the same whole "data" payload are sent.
                    dicParms.Add("data", saveJson);                      
                    CommonMethod.ThreadPoolInvoke invokeService = new CommonMethod.ThreadPoolInvoke();
                    invokeService.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    invokeService.InitStartThreadPool(ServiceIdEnum.PostGoodsAdjust, getGroups(), dicParms);
                }
                #endregion
                #region 子件明细保存
                if (enumListType == EnumListType.子件明细)
                {

                    string _saveJson1 = saveJson;
                    if (_saveJson1 == "")
                    {
                        MessageBox.Show("未传入合法表格!");
                        bSuccess = false;
                        return;
                    }
                    postUrl = oriUrl + "/trade/SavePtoSub";
                    Dictionary<string, object> datas = new Dictionary<string, object>();
                    // Each table in the saved DataSet is added to the posted object under its own
                    // TableName.
                    DataSet ds = JsonConvert.DeserializeObject<DataSet>(_saveJson1);
                    foreach (DataTable tb in ds.Tables)
                    {
                       
                            datas.Add(tb.TableName, tb);
                    }
                    string _saveJson = JsonConvert.SerializeObject(datas);
                    PostData(_saveJson, convertType.toString);
                    // Only the exact string "success" counts as saved. Anything else sets bSuccess
                    // to false and shows _postErr when it is present.
                    if (_postResult != null && _postResult.ToString() == "success")
                    {
                        MessageBox.Show("子件明细保存成功");
                    }
                    else
                    {
                        if (_postErr != null)
                        {
                            MessageBox.Show("子件明细保存失败:" + _postErr);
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
                if (enumListType == EnumListType.手工拆单)
                {

                    // Manual split needs a non-empty newList. The server's insertIds replace
                    // InsertIds only when some come back, so an empty reply leaves the earlier
                    // list untouched.
                    if (newList == null || newList.Count <= 0)
                    {
                        DevTips.ShowMsg("未传入合法表格!", DevTips.MsgType.Warning);
                        bSuccess = false;
                        return;
                    }
                    CommonMethod.CommonActionHttp common = new CommonMethod.CommonActionHttp();
                    common.PostChaiDanData(_ids, saveJson, partPubtsDic);
                    if (common.insertIds != null && common.insertIds.Count > 0)
                    {
                        InsertIds.Clear();
                        InsertIds.AddRange(common.insertIds);
                    }
                    DevTips.ShowMsg(common.GetMsgPop());
                }
                #endregion
                #region 批量拆单
                if (enumListType == EnumListType.批量拆单)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(strParaXML);
                    XmlElement node = null;
                    node = xmlDoc.DocumentElement;//获取指定节点

                    XmlNode cNode = null;
                    // Assumes strParaXML has a root element with a splitstyle child. If the node
                    // is missing, InnerText throws, and the catch below reports it.
                    cNode = node.SelectSingleNode("splitstyle");
                    string splitstyle = cNode.InnerText;
                    if (splitstyle == "")
                    {
                        DevTips.ShowMsg("请选择拆单类型!", DevTips.MsgType.Warning);
                        bSuccess = false;
                        return;
                    }
                    // Only style "1" needs newDictionary to be filled before posting.
                    if (splitstyle == "1")//手工拆单
                    {
                        if (newDictionary == null || !(newDictionary.Count > 0))
                        {
                            DevTips.ShowMsg("未传入合法表格!", DevTips.MsgType.Warning);
                            bSuccess = false;
                            return;
                        }
                    }
                    // Maps "0" to bygoods and "1" to bycount. Any other value passes through
                    // unchanged as the type.
                    switch (splitstyle)
                    {
                        case "0":
                            splitstyle = "bygoods";
                            break;
                        case "1":
                            splitstyle = "bycount";
                            break;
                    }
                    Dictionary<string, object> dicParms = new Dictionary<string, object>();
                    dicParms.Add("type", splitstyle);
                    dicParms.Add("data", saveJson);
                    CommonMethod.ThreadPoolInvoke invokeService = new CommonMethod.ThreadPoolInvoke();
                    invokeService.EventThreadPoolEndResult += ThreadPoolInvoke_EventThreadPoolEndResult;
                    invokeService.InitStartThreadPool(ServiceIdEnum.PostSplitByLarge, getGroups(), dicParms);
                }
                #endregion
                #region 手工合并
                if (enumListType == EnumListType.手工合并)
                {
                    // An empty newString means no main order was picked. Otherwise
                    // PostMergeByHandData returns error text, which ShowtransMsg displays.
                    if (newString == "")
                    {
                        DevTips.ShowMsg("手工合并失败:订单不存在或未勾选主订单");
                        bSuccess = false;
                        return;
                    }
                    string strError = PubFuncYH.PostMergeByHandData(saveJson, partPubtsDic);
                    ShowtransMsg(strError);
                }
                #endregion
            }
            catch (Exception ex)
            {
                DevTips.ShowMsgBox(ex.Message, "电商通", DevTips.MsgType.Warning);
                bSuccess = false;
            }
        }

        /// <summary>
        /// Asks the server to assign batch numbers to an order's lines. dt is always returned
        /// empty, and bFillDataSource reports whether the call succeeded.
        /// </summary>
        private void Frm_eventSpecifyBatch(long parentId, out DataTable dt, ref bool bFillDataSource)
        {
            dt = new DataTable();
            // The check rejects an id of zero.
            if (parentId.ToString() == "" || parentId.ToString() == "0")
            {
                MessageBox.Show("未传入合法表头id");
                bFillDataSource = false;
                return;
            }

            //调用OMS指定批号方法
            postUrl = oriUrl + "/trade/AutoMakePosition4Line";
            Dictionary<string, object> datas = new Dictionary<string, object>();
            // The order id is sent as AutoidStr with IDType "Order". The position handler uses the
            // same URL with an autoID key instead.
            datas.Add("AutoidStr", parentId.ToString());
            datas.Add("IDType", "Order");
            datas.Add("SessionKey", SelsaRo.U8.OrderCenter.Portal.PubFuncYH.SessionId);
            string _post = JsonConvert.SerializeObject(datas);
            PostData(_post, convertType.toBoolean);
            // A refused or failed call leaves _postResult null, which counts as not done.
            bool bSucc = _postResult != null && (bool)_postResult;
            if (!bSucc)
            {
                MessageBox.Show("指定批号失败: " + _postErr);
                bFillDataSource = false;
            }
            else
            {
                bFillDataSource = true;
            }
        }

        /// <summary>
        /// Sends a single line's autoID for automatic assignment. Success means the reply string
        /// equals "success".
        /// </summary>
        private void Frm_eventSpecifyPosition(long autoId, out DataTable dt, ref bool bFillDataSource)
        {
            dt = new DataTable();
            if (autoId.ToString() == "" || autoId.ToString() == "0")
            {
                MessageBox.Show("未传入合法表头id");
                bFillDataSource = false;
                return;
            }
            //调用OMS自动指定方法
            postUrl = oriUrl + "/trade/AutoMakePosition4Line";
            Dictionary<string, object> datas = new Dictionary<string, object>();
            datas.Add("autoID", autoId.ToString());
            datas.Add("SessionKey", SelsaRo.U8.OrderCenter.Portal.PubFuncYH.SessionId);
            string _post = JsonConvert.SerializeObject(datas);
            PostData(_post, convertType.toString);
            // A null _postResult casts to a null string, which does not equal "success", so a
            // failed call is reported as failed.
            string _postResult1 = (string)_postResult;
            if (_postResult1 != "success")
            {
                MessageBox.Show("自动指定失败: " + _postErr);
                bFillDataSource = false;
            }
            else
            {
                bFillDataSource = true;
            }
        }
       
        #endregion
        #region 保存布局
        private void SaveLayout()
        {
            string cusLayoutPatch = PubFuncYH.StartupPath + "/SelectFieldInfo/cus_layout.xml";
        }

        private void LoadLayout(bool breset)
        {
            if (breset)
            {
                string defLayoutPatch = PubFuncYH.StartupPath + "/SelectFieldInfo/def_layout.xml";
                try
                {
                }
                catch
                {
                }
            }
            else
            {
                string cusLayoutPatch = PubFuncYH.StartupPath + "/SelectFieldInfo/cus_layout.xml";
                try
                {
                }
                catch
                {
                }
            }
        }

        private void barbtnsavelayout_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            SaveLayout();
        }

        private void barbtnresetlayout_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            LoadLayout(true);
        }

        private void MenuLock_Click(object sender, EventArgs e)
        {
            // PageTaskApply is treated as successful when it returns an empty string. Any other
            // text is shown to the user.
            string strError = PubFuncYH.PageTaskApply("EB102104", oriUrl);
            if (strError != "")
            {
                MessageBox.Show(strError);
            }
        }

        private void MenuUnLock_Click(object sender, EventArgs e)
        {
            // This sends the same task code as the lock handler.
            string strError = PubFuncYH.PageTaskApply("EB102104", oriUrl);
            if (strError != "")
            {
                MessageBox.Show(strError);
            }
        }

        private void MenuUnShipLot_Click(object sender, EventArgs e)
        {
            // Any non-empty return from PageTaskApply is shown as the error.
            string strError = PubFuncYH.PageTaskApply("EB102077", oriUrl);
            if (strError != "")
            {
                MessageBox.Show(strError);
            }
        }

        private void MenuAutoBatch_Click(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
