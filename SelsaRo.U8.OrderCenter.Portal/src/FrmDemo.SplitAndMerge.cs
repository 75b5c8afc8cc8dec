/*
 * Handles the order-list actions on the portal form's grid: gift adjustment, item adjustment,
 * manual split, batch split, manual merge and delete. Each trade* action reads the ticked rows of
 * gridVch_list, collects their autoID values into the shared tmppara field and a bracketed id
 * list, and stores the action in this.enumListType. It then opens a FrmSimpleList dialog wired to
 * Frm_eventSaveCheck and Frm_eventSaveClicked, and reloads the grid afterwards when
 * CardFormFunc.bNeedRefresh has been set. Frm_eventSaveCheck validates the dialog's rows for that
 * stored action and leaves its results in the form fields newList, newString and newDictionary.
 * Server requests set _postUrl, call PostData, and then read the reply back from _postResult and
 * _postErr.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraNavBar;
using DevExpress.XtraTab;
using Microsoft.Win32;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraGrid.Views.Base;
using System.Xml;
using Encoding = System.Text.Encoding;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;


namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        /// <summary>
        /// Asks the server to fill in positions for the lines of one header by posting autoID and
        /// SessionKey to /trade/AutoMakePosition4Line. bFillDataSource tells the caller whether to
        /// reload, and it is true only when the reply string is exactly "success". dt is always
        /// handed back as a new empty table, whether or not the request succeeds.
        /// </summary>
        private void Frm_eventSpecifyPosition(long autoId, out DataTable dt, ref bool bFillDataSource)
        {
            dt = new DataTable();
            // An id of 0 counts as no header. In that case the message is shown, bFillDataSource
            // is set to false, and no request is sent.
            if (autoId.ToString() == "" || autoId.ToString() == "0")
            {
                MessageBox.Show("未传入合法表头id");
                bFillDataSource = false;
            }
            else
            {
                // PostData takes its target from _postUrl, so the field must be set before every
                // call. Each action builds the full URL from the unchanged base _oriUrl.
                _postUrl = _oriUrl + "/trade/AutoMakePosition4Line";
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("autoID", autoId.ToString());
                dic.Add("SessionKey", PubFuncYH.SessionId);
                string postData = JsonConvert.SerializeObject(dic);
                // convertType.toString makes the reply come back in _postResult as a string. When
                // it is not "success", the text in _postErr goes into the failure message.
                PostData(postData, convertType.toString);
                string recMsg = (string)_postResult;
                if (recMsg != "success")
                {
                    MessageBox.Show("自动指定失败: " + _postErr.ToString());
                    bFillDataSource = false;
                }
                else
                {
                    bFillDataSource = true;
                }
            }
        }

        /// <summary>
        /// Saves ship detail changes. saveJson must hold a JSON DataSet. Only tables named
        /// Modified, Deleted or Added are forwarded, each under its own table name, together with
        /// SessionKey. Example: a set holding Modified and Extra tables sends only Modified.
        /// </summary>
        private void Frm_eventSaveItem(string saveJson)
        {
            // Only the empty string is rejected here. Any other text goes straight to the DataSet
            // deserializer.
            if (saveJson == "")
            {
                MessageBox.Show("传入数据不合法!");
                return;
            }
            _postUrl = _oriUrl + "/trade/SaveShipDetail";
            Dictionary<string, object> dic = new Dictionary<string, object>();
            DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(saveJson);
            int modifyid = 0;
            // modifyid counts the recognised tables. Tables with any other name are ignored and
            // add nothing to the request.
            foreach (DataTable dt in dataSet.Tables)
            {
                if (dt.TableName == "Modified")
                {
                    dic.Add(dt.TableName, dt);
                    modifyid++;
                }
                else if (dt.TableName == "Deleted")
                {
                    dic.Add(dt.TableName, dt);
                    modifyid++;
                }
                else if (dt.TableName == "Added")
                {
                    dic.Add(dt.TableName, dt);
                    modifyid++;
                }
            }
            // When none of the three tables is present, nothing is posted and no message is shown.
            if (modifyid == 0) return;
            dic.Add("SessionKey", PubFuncYH.SessionId);
            string postData = JsonConvert.SerializeObject(dic);
            PostData(postData, convertType.toString);

            // The outcome is reported through ReturnInfo, which gets the reply, the error and the
            // success and failure texts passed here.
            ReturnInfo(_postResult, _postErr, "保存成功!", "保存失败:", false, true);
        }

        /// <summary>
        /// FrmSimpleList raises this before it saves. The branch is chosen by this.enumListType,
        /// which the trade* method that opened the dialog set before ShowDialog. bSuccess reports
        /// whether the save may go ahead. 赠品调整, 商品调整 and 子件明细 pass at once. The split and merge
        /// types validate the rows in dv and store what they accept in newList, newString or
        /// newDictionary for later use.
        /// </summary>
        private void Frm_eventSaveCheck(enumListType listType, DataView dv, String strParaXML, ref bool bSuccess)
        {
            if (this.enumListType == enumListType.赠品调整)
            {
                bSuccess = true;
                return;
            }
            else if (this.enumListType == enumListType.商品调整)
            {
                bSuccess = true;
                return;
            }
            else if (this.enumListType == enumListType.子件明细)
            {
                bSuccess = true;
                return;
            }
            else if (this.enumListType == enumListType.手工拆单)
            {
                // The 手工拆单 check copies the view into a table named Current. Every row needs an
                // isplitnum value, a csplitkey of at most 4 characters, and an iSplitNum no larger
                // than iOriNum. The first failing row stops the check with a message naming it.
                DataTable dtSave = new DataTable();
                if (dv != null && dv.Count > 0)
                {
                    dtSave = dv.ToTable();
                    dtSave.TableName = "Current";
                    if (dtSave != null && dtSave.Rows.Count > 0)
                    {
                        // nSucNum is the 1-based row number shown in the messages. It goes up only
                        // after a row passes every check.
                        int nSucNum = 1;
                        double SplitNum = 0;
                        bool b = false;
                        string memo1;
                        string memo2;
                        string memo3;
                        string memo4;
                        // newList is rebuilt on each check. Each entry joins csplitkey, autoid,
                        // isplitnum and iresnum with "##". Example: key "A", autoid 15, split 2
                        // and remainder 3 give "A##15##2##3".
                        newList = new List<string>();
                        foreach (DataRow dr in dtSave.Rows)
                        {
                            if (dr["isplitnum"].ToString() == "")
                            {
                                MessageBox.Show("第" + nSucNum + "行拆分数量录入不正确，请检查");
                                bSuccess = false;
                                return;
                            }
                            if (dr["csplitkey"].ToString().Length > 4)
                            {
                                MessageBox.Show("第" + nSucNum + "行拆分组号录入太大，请检查");
                                bSuccess = false;
                                return;
                            }
                            // A row is a split row only when selcol reads "True" and its split
                            // quantity is above 0; its iResNum is then added to SplitNum. Any
                            // other row sets b, which records that at least one row stays on the
                            // original order as it is.
                            if (dr["selcol"].ToString() == "True" && dr["iSplitNum"].ToString() != "" && double.Parse(dr["iSplitNum"].ToString()) > 0)
                            {
                                SplitNum += double.Parse(dr["iResNum"].ToString());
                                memo1 = dr["csplitkey"].ToString();
                                memo2 = dr["autoid"].ToString();
                                memo3 = dr["isplitnum"].ToString();
                                memo4 = dr["iresnum"].ToString();
                                newList.Add(memo1 + "##" + memo2 + "##" + memo3 + "##" + memo4);
                            }
                            else
                            {
                                b = true;
                            }
                            // This limit is checked for every row, selected or not, after the row
                            // has already been classified above.
                            if (double.Parse(dr["iSplitNum"].ToString()) > double.Parse(dr["iOriNum"].ToString()))
                            {
                                MessageBox.Show("第" + nSucNum + "行拆单数量不能大于原单数量，请检查");
                                bSuccess = false;
                                return;
                            }
                            nSucNum++;
                        }
                        // b false means every row is being split. The check then fails when the
                        // summed iResNum is 0, because nothing would remain on the original order.
                        // Example: two selected rows with iResNum 0 and 0 fail, while 0 and 1
                        // pass.
                        if (b == false && SplitNum == 0)
                        {
                            MessageBox.Show("拆分后原单必须保留一行商品且剩余数量大于等于1，请检查!");
                            bSuccess = false;
                            return;
                        }
                        // At least one row must have qualified as a split row. Otherwise the
                        // dialog cannot save even when every row passed the checks above.
                        if (newList.Count <= 0)
                        {
                            MessageBox.Show("请确保存在要拆分的行,且拆分数量必须大于0!");
                            bSuccess = false;
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("请确保存在要拆分的行,且拆分数量必须大于0!");
                        bSuccess = false;
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("请确保存在要拆分的行,且拆分数量必须大于0!");
                    bSuccess = false;
                    return;
                }
                bSuccess = true;
            }
            else if (this.enumListType == enumListType.批量拆单)
            {
                // The 批量拆单 check reads the splitstyle child of the root element of strParaXML.
                // Style "1" uses each row's cSplitNum, and style "0" takes every row that has a
                // citemid. Any other non-empty style matches neither branch, leaves bTemp false,
                // and is rejected further down.
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(strParaXML);
                XmlElement root = null;
                root = xml.DocumentElement;
                XmlNode nodeSplitStyle = null;
                nodeSplitStyle = root.SelectSingleNode("splitstyle");
                String strSplitStyle = nodeSplitStyle.InnerText;

                // newString is cleared so that it holds only this check's comma-separated citemid
                // list.
                newString = "";

                if (strSplitStyle == "")
                {
                    MessageBox.Show("请选择拆单类型!");
                    bSuccess = false;
                    return;
                }
                else
                {
                    DataTable dtSave = new DataTable();
                    if (dv != null && dv.Count > 0)
                    {
                        dtSave = dv.ToTable();
                        dtSave.TableName = "Current";
                        if (dtSave != null && dtSave.Rows.Count > 0)
                        {
                            // More than 50 rows are rejected before any row is examined. Exactly
                            // 50 rows are accepted.
                            if (dtSave.Rows.Count > 50)
                            {
                                MessageBox.Show("您选择的商品过多，建议一次拆分不超过50个商品，请重新选择!");
                                bSuccess = false;
                                return;
                            }
                            bool bTemp = false;
                            newDictionary = new Dictionary<string, object>();
                            foreach (DataRow dr in dtSave.Rows)
                            {
                                if (strSplitStyle == "1")
                                {
                                    // Under style "1", rows whose cSplitNum is empty or "0" are
                                    // skipped. A negative value rejects the whole check.
                                    if (dr["cSplitNum"].ToString() == "" || dr["cSplitNum"].ToString() == "0")
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (double.Parse(dr["cSplitNum"].ToString()) <= 0)
                                        {
                                            MessageBox.Show("拆分数量不合法，请核对!");
                                            bSuccess = false;
                                            return;
                                        }
                                        string citemid = dr["citemid"].ToString();
                                        double cSplitNum = double.Parse(dr["cSplitNum"].ToString());
                                        // Only the first row for each citemid is kept. Example:
                                        // rows (X,2), (X,5), (Y,1) give newDictionary {X:"2",
                                        // Y:"1"} and newString "X,Y,". The second X row adds
                                        // nothing.
                                        if (!newDictionary.Keys.Contains(citemid))
                                        {
                                            newDictionary.Add(citemid, cSplitNum.ToString());
                                            newString = newString + dr["citemid"].ToString() + ",";
                                            bSuccess = false;
                                            bTemp = true;
                                        }
                                    }
                                }
                                else if (strSplitStyle == "0")
                                {
                                    // Under style "0" every non-empty citemid is appended, repeats
                                    // included, and newDictionary stays empty.
                                    if (dr["citemid"].ToString() != "")
                                    {
                                        newString = newString + dr["citemid"].ToString() + ",";
                                        bTemp = true;
                                    }
                                }
                            }
                            // bTemp stays false when no row qualified under the chosen style.
                            if (bTemp == false)
                            {
                                MessageBox.Show("请至少选择一条数据拆单!");
                                bSuccess = false;
                                return;
                            }
                            // This drops the trailing comma, for example "X,Y," becomes "X,Y".
                            if (newString.Length > 1) newString = newString.Substring(0, newString.Length - 1);
                        }
                        else
                        {
                            MessageBox.Show("请确保存在要拆分的行,且拆分数量必须大于0!");
                            bSuccess = false;
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show("请确保存在要拆分的行,且拆分数量必须大于0!");
                        bSuccess = false;
                        return;
                    }
                    bSuccess = true;
                }
            }
            else if (this.enumListType == enumListType.手工合并)
            {
                // The 手工合并 check needs at least two rows. No row may already carry a cshiplot, and
                // exactly one row must be selected. That selected row's autoid is left in
                // newString as the main order.
                newString = "";
                DataTable dtSave = new DataTable();
                if (dv != null && dv.Count > 0)
                {
                    dtSave = dv.ToTable();
                    dtSave.TableName = "Current";
                    if (dtSave != null && dtSave.Rows.Count > 0)
                    {
                        if (dtSave.Rows.Count <= 1)
                        {
                            MessageBox.Show("请选择2行以上订单进行合并，请检查!");
                            bSuccess = false;
                            return;
                        }
                        bool b = false;
                        string tid = "";
                        int num = 0;
                        foreach (DataRow dr in dtSave.Rows)
                        {
                            // tid gathers the tid of every row that already has a cshiplot. The
                            // message lists them with the last comma removed.
                            if (dr["cshiplot"].ToString() != "")
                            {
                                tid += dr["tid"].ToString() + ",";
                            }
                            // selcol is trimmed before comparing. Each selected row overwrites
                            // newString, but two or more selections are rejected just below.
                            if (dr["selcol"].ToString().Trim() == "True")
                            {
                                b = true;
                                num++;
                                newString = dr["autoid"].ToString();
                            }
                        }
                        // Too many main orders is reported before rows with an existing cshiplot,
                        // so a user may see these errors one at a time.
                        if (num > 1)
                        {
                            MessageBox.Show("手工合并只能选择一张主订单，请检查!");
                            bSuccess = false;
                            return;
                        }
                        if (tid != "")
                        {
                            MessageBox.Show("以下订单请先取消合并: " + tid.Substring(0, tid.Length - 1));
                            bSuccess = false;
                            return;
                        }
                        // The check fails with this message when no row is selected, or when the
                        // selected row's autoid is empty.
                        if (b == false || newString == "")
                        {
                            MessageBox.Show("手工合并须选择一张订单为主订单，请检查!");
                            bSuccess = false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("请确保存在要合并的订单!");
                        bSuccess = false;
                    }
                }
                else
                {
                    MessageBox.Show("请确保存在要合并的订单!");
                    bSuccess = false;
                }
            }
        }

        //手工合并   
        private void tradeHandMerge()
        {
            // TaskApply returns a non-empty text when the action may not go ahead. That text is
            // shown and nothing else happens. Merge and both split actions pass EB102020, while
            // the two adjustments pass EB102015.
            string strErrMsg = this.TaskApply("EB102020").Trim();
            if (strErrMsg != "")
            {
                MessageBox.Show(strErrMsg);
                return;
            }
            string autoId = "";
            string filename = "";
            string sysStatus = "";
            string shiplot = "";
            string utfs = "";
            List<string> cBusType = new List<string>();
            List<string> cShopID = new List<string>();
            // tmppara is a form field reset for each action. It maps each ticked row's autoID to
            // its utfs value, and an id that appears twice is kept once.
            tmppara = new Dictionary<string, string>();
            // These two calls push any cell edit still in progress, such as a SelCol box just
            // ticked, into the row data before the loop reads it.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string whereid = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // A row counts as ticked when its SelCol text is "1" or "true" in any letter case.
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    sysStatus = PubFuncVoucher.ConvertToString(gridVch_list.GetDataRow(i)["sysStatus"]);
                    // One ticked row with sysStatus ShipConfirm aborts the whole merge, even after
                    // earlier rows were collected.
                    if (sysStatus == "ShipConfirm")
                    {
                        MessageBox.Show("存在已发货的数据行，请检查！");
                        return;
                    }
                    autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                    // filename holds the row's utfs column, while the local utfs holds its
                    // cShopID. Only distinct shop codes are added to cShopID.
                    filename = ((object)gridVch_list.GetRowCellValue(i, "utfs")).ToString();
                    shiplot = ((object)gridVch_list.GetRowCellValue(i, "cshiplot")).ToString();
                    utfs = ((object)gridVch_list.GetRowCellValue(i, "cShopID")).ToString();
                    if (!cShopID.Contains(utfs)) cShopID.Add(utfs);
                    if (!string.IsNullOrEmpty(shiplot))
                    {
                        MessageBox.Show("存在已分配电商发货号的订单，请先取消原电商发货号");
                        return;
                    }

                    // This check runs inside the loop, so the merge stops at the first ticked row
                    // whose shop differs from an earlier one.
                    if (cShopID.Count > 1)
                    {
                        MessageBox.Show("存在不同店铺编码的订单，请重新选择");
                        return;
                    }
                    // whereid builds up a list such as "12,15,". An id ticked twice would appear
                    // twice here but only once in tmppara.
                    whereid += autoId + ",";
                    if (!tmppara.ContainsKey(autoId)) tmppara.Add(autoId, filename);
                }
            }

            if (cBusType.Count > 1) MessageBox.Show("存在快递公司不同的订单");
            if (tmppara.Count > 0)
            {
                // A merge needs at least two distinct orders, so one ticked order is refused here.
                if (tmppara.Count == 1)
                {
                    MessageBox.Show("请选择两张或两张以上订单做合并操作");
                    return;
                }
                FrmSimpleList frmSimpleList = new FrmSimpleList();
                this.enumListType = enumListType.手工合并;
                // The trailing comma is cut and the list is bracketed, so "12,15," becomes
                // "(12,15)". InitListPara receives it as the filter for the rows to load.
                if (whereid.Length > 1)
                {
                    whereid = "(" + whereid.Substring(0, whereid.Length - 1) + ")";
                }
                frmSimpleList.InitListPara(this.enumListType, whereid);
                // The handlers are attached to a fresh dialog on each call, so they never pile up
                // across repeated actions.
                frmSimpleList.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                frmSimpleList.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                // ShowDialog blocks until the dialog closes. The grid reloads only if bNeedRefresh
                // was set during the dialog, and the flag is then cleared so the next action
                // starts false.
                frmSimpleList.ShowDialog();
                if (CardFormFunc.bNeedRefresh) RefreshData();
                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        //移除autoidList中选中的Autoid
        private void RemoveSelectAutoid()
        {
            // Drops the autoID of each ticked grid row from autoidList. Rows that are not ticked
            // are left alone.
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    string autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                    autoidList.Remove(autoId);
                }
            }
        }

        //赠品调整
        private void tradeReGift()
        {
            string strErrMsg = this.TaskApply("EB102015").Trim();
            if (strErrMsg != "")
            {
                MessageBox.Show(strErrMsg);
                return;
            }
            string autoId = "";
            string filename = "";
            tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string whereid = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    // A ticked row already marked bBizAudited aborts the whole action with a
                    // message, and no dialog opens.
                    if (!PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["bBizAudited"]))
                    {
                        autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                        filename = ((object)gridVch_list.GetRowCellValue(i, "utfs")).ToString();
                        whereid += autoId + ",";
                        if (!tmppara.ContainsKey(autoId))
                        {
                            tmppara.Add(autoId, filename);
                        }
                    }
                    else
                    {
                        MessageBox.Show("存在已经客审的数据行，请检查！");
                        return;
                    }
                }
            }
            // Gift adjustment has no upper or lower limit beyond one ticked order.
            if (tmppara.Count > 0)
            {
                FrmSimpleList frmSimpleList = new FrmSimpleList();
                this.enumListType = enumListType.赠品调整;
                if (whereid.Length > 1)
                {
                    whereid = "(" + whereid.Substring(0, whereid.Length - 1) + ")";
                }
                frmSimpleList.InitListPara(this.enumListType, whereid);
                frmSimpleList.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                frmSimpleList.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                frmSimpleList.ShowDialog();
                if (CardFormFunc.bNeedRefresh) RefreshData();
                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        //手工拆单
        private void tradeHandSplit()
        {
            string strErrMsg = this.TaskApply("EB102020").Trim();
            if (strErrMsg != "")
            {
                MessageBox.Show(strErrMsg);
                return;
            }
            string autoId = "";
            string filename = "";
            tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string whereid = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    if (!PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["bBizAudited"]))
                    {
                        autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                        filename = ((object)gridVch_list.GetRowCellValue(i, "utfs")).ToString();
                        whereid += autoId + ",";
                        if (!tmppara.ContainsKey(autoId)) tmppara.Add(autoId, filename);
                    }
                    else
                    {
                        MessageBox.Show("存在已经客审的数据行，请检查！");
                        return;
                    }
                }
            }

            // Manual split handles one order at a time. Two or more distinct ticked orders only
            // show this message, and no dialog opens.
            if (tmppara.Count > 1)
            {
                MessageBox.Show("手工拆单不能多选订单。");
            }
            else if (tmppara.Count > 0)
            {
                FrmSimpleList frmSimpleList = new FrmSimpleList();
                this.enumListType = enumListType.手工拆单;
                if (whereid.Length > 1)
                {
                    whereid = "(" + whereid.Substring(0, whereid.Length - 1) + ")";
                }
                frmSimpleList.InitListPara(this.enumListType, whereid);
                frmSimpleList.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                frmSimpleList.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                frmSimpleList.ShowDialog();
                if (CardFormFunc.bNeedRefresh) RefreshData();
                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }

        //电商订单自动拆单
        private void tradeAutoSplit()
        {
            string strErrMsg = this.TaskApply("EB102020").Trim();
            if (strErrMsg != "")
            {
                MessageBox.Show(strErrMsg);
                return;
            }
            string autoId = "";
            string filename = "";
            tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string whereid = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    if (!PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["bBizAudited"]))
                    {
                        autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                        filename = ((object)gridVch_list.GetRowCellValue(i, "utfs")).ToString();
                        whereid += autoId + ",";
                        if (!tmppara.ContainsKey(autoId)) tmppara.Add(autoId, filename);
                    }
                    else
                    {
                        MessageBox.Show("存在已经客审的数据行，请检查！");
                        return;
                    }
                }
            }

            if (tmppara.Count > 0)
            {
                // Batch split accepts up to 500 distinct orders. 500 proceeds, while 501 only
                // shows the warning.
                if (tmppara.Count > 500)
                {
                    MessageBox.Show("您所选待拆分订单过多，建议一次拆分不要超过500张订单，请重新选择");
                }
                else
                {
                    FrmSimpleList frmSimpleList = new FrmSimpleList();
                    // Setting 批量拆单 makes Frm_eventSaveCheck apply the splitstyle rules and the
                    // 50-row limit inside the dialog.
                    this.enumListType = enumListType.批量拆单;
                    if (whereid.Length > 1)
                    {
                        whereid = "(" + whereid.Substring(0, whereid.Length - 1) + ")";
                    }
                    frmSimpleList.InitListPara(this.enumListType, whereid);
                    frmSimpleList.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                    frmSimpleList.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                    frmSimpleList.ShowDialog();
                    if (CardFormFunc.bNeedRefresh) RefreshData();
                    CardFormFunc.bNeedRefresh = false;
                }
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }


        //商品调整
        private void tradeReItem()
        {
            string strErrMsg = this.TaskApply("EB102015").Trim();
            if (strErrMsg != "")
            {
                MessageBox.Show(strErrMsg);
                return;
            }
            string autoId = "";
            string filename = "";
            tmppara = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string whereid = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    if (!PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["bBizAudited"]))
                    {
                        autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                        filename = ((object)gridVch_list.GetRowCellValue(i, "utfs")).ToString();
                        whereid += autoId + ",";
                        if (!tmppara.ContainsKey(autoId))
                        {
                            tmppara.Add(autoId, filename);
                        }
                    }
                    else
                    {
                        MessageBox.Show("存在已经客审的数据行，请检查！");
                        return;
                    }
                }
            }
            if (tmppara.Count > 0)
            {
                FrmSimpleList frmSimpleList = new FrmSimpleList();
                this.enumListType = enumListType.商品调整;
                if (whereid.Length > 1)
                {
                    whereid = "(" + whereid.Substring(0, whereid.Length - 1) + ")";
                }
                frmSimpleList.InitListPara(this.enumListType, whereid);
                frmSimpleList.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);
                frmSimpleList.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);
                frmSimpleList.ShowDialog();
                if (CardFormFunc.bNeedRefresh) RefreshData();
                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }


        //删除订单
        private void tradeDelete()
        {
            // Delete calls no TaskApply. Ticked rows with a non-empty cBizAuditer are only counted
            // in HasBizCount and never sent. All other ticked rows go into idlist, keyed by
            // autoID.
            string autoId = "";
            string filename = "";
            string result = "";
            string bookName = "";
            string cBizAuditer = "";
            int HasBizCount = 0;
            Dictionary<string, string> idlist = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString() == "1" || ((object)gridVch_list.GetRowCellValue(i, "SelCol")).ToString().ToLower() == "true")
                {
                    autoId = ((object)gridVch_list.GetRowCellValue(i, "autoID")).ToString();
                    filename = ((object)gridVch_list.GetRowCellValue(i, "utfs")).ToString();
                    cBizAuditer = ((object)gridVch_list.GetRowCellValue(i, "cBizAuditer")).ToString();
                    if (!string.IsNullOrEmpty(cBizAuditer))
                    {
                        HasBizCount++;
                    }
                    else if (!idlist.ContainsKey(autoId)) idlist.Add(autoId, filename);
                }
            }
            if (idlist.Count > 0)
            {
                // Answering No refreshes the grid and returns, so nothing is deleted.
                if (MessageBox.Show("是否确定删除", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    RefreshData();
                    return;
                }
            }
            if (idlist.Count > 0)
            {
                _postUrl = _oriUrl + "/trade/TradeDelete";
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // dic is filled from idlist through AddSessionKey before it is serialized into the
                // request body.
                AddSessionKey(idlist, dic);
                string postData = JsonConvert.SerializeObject(dic);
                // convertType.toDictionary makes the reply come back as a string dictionary. A
                // null result is treated as failure, and _postErr is shown.
                PostData(postData, convertType.toDictionary);
                Dictionary<string, string> DelInfoDic = (Dictionary<string, string>)_postResult;
                if (DelInfoDic == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    RefreshData();
                }
                else
                {
                    // The reply must hold the keys DelSuccCount and DelFailCount. Locally skipped
                    // audited rows are added to the failure count. Example: a reply of 3 and 1
                    // with HasBizCount 2 reports 3 deleted and 3 failed.
                    string DelSuccCount = DelInfoDic["DelSuccCount"].ToString();
                    string DelFailCount = DelInfoDic["DelFailCount"].ToString();
                    if (HasBizCount > 0)
                    {
                        MessageBox.Show("本次成功删除: " + DelSuccCount + " 条,失败" + (int.Parse(DelFailCount) + HasBizCount).ToString() + "条:已客审单据不能删除");
                    }
                    else MessageBox.Show("本次成功删除: " + DelSuccCount + " 条,失败 " + DelFailCount + " 条!");
                    RefreshData();
                }
            }
            else if (HasBizCount > 0)
            {
                MessageBox.Show("本次成功删除: 0 条,失败 " + HasBizCount + " 条:已客审单据不能删除");
            }
            else
            {
                // This is reached when no row was ticked at all, and it ends with the prompt to
                // tick rows first.
                if (!string.IsNullOrEmpty(result)) MessageBox.Show(result);
                else
                    MessageBox.Show("请勾选数据再进行操作！");
            }
        }
    }
}
