/*
 * Validates an order voucher, builds its save JSON and closes the form, and also handles the
 * toolbar buttons for adding and deleting body lines. SaveVoucher calls SaveCheck first. SaveCheck
 * works through head fields, custom head items, each body row, custom body items and duplicate
 * suit-SKU rows, and stops at the first failing group after showing a message. If the check
 * passes, the JSON from EBCtrl is stored in dataJson. SaveVoucherClosePage then passes dataJson
 * and the page context to any eventSaveJson subscriber and closes the form. SetButtonEnable sets
 * toolbar state from the edit state, the user's rights, the card type and the approval status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : XtraForm
    {
        /// <summary>
        /// Returns true only when every check passes. Ordinary rows that hold a post fee are
        /// changed in the grid and head before this returns false, so the user sees the corrected
        /// amounts.
        /// </summary>
        private bool SaveCheck()
        {
            // These collect 1-based row numbers separated by spaces, for example "2 5 ", so that
            // one message can list every bad row.
            string allNumNull = "";
            string allTotalNull = "";
            string allPostNull = "";
            string allDiscountNull = "";
            string checkMsg = "";
            // Running sum of the payment of every body row, whatever its kind. It is checked
            // against zero after the loop.
            double TotalAmount = 0;
            double RowPostFee = 0;
            double HeadPostFee = 0;
            double RowPayment = 0;
            double HeadPayment = 0;

            //表头检查
            if (!IsDate(EBCtrl.GetHeadValue("created")))
                return false;

            // Department and customer are required only when bAdd is false.
            if (!bAdd)
            {
                if (string.IsNullOrEmpty(EBCtrl.GetHeadValue("department")))
                {
                    DevTips.ShowMsg("部门不能为空！", DevTips.MsgType.AttentionMsg);
                    return false;
                }
                if (string.IsNullOrEmpty(EBCtrl.GetHeadValue("customer_name")))
                {
                    DevTips.ShowMsg("客户不能为空！", DevTips.MsgType.AttentionMsg);
                    return false;
                }
            }

            if (string.IsNullOrEmpty(EBCtrl.GetHeadValue("receiver_name")))
            {
                DevTips.ShowMsg("收货人姓名不能为空！", DevTips.MsgType.AttentionMsg);
                return false;
            }

            if (string.IsNullOrEmpty(EBCtrl.GetHeadValue("receiver_mobile")))
            {
                DevTips.ShowMsg("收货人手机号不能为空！", DevTips.MsgType.AttentionMsg);
                return false;
            }

            // Declared here but first set below, where it holds the body row count for the loop
            // and for the later checks.
            int count = 0;
            //表头字段检查
            if (string.IsNullOrEmpty(EBCtrl.GetHeadValue("cshopid")) ||
                string.IsNullOrEmpty(EBCtrl.GetHeadValue("tid").Trim()) ||
                string.IsNullOrEmpty(EBCtrl.GetHeadValue("isInvoice").Trim()) ||
                string.IsNullOrEmpty(EBCtrl.GetHeadValue("cShipMode").Trim()))
            {
                checkMsg += "以下字段不能为空，请检查：";
                checkMsg += "店铺、交易编号、发货模式、需要发票";
                DevTips.ShowMsg(checkMsg, DevTips.MsgType.AttentionMsg);
                return false;
            }
            //检查表头自定义项非空，根据模板中的isnull值
            string InfoOfCheckHeadDefine = CheckHeadDefineInfo();
            if (!string.IsNullOrEmpty(InfoOfCheckHeadDefine))
            {
                DevTips.ShowMsg(InfoOfCheckHeadDefine, DevTips.MsgType.AttentionMsg);
                return false;
            }

            //不删运费行
            count = EBCtrl.GetRowsCount();
            if (count <= 0)
            {
                DevTips.ShowMsg("表体信息不能为空，请检查！", DevTips.MsgType.AttentionMsg);
                return false;
            }

            //字段检查
            string nullGoodTypeRow = string.Empty;
            string noZeroPostFeeRow = string.Empty;

            // The head payment and post fee are read once and then lowered locally for each
            // corrected row, so each head write uses the running total. For example, head post_fee
            // 10 with rows carrying 3 and 2 gives 7 and then 5.
            HeadPayment = PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("payment"));
            HeadPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("post_fee"));
            for (int i = 0; i < count; i++)
            {
                //表体普通商品行
                if (!IsGiftRow(i) && !IsPostFeeRow(i) && !IsExchangRow(i))
                {
                    if (PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "num")) == 0) allNumNull += (i + 1).ToString() + " ";
                    // When head doctype is "2", a zero total_fee is not reported.
                    if (EBCtrl.GetHeadValue("doctype") != "2")
                        if (PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "total_fee")) == 0) allTotalNull += (i + 1).ToString() + " ";  //选择换货单后，不进行该条件检查
                    RowPayment = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "payment"));
                    RowPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "post_fee"));
                    // A post fee on an ordinary row is removed from both the row and the head. For
                    // example, payment 100 with post_fee 8 becomes 92 with post_fee 0. The row is
                    // still reported, so this save fails.
                    if (RowPostFee != 0)
                    {
                        noZeroPostFeeRow = noZeroPostFeeRow + "第【" + (i + 1) + "】行,普通商品行不能录入运费信息，请增加运费行。\r\n";
                        EBCtrl.SetBodyValue_NoTrigger(i, "post_fee", "0.00", ref errInfo);
                        EBCtrl.SetBodyValue_NoTrigger(i, "payment", (RowPayment - RowPostFee).ToString("#0.00"), ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("post_fee", (HeadPostFee - RowPostFee).ToString("#0.00"), ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("payment", (HeadPayment - RowPostFee).ToString("#0.00"), ref errInfo);
                        HeadPostFee -= RowPostFee;
                        HeadPayment -= RowPostFee;
                    }
                }
                //表体赠品行
                if (IsGiftRow(i))
                {
                    int num = PubFuncVoucher.ConvertToInt32(EBCtrl.GetBodyValue(i, "num"));
                    if (num <= 0)
                    {
                        DevTips.ShowMsg("第[" + (i + 1) + "]行的商品数量不可为空。", DevTips.MsgType.AttentionMsg);
                        return false;
                    }
                }
                //表体运费行不删除但需检查运费是否为0
                if (IsPostFeeRow(i))
                {
                    if (PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "post_fee")) == 0) allPostNull += (i + 1).ToString() + " ";
                }
                //表体优惠明细行不删除但需检查优惠金额是否为0
                if (IsDiscountRow(i))
                {
                    if (PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "discount_fee")) == 0
                        && PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "adjust_fee")) == 0) allDiscountNull += (i + 1).ToString() + " ";
                }
                // Goods type is required on every row, whatever its kind.
                if (string.IsNullOrEmpty(GetGoodType(i)))
                {
                    nullGoodTypeRow = nullGoodTypeRow + "第【" + (i + 1) + "】行商品类型不能为空。\r\n";
                }

                // Payment is read again here, after any post-fee correction above, and added to
                // TotalAmount.
                TotalAmount += PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(i, "payment"));
            }
            //检查表体自定义项非空
            string InfoOfCheckBodyDefine = CheckBodyDefineInfo();
            if (!string.IsNullOrEmpty(InfoOfCheckBodyDefine))
            {
                DevTips.ShowMsg(InfoOfCheckBodyDefine, DevTips.MsgType.AttentionMsg);
                return false;
            }
            if (!string.IsNullOrEmpty(nullGoodTypeRow))
            {
                DevTips.ShowMsg(nullGoodTypeRow, DevTips.MsgType.AttentionMsg);
                return false;
            }
            if (!string.IsNullOrEmpty(noZeroPostFeeRow))
            {
                DevTips.ShowMsg(noZeroPostFeeRow, DevTips.MsgType.AttentionMsg);
                return false;
            }

            // Each problem adds its own sentence to checkMsg, so one message can report several
            // problems.
            if (TotalAmount < 0) checkMsg += "实收金额总和不能小于0，请检查。";
            if (allNumNull != "") checkMsg += "下列行的商品数量不可为空：第[" + allNumNull.Trim() + "]行。";//商品数量是否存在为空
            if (allTotalNull != "") checkMsg += "下列行的商品金额不可为空：第[" + allTotalNull.Trim() + "]行。";//商品的总金额是否存在为空
            if (allPostNull != "") checkMsg += "下列行的运费不可为空：第[" + allPostNull.Trim() + "]行。";//商品的运费金额是否存在为空
            if (allDiscountNull != "") checkMsg += "下列行的系统优惠金额和手工调整金额至少有一个非空：第[" + allDiscountNull.Trim() + "]行。";

            if (checkMsg != "")
            {
                DevTips.ShowMsg(checkMsg, DevTips.MsgType.AttentionMsg);
                return false;
            }

            // Only SKU codes whose dictionary value is true are checked. For each one, every body
            // row with that product_skucode is collected.
            foreach (string suitSkuCode in suitGoodSkuCodeDic.Keys)
            {
                if (suitGoodSkuCodeDic[suitSkuCode])
                {
                    List<DataRow> dataRowList = new List<DataRow>();
                    int suitSkuNum = 0;
                    bool bIsGift = false;
                    foreach (DataRow row in EBCtrl.dtBodyData.Rows)
                    {
                        if (EBCtrl.dtBodyData.Columns.Contains("product_skucode")
                            && row["product_skucode"] != null
                            && row["product_skucode"].ToString() == suitSkuCode)
                        {
                            if (EBCtrl.dtBodyData.Columns.Contains("num")
                                && row["num"] != null)
                            {
                                // After this loop, suitSkuNum and bIsGift hold the values of the
                                // last matching row.
                                suitSkuNum = PubFuncVoucher.ConvertToInt16(row["num"]);
                            }
                            if (EBCtrl.dtBodyData.Columns.Contains("isGift")
                                && row["isGift"] != null)
                            {
                                bIsGift = PubFuncVoucher.ConvertToBoolean(row["isGift"]);
                            }
                            dataRowList.Add(row);
                        }
                    }
                    if (dataRowList.Count > 1)
                    {
                        // Counts rows with the same num and gift flag as the last matching row.
                        // That row always matches itself, so a count above 1 means a duplicate.
                        // For example, nums 2, 3, 2 give 2 and raise the question. Nums 2, 2, 3
                        // compare against 3, give 1, and pass.
                        int suitSkuSame = 0;
                        foreach (DataRow row in dataRowList)
                        {
                            if (EBCtrl.dtBodyData.Columns.Contains("num")
                                && row["num"] != null
                                && suitSkuNum == PubFuncVoucher.ConvertToInt16(row["num"]))
                            {
                                if (EBCtrl.dtBodyData.Columns.Contains("isGift")
                                    && row["isGift"] != null
                                    && bIsGift == PubFuncVoucher.ConvertToBoolean(row["isGift"]))
                                {
                                    suitSkuSame++;
                                }
                            }
                        }
                        if (suitSkuSame > 1)
                        {
                            // A Yes answer returns false so the rows can be edited; any other
                            // answer lets the save continue.
                            if (DevTips.Question("订单表体存在编码相同的套件商品行【" + suitSkuCode + "】，会影响买赠促销活动计算，是否返回修改订单商品行？", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                return false;
                            }
                        }
                    }
                }
            }


            // Reached only when no check failed and the user chose to go on for every duplicate
            // suit SKU.
            return true;
        }
        /// <summary>
        /// 检查表头自定义项非空
        /// </summary>
        /// <returns></returns>
        private string CheckHeadDefineInfo()
        {
            // Required flag carried from one template row to the next. It starts as "true", and a
            // template isnull value of "false" marks the item as required.
            string strinfo = "";
            string itemname = "";
            string itemvalue = "";
            string value = "";
            string bHasValue = "true";

            // DataTable.Select returns an empty array, not null, when nothing matches. In that
            // case the loop simply does not run.
            if (dtHeadTemplate.Select("fieldname like 'tradeOrderCustomItem_define%'") != null)
            {
                DataRow[] drArrayHead = dtHeadTemplate.Select("fieldname like 'tradeOrderCustomItem_define%'");
                foreach (DataRow dataRow in drArrayHead)
                {
                    itemname = dataRow["fieldname"].ToString();
                    itemvalue = dataRow["cardformula1"].ToString();
                    value = EBCtrl.GetHeadValue(itemname);
                    // If isnull is null, the previous template row's flag stays in force.
                    if (dataRow["isnull"] != null)
                    {
                        bHasValue = dataRow["isnull"].ToString();
                    }
                    if (string.IsNullOrEmpty(value) && bHasValue.ToLower() == "false")
                    {
                        // Substring(27) drops the 27-character "tradeOrderCustomItem_define"
                        // prefix, so "tradeOrderCustomItem_define3" is shown as "3", followed by
                        // the cardformula1 caption.
                        strinfo = strinfo + "表头自定义项" + itemname.Substring(27, itemname.Length - 27) + ":" + itemvalue + "不能为空 \r\n";
                    }
                }
            }
            return strinfo;
        }
        /// <summary>
        /// Same rule as CheckHeadDefineInfo, applied to each body row. Lines are produced per item
        /// and then per row, one for each empty required cell.
        /// </summary>
        private string CheckBodyDefineInfo()
        {
            string strinfo = "";
            string itemname = "";
            string itemvalue = "";
            string value = "";
            string bHasValue = "true";
            // The row count is read once and used for every custom item.
            int count = EBCtrl.GetRowsCount();
            if (dtBodyTemplate.Select("fieldname like 'tradeOrderDetailCustomItem_define%'") != null)
            {
                DataRow[] drArrayBody = dtBodyTemplate.Select("fieldname like 'tradeOrderDetailCustomItem_define%'");
                foreach (DataRow dataRow in drArrayBody)
                {
                    itemname = dataRow["fieldname"].ToString();
                    itemvalue = dataRow["cardformula1"].ToString();
                    if (dataRow["isnull"] != null)
                    {
                        bHasValue = dataRow["isnull"].ToString();
                    }
                    for (int i = 0; i < count; i++)
                    {
                        // Only rows whose data-table goodtype is "0" or "1" are checked. Other
                        // goods types may leave required items empty.
                        if (EBCtrl.GetBodyDataTableValue(i, "goodtype") == "0" || EBCtrl.GetBodyDataTableValue(i, "goodtype") == "1")
                        {
                            value = EBCtrl.GetBodyValue(i, itemname);
                            if (string.IsNullOrEmpty(value) && bHasValue.ToLower() == "false")
                            {
                                // Substring(33) drops the 33-character
                                // "tradeOrderDetailCustomItem_define" prefix, so
                                // "tradeOrderDetailCustomItem_define5" is shown as "5".
                                strinfo = strinfo + "第" + (i + 1).ToString() + "行表体自定义项" + itemname.Substring(33, itemname.Length - 33) + ":" + itemvalue + "不能为空 \r\n";
                            }
                        }
                    }
                }
            }
            return strinfo;
        }

        private void btn_Save_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveVoucherClosePage();
        }

        public void SaveVoucherClosePage()
        {
            // bclosed stays false if SaveVoucher fails, and the form stays open.
            bclosed = false;
            EBCtrl.SetFocusNull();
            if (SaveVoucher())
            {
                bclosed = true;

                //保存成功后关闭页面
                try
                {
                    // Only an exception whose message is exactly "修改失败请勿关闭" keeps the form open.
                    // Any other exception from the subscriber is caught, and the form still
                    // closes.
                    if (eventSaveJson != null)
                        eventSaveJson(dataJson, true, _autoid, VoucherUtfs, PageName, Action);
                }
                catch (Exception ex)
                {
                    if (ex.Message == "修改失败请勿关闭")
                    {
                        return;
                    }
                }

                bclosed = true;
                Close();
            }
        }

        /// <summary>
        /// Builds dataJson without running SaveCheck. In Brow state it clears dataJson instead.
        /// </summary>
        public void SaveVoucherClosePageJson()
        {
            if (EBCtrl.CurState == EBVoucherState.Brow)
            {
                dataJson = string.Empty;
                return;
            }
            string saveJson = EBCtrl.GetDataSaveJson(false);
            dataJson = saveJson;
        }

        /// <summary>
        /// 是否关闭交易单
        /// </summary>
        /// <returns></returns>
        private bool isCloseTrade()
        {
            // True only when the isClosed column exists and the first head row holds "1". This
            // reads Rows[0], so the head table must have at least one row.
            string fieldName = "isClosed";
            if (dtHeadData.Columns.Contains(fieldName))
            {
                if (dtHeadData.Rows[0][fieldName] != null &&
                    dtHeadData.Rows[0][fieldName].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 保存交易单
        /// </summary>
        /// <returns></returns>
        private bool SaveVoucher()
        {
            // Any exception from unloading, checking or building the JSON is shown as a message
            // and turns into false.
            try
            {
                // Called before SaveCheck, so the checks and the JSON both run after it.
                EBCtrl.ProtectUnLoad();
                if (!SaveCheck()) return false;
                string saveJson = string.Empty;
                // When isRefTrade is "addref", the JSON comes from GetDataRefSaveJson instead of
                // GetDataSaveJson(false).
                if (isRefTrade == "addref")
                {
                    saveJson = EBCtrl.GetDataRefSaveJson();
                }
                else
                {
                    saveJson = EBCtrl.GetDataSaveJson(false);
                }
                PubFuncList.LogInfo(" 单据保存 JSON = " + saveJson);
                // dataJson is what SaveVoucherClosePage later passes to eventSaveJson.
                dataJson = saveJson;
                DialogResult = DialogResult.OK;

                return true;
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.AttentionMsg);
                return false;
            }
        }

        private void btn_AddLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The value returned by AddLine is handed to ProcessAfterAddLine.
            int xx = EBCtrl.AddLine();
            ProcessAfterAddLine(xx);
        }

        //*删除表体*//
        private void btn_DelLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Deleting is refused when exactly one body row remains, so the body never becomes
            // empty through this button.
            if (EBCtrl.GetRowsCount() == 1)
                DevTips.ShowMsg("至少应保留一行表体。", DevTips.MsgType.AttentionMsg);
            else EBCtrl.DelLine();
        }


        /// <summary>
        /// 设置按钮状态属性
        /// </summary>
        private void SetButtonEnable()
        {

            // Every button starts disabled, and only the Edit branch below enables any of them
            // again. Add, modify and delete are also hidden, and the navigation and insert-line
            // buttons stay disabled.
            btn_Add.Enabled = false; btn_Modify.Enabled = false; btn_del.Enabled = false;

            btn_Add.Visibility = BarItemVisibility.Never;
            btn_Modify.Visibility = BarItemVisibility.Never;
            btn_del.Visibility = BarItemVisibility.Never;

            btn_Save.Enabled = false;
            btn_AddLine.Enabled = false;
            btn_DelLine.Enabled = false;
            btn_InsertLine.Enabled = false;

            btn_First.Enabled = false;
            btn_Previous.Enabled = false;
            btn_Next.Enabled = false;
            btn_Last.Enabled = false;

            Text = "订单浏览";
            if (bAdd) Text = "订单新增";
            else Text = "订单修改";

            if (EBCtrl.CurState == EBVoucherState.Edit)
            {

                // Without bHasAuth, save and line editing stay disabled, whatever the card type.
                if (bHasAuth) //权限
                {
                    btn_Save.Enabled = true;
                    // Exchange orders keep save but not line editing. Bucha orders are then
                    // checked through _cardType, and line editing is turned off even with
                    // bHasAuth.
                    if (cardType != enumCardType.EXCHANGE_ORDER)  //换货订单不能修改表体
                    {
                        btn_AddLine.Enabled = true;
                        btn_DelLine.Enabled = true;
                    }
                }
                else
                {
                    btn_Save.Enabled = false;
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                }
                if (_cardType == enumCardType.BUCHA_ORDER)  //如果是补差订单，不允许修改表体
                {
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                }

                string headStatus = "sys_Status";
                string status = string.Empty;
                // Status is read only when dtHeadData has a row and a sys_Status column. When
                // status is "finapprove", line editing is disabled after all the rules above.
                if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(headStatus))
                {
                    status = dtHeadData.Rows[0][headStatus].ToString();
                }
                if (status == "finapprove")
                {
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                }


            }
            // Runs in every state, after the Edit-only rules.
            setBtnVisible(bAdd);
        }

        #region
        //单身关联清除功能
        private void ClearRefFields(int row, string fieldname)
        {
            //fieldname 的文档ID
            string cRefRetIdStr = GetBodyTemplateValue(fieldname, "cRefRetId");
            // The template's cRefRetId is parsed as a JSON object. Each key is a body field name
            // that is blanked on the given row, and the values are ignored. For example,
            // {"a":"x","b":"y"} clears fields a and b.
            Dictionary<string, string> RetIdDicValue = JsonConvert.DeserializeObject<Dictionary<string, string>>(cRefRetIdStr);
            foreach (string refFieldname in RetIdDicValue.Keys)
            {
                EBCtrl.SetBodyValue_NoTrigger(row, refFieldname, "", ref errInfo);
            }
        }
        #endregion
    }
}
