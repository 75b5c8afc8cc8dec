/*
 * Runs the order actions launched from the main order grid: manual merge, gift adjustment, manual
 * split, batch split and item adjustment. Each launcher commits pending grid edits, checks the
 * selected rows' status and collects their ids and pubts values. It stores them in the form fields
 * _ids and partPubtsDic, sets enumListType, opens a list dialog and refreshes the grid when the
 * dialog closes. Frm_eventSaveCheck runs as the dialog's pre-save hook. It branches on
 * enumListType and leaves its results in newList, newString and newDictionary. GetTemplateData
 * keeps the audit grid templates in local XML files and rebuilds them from the server when either
 * file is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.HttpHelper;
using Newtonsoft.Json;
using DevExpress.XtraBars;
using System.Speech.Synthesis;
using System.Net.Mime;
using System.Windows.Forms.VisualStyles;
using log4net;
using DevExpress.XtraEditors;
using System.Runtime;
using System.Security.Cryptography.X509Certificates;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.VoucherControl;
using WebSocketSharp;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        //grid手工拆单模板获取
        private void GetTemplateData()
        {
            //grid模板
            DataTable headTemp1 = CardFormFunc.ReadXml("voucherHeadTemplate_ec_tradeorder_audit", @"\SelectFieldInfo\");
            DataTable bodyTemp1 = CardFormFunc.ReadXml("voucherBodyTemplate_ec_tradeorder_audit", @"\SelectFieldInfo\");
            // If either cached table has no rows, both templates are fetched again and both files
            // are rewritten, so head and body stay from the same server response.
            if ((headTemp1.Rows.Count == 0 || bodyTemp1.Rows.Count == 0))
            {
                string ret = PubFuncYH.OmsGetViewRetrunJson("ec_tradeorder_audit");
                OmsVoucher.VoucherMapData VoucherMapData;
                // A response without ":200" is treated as an error whose JSON carries a message.
                // It is thrown as an exception, so the caller must be ready to catch it.
                if (!ret.Contains(":200"))
                {
                    ResultMsg ret2 = JsonConvert.DeserializeObject<ResultMsg>(ret);
                    throw new Exception(ret2.message);
                }
                // The table names are set to the same keys ReadXml uses, so the next call finds
                // the cached files and skips the server round trip.
                VoucherMapData = new OmsVoucher.VoucherMapData(ret);
                headTemp1 = VoucherMapData.GetVoucherEntity();
                headTemp1.TableName = "voucherHeadTemplate_ec_tradeorder_audit";
                bodyTemp1 = VoucherMapData.GetVoucherBody();
                bodyTemp1.TableName = "voucherBodyTemplate_ec_tradeorder_audit";
                CardFormFunc.WriteXml("voucherHeadTemplate_ec_tradeorder_audit", @"\SelectFieldInfo\", headTemp1);
                CardFormFunc.WriteXml("voucherBodyTemplate_ec_tradeorder_audit", @"\SelectFieldInfo\", bodyTemp1);
            }
        }

        //填充消息
        void ShowtransMsg(string result)
        {
            // Success is decided by the text "200" appearing anywhere in the response. On success
            // the server's message is shown as info; otherwise the raw response text is shown as
            // an error.
            if (result.Contains("200"))
            {
                ResultMsg result2 = JsonConvert.DeserializeObject<ResultMsg>(result);
                DevTips.ShowMsg(result2.message, DevTips.MsgType.Info);

            }
            else
            {
                DevTips.ShowMsg(result, DevTips.MsgType.Error);

            }
        }

        //保存 发货信息
        #region
        void Frm_eventSaveItem(string saveJson, Dictionary<string, string> partParam)
        {
            // An empty payload is rejected before any server call.
            if (string.IsNullOrEmpty(saveJson))
            {
                DevTips.ShowMsg("传入数据不合法!", DevTips.MsgType.Error);
                return;
            }
            //调用伺服端修改单据
            string result = PubFuncYH.PostTradeSaveshipdetail(_ids, "saveshipdetail", saveJson, partPubtsDic);
            if (result.Contains("200"))
            {
                ResultMsg result2 = JsonConvert.DeserializeObject<ResultMsg>(result);
                DevTips.ShowMsg(result2.message, DevTips.MsgType.Info);
            }
            else DevTips.ShowMsg(result, DevTips.MsgType.Error);
        }

        #endregion
        //单据插入前其他处理
        void Frm_eventSaveCheck(EnumListType listType, DataView dv, string strParaXML, ref bool bSuccess)
        {
            // 赠品调整
            if (enumListType == EnumListType.赠品调整)
            {
                // The branch is chosen by the form field enumListType, which the launcher sets
                // before ShowDialog; the listType argument is not read. When dv is null or empty,
                // dt stays an empty table, so the row checks below are skipped.
                DataTable dt = new DataTable();
                if (dv != null && dv.Count > 0)
                {
                    dt = dv.ToTable();
                    dt.TableName = "Current";
                }
                //判断新增操作赠品数量不为空
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only rows marked 新增 (added) must carry a gift quantity. Other rows pass
                    // unchecked, and the first bad row ends the check with bSuccess false.
                    DataRow[] dr = dt.Select("operation='新增'");
                    foreach (DataRow row in dr)
                    {
                        string renum = "";
                        renum = row["renum"].ToString();
                        // A null value, DBNull or an empty string all count as a missing quantity.
                        if (!(row["renum"] != null && row["renum"] != DBNull.Value && !string.IsNullOrEmpty(row["renum"].ToString())))
                        {
                            DevTips.ShowMsg("新增的赠品行赠品数量不能为空，请检查", DevTips.MsgType.Error);
                            bSuccess = false;
                            return;
                        }
                    }
                }
                bSuccess = true;
            }
            // 商品调整
            else if (enumListType == EnumListType.商品调整)
            {
                // Item adjustment passes without checks.
                bSuccess = true;
            }
            // 子件明细
            else if (enumListType == EnumListType.子件明细)
            {
                // Component detail rows also pass without checks.
                bSuccess = true;
            }
            else if (enumListType == EnumListType.手工拆单)
            {
                DataTable dt = new DataTable();
                if (dv != null && dv.Count > 0)
                {
                    dt = dv.ToTable();
                    dt.TableName = "Current";
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // num is the 1-based row number shown in messages. total sums the remaining
                    // quantity of rows being split, and check records whether any row is left
                    // unsplit.
                    int num = 1;
                    double total = 0;
                    bool check = false;
                    // Rebuilt on every save check with one entry per split row in the form
                    // "csplitkey##autoid##isplitnum##iresnum". For example, group A1, autoid 15,
                    // split 2, remaining 3 gives "A1##15##2##3".
                    newList = new List<string>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Column lookups such as "isplitnum" and "iSplitNum" reach the same
                        // column, because DataTable name lookup ignores case when only one column
                        // matches.
                        if (dr["isplitnum"].ToString() == "")
                        {
                            MessageBox.Show("第" + num + "行拆分数量录入不正确，请检查");
                            bSuccess = false;
                            return;
                        }
                        // The split group key may have at most 4 characters, so "12345" is
                        // rejected.
                        if (dr["csplitkey"].ToString().Length > 4)
                        {
                            MessageBox.Show("第" + num + "行拆分组号录入太大，请检查");
                            bSuccess = false;
                            return;
                        }
                        // A row is split only when it is ticked and its split quantity is above 0.
                        // Any other row stays in the original order and sets check.
                        if (dr["selcol"].ToString() == "True" && dr["iSplitNum"].ToString() != "" &&
                       double.Parse(dr["iSplitNum"].ToString()) > 0)
                        {
                            total += double.Parse(dr["iResNum"].ToString());
                            var csplitkey = dr["csplitkey"].ToString();
                            var autoid = dr["autoid"].ToString();
                            var isplitnum = dr["isplitnum"].ToString();
                            var iresnum = dr["iresnum"].ToString();
                            newList.Add(csplitkey + "##" + autoid + "##" + isplitnum + "##" + iresnum);
                        }
                        else
                        {
                            check = true;
                        }
                        // This runs for every row, ticked or not. A split quantity above the
                        // original quantity stops the save.
                        if (double.Parse(dr["iSplitNum"].ToString()) > double.Parse(dr["iOriNum"].ToString()))
                        {
                            MessageBox.Show("第" + num + "行拆单数量不能大于原单数量，请检查");
                            bSuccess = false;
                            return;
                        }
                        num++;
                    }
                    // When every row is split and their remaining quantities sum to 0, nothing
                    // would stay in the original order. For example, two ticked rows with iResNum
                    // 0 and 0 are rejected, but leaving one row unticked sets check and passes.
                    if (!check && total == 0)
                    {
                        MessageBox.Show("拆分后原单必须保留一行商品且剩余数量大于等于1，请检查!");
                        bSuccess = false;
                        return;
                    }
                    // At least one row must actually be split.
                    if (!(newList.Count > 0))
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
                // The save is allowed only after all rows pass.
                bSuccess = true;
            }
            else if (enumListType == EnumListType.批量拆单)
            {

                #region  查询参数   

                // The split style is read from the splitstyle child of the parameter XML's root
                // element.
                XmlDocument parmaXmlDoc = new XmlDocument();
                parmaXmlDoc.LoadXml(strParaXML);

                XmlElement parmaRoot = null;
                parmaRoot = parmaXmlDoc.DocumentElement;

                XmlNode splitstyle = null;
                splitstyle = parmaRoot.SelectSingleNode("splitstyle");
                string strSplitType;
                strSplitType = splitstyle.InnerText;

                #endregion

                //strSplitType返回值为“0”时,为“按客户订单拆分”,获取到的为任务状态表的citemcode
                //strSplitType返回值为“1”时,为“按商品数量拆分”,获取到的为ec_tradesku表的citemcode
                newString = "";
                // Style "2" collects crulecode values instead of item codes and is the only style
                // exempt from the 50-row limit below.
                if (strSplitType == "")
                {
                    DevTips.ShowMsg("请选择拆单类型!", DevTips.MsgType.Error);
                    bSuccess = false;
                    return;
                }
                DataTable dt = new DataTable();
                if (dv != null && dv.Count > 0)
                {
                    dt = dv.ToTable();
                    dt.TableName = "Current";
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (strSplitType != "2")
                    {
                        // For styles other than "2", more than 50 rows are rejected before any row
                        // is read.
                        if (dt.Rows.Count > 50)
                        {
                            DevTips.ShowMsg("您选择的商品过多，建议一次拆分不超过50个商品，请重新选择!", DevTips.MsgType.Warning);
                            bSuccess = false;
                            return;
                        }
                    }
                    bool selstate = false;
                    // Maps citemcode to its split quantity as text. Only the first row for a code
                    // is kept, and later duplicates add nothing to the map or to newString.
                    newDictionary = new Dictionary<string, object>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (strSplitType == "1")
                        {
                            // A blank or exactly "0" quantity shows a message but does not stop
                            // the loop, so that row is skipped. Text such as "0.0" goes on to the
                            // parse below and is rejected there.
                            if (dr["cSplitNum"].ToString() == "" || dr["cSplitNum"].ToString() == "0")
                            {
                                DevTips.ShowMsg("请输入拆分数量!", DevTips.MsgType.Error);
                            }
                            else
                            {
                                // A negative quantity ends the check at once.
                                if (double.Parse(dr["cSplitNum"].ToString()) <= 0)
                                {
                                    DevTips.ShowMsg("拆分数量不合法，请核对!", DevTips.MsgType.Error);
                                    bSuccess = false;
                                    return;
                                }
                                var key = dr["citemcode"].ToString();
                                var value = double.Parse(dr["cSplitNum"].ToString());
                                if (!newDictionary.Keys.Contains(key))
                                {
                                    // The parsed value is stored back as text, so "3.50" becomes
                                    // "3.5".
                                    newDictionary.Add(key, value.ToString());
                                    newString = newString + dr["citemcode"] + ",";
                                    // This interim false is replaced by true at the end unless a
                                    // later check returns early.
                                    bSuccess = false;
                                    selstate = true;
                                }
                            }
                        }
                        else if (strSplitType == "0")
                        {
                            // In style "0" every non-empty item code is appended, duplicates
                            // included.
                            if (dr["citemcode"].ToString() != "")
                            {
                                newString = newString + dr["citemcode"] + ",";
                                selstate = true;
                            }
                        }
                        else if (strSplitType == "2")
                        {
                            if (dr["crulecode"].ToString() != "")
                            {
                                newString = newString + dr["crulecode"] + ",";
                                selstate = true;
                            }
                        }
                    }
                    // If no row contributed a value, the split is refused.
                    if (!selstate)
                    {
                        MessageBox.Show("请至少选择一条数据拆单!");
                        bSuccess = false;
                        return;
                    }
                    // Drops the trailing comma, so "A,B," becomes "A,B".
                    if (newString.Length > 1)
                        newString = newString.Substring(0, newString.Length - 1);
                }
                else
                {
                    MessageBox.Show("请确保存在要拆分的行,且拆分数量必须大于0!");
                    bSuccess = false;
                    return;
                }
                // A batch split passes only after at least one row contributed a value.
                bSuccess = true;
            }
            else if (enumListType == EnumListType.手工合并)
            {
                // newString ends up holding the autoid of the row chosen as the main order.
                newString = "";
                DataTable dt = new DataTable();
                if (dv != null && dv.Count > 0)
                {
                    dt = dv.ToTable();
                    dt.TableName = "Current";
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // A merge needs at least two orders in the dialog.
                    if (dt.Rows.Count <= 1)
                    {
                        DevTips.ShowMsg("请选择2行以上订单进行合并，请检查!", DevTips.MsgType.Error);
                        bSuccess = false;
                        return;
                    }
                    bool selectState = false;
                    string hasPickVouch = "";
                    int num = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Every row that already has a shipping lot is recorded by its tid, so the
                        // error below can list them all.
                        if (dr["cshiplot"].ToString() != "")
                        {
                            hasPickVouch += dr["tid"] + ",";
                        }
                        // Ticked rows mark the main order and num counts them. If several are
                        // ticked, newString keeps the last one, and the count check below rejects
                        // that case.
                        if (dr["selcol"].ToString().Trim() == "True")
                        {
                            selectState = true;
                            num++;
                            newString = dr["autoid"].ToString();
                        }
                    }
                    if (num > 1)
                    {
                        DevTips.ShowMsg("手工合并只能选择一张主订单，请检查!", DevTips.MsgType.Error);
                        bSuccess = false;
                        return;
                    }
                    // Any order that already has a shipping lot blocks the merge. The listed tids
                    // drop the trailing comma.
                    if (hasPickVouch != "")
                    {
                        DevTips.ShowMsg("以下订单已存在发货单号,请取消合并或弃审清空发货单号: " + hasPickVouch.Substring(0, hasPickVouch.Length - 1), DevTips.MsgType.Error);
                        bSuccess = false;
                        return;
                    }
                    // On the passing path this branch does not assign bSuccess, so it keeps the
                    // value the caller passed in.
                    if (!selectState || newString == "")
                    {
                        DevTips.ShowMsg("手工合并须选择一张订单为主订单，请检查!", DevTips.MsgType.Error);
                        bSuccess = false;
                    }
                }
                else
                {
                    DevTips.ShowMsg("请确保存在要合并的订单!", DevTips.MsgType.Error);
                    bSuccess = false;
                }
            }
        }

        //点击消除autoid单据
        private void RemoveSelectAutoid()
        {
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    string autoid = gridVch_list.GetRowCellValue(i, "id").ToString();
                }
            }
        }

        //--手工拆单
        #region --手工拆单

        void tradeHandMerge()//手工合并
        {
            List<string> shippmethodArr = new List<string>();
            List<string> shippShop = new List<string>();
            Dictionary<string, string> selpubts = new Dictionary<string, string>();

            // Commits any in-progress cell edit so the values read below include it.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            string selAutoid = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    // A selected row whose sys_Status is "shipconfirm" (any case), or whose ishold
                    // flag is set, aborts the whole merge.
                    if (PubFuncVoucher.ConvertToString(gridVch_list.GetDataRow(i)["sys_Status"]).ToLower() != "shipconfirm" && PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["ishold"]) == false)
                    {
                        string autoid = gridVch_list.GetRowCellValue(i, "id").ToString();
                        string pubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        string cShopID = gridVch_list.GetRowCellValue(i, "cShopID").ToString();

                        // Every selected order must share one cShopID. A second distinct shop
                        // aborts at once.
                        if (!shippShop.Contains(cShopID))
                            shippShop.Add(cShopID);

                        if (shippShop.Count > 1)
                        {
                            DevTips.ShowMsg("存在不同店铺编码的订单，请重新选择", DevTips.MsgType.Error);
                            return;
                        }

                        // selAutoid gathers ids as "7,9,". selpubts keeps each id once with its
                        // pubts value.
                        selAutoid = selAutoid + autoid + ",";
                        if (!selpubts.ContainsKey(autoid))
                            selpubts.Add(autoid, pubts);
                    }
                    else
                    {
                        DevTips.ShowMsg("存在已发货或已挂起的数据行，请检查！", DevTips.MsgType.Error);
                        return;
                    }
                }
            }

            if (shippmethodArr.Count > 1)
                DevTips.ShowMsg("存在快递公司不同的订单", DevTips.MsgType.Error);
            if (selpubts.Count > 0)
            {
                // Exactly one eligible order is not enough to merge.
                if (selpubts.Count == 1)
                {
                    DevTips.ShowMsg("请选择两张或两张以上订单做合并操作", DevTips.MsgType.Error);
                }
                else
                {
                    // enumListType is set before the save-check hook is attached, because
                    // Frm_eventSaveCheck picks its merge rules from that field.
                    FrmSimpleList frm = new FrmSimpleList();
                    enumListType = EnumListType.手工合并;
                    // Drops the trailing comma, so "7,9," becomes "7,9".
                    if (selAutoid.Length > 1)
                    {
                        selAutoid = selAutoid.Substring(0, selAutoid.Length - 1);
                    }
                    _ids = selAutoid;
                    frm.InitListPara(enumListType, selAutoid);
                    frm.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);//单据插入前其他处理
                    frm.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);//保存
                    // ShowDialog blocks until the dialog closes. The grid is refreshed afterwards
                    // whatever the dialog's outcome.
                    frm.ShowDialog();
                    RefreshData();
                }
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Info);
            }

        }

        void tradeReGift()//赠品调整
        {
            string sAutoid = "";
            string msgError = "";
            string sPubts = "";
            Dictionary<string, string> partpubts = new Dictionary<string, string>();//赠品调整处理分发表头pubts集合

            // num counts every selected row, eligible or not, so the "select data" message depends
            // only on the selection.
            int num = 0;//选中计数
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            string allId = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    num++;
                    // Audited or held rows do not stop the loop. They are collected by tid, and
                    // after the loop any such row blocks the whole action.
                    if (PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["isbizaudited"]) == false && PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["isHold"]) == false)
                    {
                        sAutoid = gridVch_list.GetRowCellValue(i, "id").ToString();
                        sPubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        allId = allId + sAutoid + ",";
                        if (!partpubts.ContainsKey(sAutoid))
                        {
                            partpubts.Add(sAutoid, sPubts);
                        }
                    }
                    else
                    {
                        string tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                        msgError = msgError + "交易编号:【" + tid + "】已经客审或已挂起\n";
                    }
                }
            }

            if (!(num > 0))
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Info);
                return;
            }

            if (!string.IsNullOrEmpty(msgError))
            {
                DevTips.ShowMsg(msgError, DevTips.MsgType.Error);
                return;
            }

            // The id list and pubts map are stored on the form before the dialog opens, so the
            // save step sends exactly these orders.
            if (partpubts.Count > 0)
            {
                FrmSimpleList frm = new FrmSimpleList();
                enumListType = EnumListType.赠品调整;

                if (allId.Length > 1)
                {
                    allId = allId.Substring(0, allId.Length - 1) ?? "";
                }
                _ids = allId;
                partPubtsDic = partpubts;
                frm.InitListPara(enumListType, allId);//调用刷新列表，做弹出框初始化参数
                frm.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);//单据插入前其他处理
                frm.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);//保存
                frm.ShowDialog();
                RefreshData();
            }
        }

        void tradeHandSplit()//手工拆单
        {
            string sAutoid = "";
            string sPubts = "";
            Dictionary<string, string> partpubts = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            string allId = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    // The order type is read from the data row behind grid row handle i, so it
                    // stays correct when the grid is sorted or filtered.
                    if (listTable.Columns.Contains("order_type") && (gridVch_list.GetDataRow(i)["order_type"] != null))
                    {
                        // Orders whose order_type is plat_code_URETAIL cannot be split.
                        if (gridVch_list.GetDataRow(i)["order_type"].ToString() == "plat_code_URETAIL")
                        {
                            DevTips.ShowMsg("友零售的订单不允许拆单！", DevTips.MsgType.Error);
                            return;
                        }
                    }
                    // This tests whether the column exists in the list table at all, not the row's
                    // value. The row's value is checked in the condition below.
                    if (!(listTable.Columns.Contains("cTradeCode")))
                    {
                        DevTips.ShowMsg("电商订单号为空，不能拆单！", DevTips.MsgType.Error);
                        return;
                    }

                    // A row is eligible only if it is not business-audited, has a non-empty
                    // cTradeCode and is not held. The first ineligible row aborts.
                    if (
                PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["isbizaudited"]) == false && gridVch_list.GetRowCellValue(i, "cTradeCode").ToString().ToLower() != ""
                && PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["ishold"]) == false
                )
                    {
                        sAutoid = gridVch_list.GetRowCellValue(i, "id").ToString();
                        sPubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        allId = allId + sAutoid + ",";
                        if (!partpubts.ContainsKey(sAutoid))
                            partpubts.Add(sAutoid, sPubts);
                    }
                    else
                    {
                        DevTips.ShowMsg("已客审或已挂起的订单不能拆单,请检查！", DevTips.MsgType.Error);
                        return;
                    }
                }
            }

            // Manual split works on exactly one order. Selecting the same id twice still counts
            // once because of the map.
            if (partpubts.Count > 1)
            {
                DevTips.ShowMsg("手工拆单不能多选订单。", DevTips.MsgType.Error);
                return;
            }

            if (partpubts.Count > 0)
            {
                // The manual split type is set before the save-check hook is attached, so
                // Frm_eventSaveCheck applies the row rules for manual splitting.
                FrmSimpleList frm = new FrmSimpleList();
                enumListType = EnumListType.手工拆单;

                if (allId.Length > 1)
                {
                    allId = allId.Substring(0, allId.Length - 1);
                }
                _ids = allId;
                partPubtsDic = partpubts;
                frm.InitListPara(enumListType, allId);//调用刷新列表，做弹出框初始化参数
                frm.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);//单据插入前其他处理
                frm.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);//保存
                frm.ShowDialog();
                RefreshData();
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Error);
            }
        }

        void tradeAutoSplit()//批量拆单
        {
            string sAutoid = "";
            string sPubts = "";
            Dictionary<string, string> partpubts = new Dictionary<string, string>();

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            string allId = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    // Applies the same plat_code_URETAIL rule as the manual split, but without the
                    // cTradeCode column check.
                    if (listTable.Columns.Contains("order_type") && (gridVch_list.GetDataRow(i)["order_type"] != null))
                    {
                        if (gridVch_list.GetDataRow(i)["order_type"].ToString() == "plat_code_URETAIL")
                        {
                            DevTips.ShowMsg("友零售的订单不允许拆单！", DevTips.MsgType.Error);
                            return;
                        }
                    }
                    if (
                PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["isbizaudited"]) == false && gridVch_list.GetRowCellValue(i, "cTradeCode").ToString().ToLower() != ""
                && PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["ishold"]) == false
                )
                    {
                        sAutoid = gridVch_list.GetRowCellValue(i, "id").ToString();
                        sPubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        allId = allId + sAutoid + ",";
                        if (!partpubts.ContainsKey(sAutoid))
                            partpubts.Add(sAutoid, sPubts);
                    }
                    else
                    {
                        DevTips.ShowMsg("已客审或已挂起或电商订单号为空的订单不能拆单,请检查！", DevTips.MsgType.Error);
                        return;
                    }
                }
            }

            // Unlike the manual split, any number of eligible orders may be batch split together.
            if (partpubts.Count > 0)
            {
                FrmBatchSplit frm = new FrmBatchSplit();
                enumListType = EnumListType.批量拆单;

                if (allId.Length > 1)
                {
                    allId = allId.Substring(0, allId.Length - 1);
                }
                _ids = allId;
                partPubtsDic = partpubts;

                // SKU data for all chosen orders is fetched up front. When the response contains
                // "200", it is held in RefData.skurefdata while the dialog is open and reset to
                // null afterwards.
                string skujson = PubFuncYH.GetTradeSkuInfo(allId);
                SkuRefData skuJson = new SkuRefData();
                if (skujson.Contains("200"))
                { 
                    skuJson = JsonConvert.DeserializeObject<SkuRefData>(skujson);
                    RefData.skurefdata = skuJson;
                }
                // FrmBatchSplit receives the ids and pubts map directly. No save hooks are
                // attached here, unlike the other launchers.
                frm.InitParentData(enumListType, allId, partPubtsDic);
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.ShowDialog();
                RefData.skurefdata = null;
                // When the refresh flag is set after the dialog closes, InsertIds is replaced with
                // the dialog's inserted ids before refreshing. The flag is then cleared so the
                // next dialog starts unset.
                if (CardFormFunc.bNeedRefresh)
                {
                    InsertIds.Clear();
                    InsertIds.AddRange(frm.InsertIds);
                    RefreshData();
                }
                CardFormFunc.bNeedRefresh = false;
            }
            else
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Error);
            }
        }

        void tradeReItem()//商品调整
        {
            string sAutoid = "";
            string sPubts = "";
            int num = 0;//选中计数
            string msgError = string.Empty;
            // ids removes duplicate selections, and partpubts.Add only runs for new ids, so it
            // cannot throw on a repeated key.
            List<string> ids = new List<string>();//查询参数
            Dictionary<string, string> partpubts = new Dictionary<string, string>();//商品调整处理分发表头pubts集合

            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            string allId = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (IsRowSelected(i))
                {
                    num++;
                    // Audited or held rows are gathered into msgError by tid. Any such row blocks
                    // the whole item adjustment after the loop.
                    if (PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["isbizaudited"]) == false && PubFuncVoucher.ConvertToBoolean(gridVch_list.GetDataRow(i)["isHold"]) == false)
                    {
                        sAutoid = gridVch_list.GetRowCellValue(i, "id").ToString();
                        sPubts = gridVch_list.GetRowCellValue(i, "pubts").ToString();
                        if (!ids.Contains(sAutoid))
                        {
                            ids.Add(sAutoid);
                            partpubts.Add(sAutoid, sPubts);
                        }
                    }
                    else
                    {
                        string tid = gridVch_list.GetRowCellValue(i, "tid").ToString();
                        msgError = msgError + "交易编号:【" + tid + "】已经客审或已挂起\n";
                    }
                }
            }

            if (!(num > 0))
            {
                DevTips.ShowMsg("请勾选数据再进行操作！", DevTips.MsgType.Info);
                return;
            }

            if (!string.IsNullOrEmpty(msgError))
            {
                DevTips.ShowMsg(msgError, DevTips.MsgType.Error);
                return;
            }


            if (ids.Count > 0)
            {
                // string.Join leaves no trailing comma, so no trimming is needed here, unlike the
                // other launchers.
                allId = string.Join(",", ids.ToArray());
                _ids = allId;
                partPubtsDic = partpubts;
                // _ids, partPubtsDic and enumListType are all set before ShowDialog, since the
                // save-check hook reads enumListType while the dialog is open.
                FrmSimpleList frm = new FrmSimpleList();
                enumListType = EnumListType.商品调整;
                frm.InitListPara(enumListType, allId);//调用刷新列表，做弹出框初始化参数
                frm.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);//单据插入前其他处理
                frm.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);//保存
                frm.ShowDialog();
                RefreshData();
            }
        }

        #endregion

    }
}
