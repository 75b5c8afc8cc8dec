/*
 * Validates a refund voucher before saving, reacts to edits in its head and body, and fills body
 * rows from reference lookups. SaveMatchCheck checks head fields, then each body row, then the
 * template-driven custom fields through CheckHeadDefineInfo and CheckBodyDefineInfo, and stops at
 * the first failure with a warning. Body edits recompute the head refundNum from rows not labelled
 * "hh", store money fields with two decimals, and send product, warehouse and provider edits
 * through FillRowByNoInterfaceRefer, which looks up reference data and writes the returned columns
 * into the row. A refund_type head edit resets row quantities, and UpdateHeadInboundStatus then
 * derives inbound_status from the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using Newtonsoft.Json;
using DevExpress.XtraEditors;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmRefundVoucher : FrmVoucherBase
    {

        /// <summary>
        /// 保存前校验
        /// </summary>
        /// <returns></returns>
        private bool SaveMatchCheck()
        {
            // The row count is read once here, so every later per-row loop in this method uses the
            // count taken at the start of validation.
            int row = 0;
            row = Voucher.GetRowsCount();
            string refund_type = Voucher.GetHeadValue("refund_type");
            //如果是新增单据不用校验
            if (!bAdd && string.IsNullOrEmpty(Voucher.GetHeadValue("department")))
            {
                DevTips.ShowMsg("部门不能为空！", DevTips.MsgType.warning);
                return false;
            }
            //如果是新增单据不用校验
            if (!bAdd && string.IsNullOrEmpty(Voucher.GetHeadValue("customer")))
            {
                DevTips.ShowMsg("客户不能为空！", DevTips.MsgType.warning);
                return false;
            }

            // Unlike department and customer, refund_type and shop_name are required whatever the
            // value of bAdd.
            if (string.IsNullOrEmpty(refund_type))
            {
                DevTips.ShowMsg("退款类型不能为空，请检查！", DevTips.MsgType.warning);
                return false;
            }

            string shop_name = Voucher.GetHeadValue("shop_name");

            if (string.IsNullOrEmpty(shop_name))
            {
                DevTips.ShowMsg("店铺名称不能为空，请检查！", DevTips.MsgType.warning);
                return false;
            }

            // Required header custom fields are checked before the empty-body check, so a voucher
            // with no rows can still fail first on a header custom item.
            string strMsg = CheckHeadDefineInfo();
            if (!string.IsNullOrEmpty(strMsg))
            {
                DevTips.ShowMsg(strMsg, DevTips.MsgType.warning);
                return false;
            }

            if (!(row > 0))
            {
                DevTips.ShowMsg("表体信息不能为空，请检查！", DevTips.MsgType.warning);
                return false;
            }
            // For srctype "4" the quantity and amount check is delegated to checkNumAndFee, and a
            // false result from it aborts the save before any row is examined.
            if (Voucher.GetHeadValue("srctype") == "4")
            {
                if (!checkNumAndFee()) return false;
            }
            // Rows are checked in order and the first failing row ends validation; messages use i
            // + 1, so index 0 is reported as row 【1】.
            for (int i = 0; i < row; i++)
            {
                // The literal text "false" in citemID is treated the same as an empty item code.
                if (string.IsNullOrEmpty(Voucher.GetBodyDataTableValue(i, "citemID")) || (Voucher.GetBodyDataTableValue(i, "citemID")) == "false")
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的商品编码不能为空。", DevTips.MsgType.warning);
                    return false;
                }
                string exchange_lable = Voucher.GetBodyDataTableValue(i, "exchange_lable");

                // Rows labelled "hh" skip every remaining per-row check, so only the item code
                // check above applies to them.
                if (exchange_lable == "hh")
                    continue;

                // For srctype "3", rows of goodtype "0" or "1" must have a positive refundable
                // quantity; rows of goodtype "2" are exempt.
                if (Voucher.GetHeadValue("srctype") == "3")
                {
                    if (Voucher.GetBodyDataTableValue(i, "goodtype") == "0" || Voucher.GetBodyDataTableValue(i, "goodtype") == "1") {
                        if (!(PubFuncVoucher.ConvertToInt16(Voucher.GetBodyDataTableValue(i, "enableNum")) > 0))
                        {
                            DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的可退数量应大于0。", DevTips.MsgType.warning);
                            return false;
                        }
                    }
                }

                if (string.IsNullOrEmpty(Voucher.GetBodyDataTableValue(i, "citemID")) || Voucher.GetBodyDataTableValue(i, "citemID") == "false")
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的商品编码不能为空。", DevTips.MsgType.warning);
                    return false;
                }

                // Blank quantity and blank amount both count as 0 here, so a row with neither
                // filled in fails the check below, while a row with only one of them filled in
                // passes.
                decimal payval = 0;
                if (!string.IsNullOrEmpty(Voucher.GetBodyValue(i, "num")))
                {
                    payval = PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "num"));//退款数量
                }

                decimal feeval = 0;
                if (!string.IsNullOrEmpty(Voucher.GetBodyValue(i, "total_fee")))
                {
                    feeval = PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "total_fee"));//退款金额
                }

                if (payval == 0 && feeval == 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退款金额和退货数量不能同时0。", DevTips.MsgType.warning);
                    return false;
                }
                //退款数量为空的情况
                if (string.IsNullOrEmpty(Voucher.GetBodyValue(i, "num")))
                {
                    // A blank quantity is written back as 0 so that the comparisons below and the
                    // saved row hold a number; for example, num blank with total_fee 10 passes the
                    // zero check and num becomes 0.
                    Voucher.SetBodyValue_NoTrigger(i, "num", 0, ref errInfo);
                }

                // The return quantity may not exceed the refundable quantity; num 3 with enableNum
                // 2 fails, while num 2 with enableNum 2 passes.
                if (PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "num")) > PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "enableNum")))
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退货数量不应大于可退数量。", DevTips.MsgType.warning);
                    return false;
                }
                // The actual received quantity is capped by the return quantity, so with num 2 an
                // actualReturnQuantity of 3 fails.
                if (PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "actualReturnQuantity")) > PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "num")))
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的实际收货数量不应大于退货数量。", DevTips.MsgType.warning);
                    return false;
                }
                // Every row that is not "hh" must carry a refund phase, which is also what the
                // warehouse check further down reads.
                String refund_phase = Voucher.GetBodyDataTableValue(i, "refund_phase");//退款阶段
                if (string.IsNullOrEmpty(refund_phase))
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退款阶段不能为空。", DevTips.MsgType.warning);
                    return false;
                }

                string product_code = Voucher.GetBodyDataTableValue(i, "product_code");
                string goodType = Voucher.GetBodyDataTableValue(i, "goodtype");//商品类型
                // Only goodtype "0" rows require product_code; rows of other goodtypes may leave
                // it empty.
                if (string.IsNullOrEmpty(product_code) && goodType == "0")
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的商品信息不能为空。", DevTips.MsgType.warning);
                    return false;
                }

                // A blank refundable quantity is normalised to 0 both in the row and in the local
                // value before the sign check, so a blank value never fails as negative.
                string enableNum = Voucher.GetBodyDataTableValue(i, "enableNum");
                if (string.IsNullOrEmpty(enableNum))
                {
                    Voucher.SetBodyValue_NoTrigger(i, "enableNum", 0, ref errInfo);
                    enableNum = "0";
                }
                if (PubFuncVoucher.ConvertToDouble(enableNum) < 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的可退数量不能小于0。", DevTips.MsgType.warning);
                    return false;
                }

                string num = Voucher.GetBodyDataTableValue(i, "num");
                if (string.IsNullOrEmpty(num))
                {
                    Voucher.SetBodyValue_NoTrigger(i, "num", 0, ref errInfo);
                    num = "0";
                }
                if (PubFuncVoucher.ConvertToDouble(num) < 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退货数量不能小于0。", DevTips.MsgType.warning);
                    return false;
                }

                string actualReturnQuantity = Voucher.GetBodyDataTableValue(i, "actualReturnQuantity");
                if (string.IsNullOrEmpty(actualReturnQuantity))
                {
                    Voucher.SetBodyValue_NoTrigger(i, "actualReturnQuantity", 0, ref errInfo);
                    actualReturnQuantity = "0";
                }
                if (PubFuncVoucher.ConvertToDouble(actualReturnQuantity) < 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的实际收货数量不能小于0。", DevTips.MsgType.warning);
                    return false;
                }
                // A blank refundable amount is accepted only for gift rows, which get 0 written
                // into the row; a blank on any other row fails.
                string payment = Voucher.GetBodyDataTableValue(i, "payment");
                if (string.IsNullOrEmpty(payment))
                {
                    if (PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(i, "isGift")))
                    {
                        Voucher.SetBodyValue_NoTrigger(i, "payment", 0, ref errInfo);
                        payment = "0";
                    }
                    else {
                        DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的可退金额不能为空。", DevTips.MsgType.warning);
                        return false;
                    }
                    
                }
                if (PubFuncVoucher.ConvertToDouble(payment) < 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的可退金额不能小于0。", DevTips.MsgType.warning);
                    return false;
                }
                // The refund request amount follows the same rule as payment: gift rows default to
                // 0, other rows must have a value.
                string total_fee = Voucher.GetBodyDataTableValue(i, "total_fee");
                if (string.IsNullOrEmpty(total_fee))
                {
                    if (PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(i, "isGift")))
                    {
                        Voucher.SetBodyValue_NoTrigger(i, "total_fee", 0, ref errInfo);
                        total_fee = "0";
                    }
                    else {
                        DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退款申请金额不能为空。", DevTips.MsgType.warning);
                        return false;
                    }
                   
                }
                if (PubFuncVoucher.ConvertToDouble(total_fee) < 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退款申请金额不能小于0。", DevTips.MsgType.warning);
                    return false;
                }
                //退款申请金额不能大于可退金额
                if (PubFuncVoucher.ConvertToDouble(total_fee) > PubFuncVoucher.ConvertToDouble(payment))
                {
                    // For example, a total_fee of 120 against a payment of 100 fails here, while
                    // 100 against 100 passes.
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退款申请金额不能大于可退金额。", DevTips.MsgType.warning);
                    return false;
                }
                #region 收货仓库校验 统一修改为非必输 不查询上下游合作
                // refund_phase and num are read again here: id holds the phase, and q holds num
                // converted with ConvertToInt16.
                String id = Voucher.GetBodyDataTableValue(i, "refund_phase");
                int q = PubFuncVoucher.ConvertToInt16(Voucher.GetBodyValue(i, "num"));
                exchange_lable = Voucher.GetBodyDataTableValue(i, "exchange_lable");
                goodType = Voucher.GetBodyDataTableValue(i, "goodtype");//商品类型

                if (exchange_lable != "hh")
                {
                    if (goodType == "0")
                    {
                        string iWarehouseId = Voucher.GetBodyValue(i, "iWarehouseId");
                        string Warehouse_code = Voucher.GetBodyValue(i, "Warehouse_code");
                        // Only after-sale rows with a positive quantity need a destination. The
                        // warehouse counts as missing if either its id or its code is empty, and
                        // the provider counts as missing if either its code or its name is empty;
                        // the row fails only when both are missing.
                        if (id == "aftersale" && q > 0)
                        {
                            
                            bool bWarehouse = string.IsNullOrEmpty(iWarehouseId) || string.IsNullOrEmpty(Warehouse_code);
                            
                            string provider_Code = Voucher.GetBodyValue(i, "provider_Code");
                            string provider = Voucher.GetBodyValue(i, "provider");
                            bool bProvider = string.IsNullOrEmpty(provider_Code) || string.IsNullOrEmpty(provider);
                            if (bWarehouse && bProvider)
                            {
                                DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的仓库和服务商不能同时为空。", DevTips.MsgType.warning);
                                return false;
                            }
                        }
                    }
                }

                #endregion
            }

            // Body custom fields are checked only after every row has passed the checks above.
            string strMsg2 = CheckBodyDefineInfo();
            if (!string.IsNullOrEmpty(strMsg2))
            {
                DevTips.ShowMsg(strMsg2, DevTips.MsgType.warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one message listing every required header custom field that is empty, instead of
        /// stopping at the first, and returns an empty string when none is missing. A template row
        /// counts as required when its isnull text equals "false" in any letter case, and its label
        /// comes from cardformula1.
        /// </summary>
        private string CheckHeadDefineInfo()
        {
            string strReturn = "";
            string strFieldName = "";
            string strFieldText = "";
            string strFieldValue = "";
            string strIsUnNull = "true";
            if (dtHeadTemplate.Select("fieldname like 'refundOrderCustomItem_define%'") != null)
            {
                DataRow[] arrayRow = dtHeadTemplate.Select("fieldname like 'refundOrderCustomItem_define%'");
                foreach (DataRow row in arrayRow)
                {
                    //cardformula1
                    strFieldName = row["fieldname"].ToString();
                    strFieldText = row["cardformula1"].ToString();
                    strFieldValue = Voucher.GetHeadValue(strFieldName);

                    if (row["isnull"] != null)
                    {
                        strIsUnNull = row["isnull"].ToString();
                    }

                    if (string.IsNullOrEmpty(strFieldValue) && strIsUnNull.ToLower() == "false")
                    {
                        // The field is named by its fieldname minus the first 27 characters,
                        // followed by its label, and each entry ends with a line break so the
                        // combined text shows one field per line.
                        strReturn = strReturn + "表头自定义项" + strFieldName.Substring(27, strFieldName.Length - 27) + ":" + strFieldText + "不能为空 \r\n";
                    }
                }
            }

            return strReturn;
        }

        /// <summary>
        /// For each custom body field in the template, checks every row of goodtype "0" or "1" and
        /// adds one line per empty required cell. The line gives the row number, counted from 1,
        /// and the field name minus its first 33 characters. Rows of other goodtypes are never
        /// reported.
        /// </summary>
        private string CheckBodyDefineInfo()
        {
            string strReturn = "";
            string strFieldName = "";
            string strFieldText = "";
            string strFieldValue = "";
            string strIsUnNull = "true";
            int rows = Voucher.GetRowsCount();
            if (dtBodyTemplate.Select("fieldname like 'refundOrderDetailCustomItem_define%'") != null)
            {
                DataRow[] arrayRow = dtBodyTemplate.Select("fieldname like 'refundOrderDetailCustomItem_define%'");
                foreach (DataRow row in arrayRow)
                {
                    strFieldName = row["fieldname"].ToString();
                    strFieldText = row["cardformula1"].ToString();
                    if (row["isnull"] != null)
                    {
                        strIsUnNull = row["isnull"].ToString();
                    }
                    for (int i = 0; i < rows; i++)
                    {

                        if (Voucher.GetBodyDataTableValue(i, "goodtype") == "0" || Voucher.GetBodyDataTableValue(i, "goodtype") == "1")
                        {
                            strFieldValue = Voucher.GetBodyValue(i, strFieldName);
                            if (string.IsNullOrEmpty(strFieldValue) && strIsUnNull.ToLower() == "false")
                            {
                                strReturn = strReturn + "第" + (i + 1).ToString() + "行表体自定义项" + strFieldName.Substring(33, strFieldName.Length - 33) + ":" + strFieldText + "不能为空 \r\n";
                            }
                        }
                    }
                }
            }
            return strReturn;
        }


        /// <summary>
        /// EBControl：表体数据发生变化事件
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        /// <param name="ret"></param>
        protected override void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
            // Any exception in the handler is logged and swallowed, so the edit goes ahead and any
            // values already written before the failure stay in place.
            try
            {
                DataTable dt = new DataTable();
                switch (fieldName.ToLower())
                {
                    // The new quantity is written first so that the sum below already includes it.
                    case "num":
                        if (fieldValue != fieldOldValue)
                        {
                            double total_num = 0;
                            string exchange_lable = string.Empty;
                            Voucher.SetBodyValue_NoTrigger(row, fieldName, fieldValue, ref errInfo);

                            // The loop bound is the table row count minus the number of deleted
                            // rows; for example, 5 rows with 1 deleted gives indexes 0 to 3.
                            dt = Voucher.BodyData;
                            int r = dt.Rows.Count;
                            DataView dv = Voucher.GetBodyView_Deleted();
                            if (dv != null && dv.Count > 0)
                            {
                                DataTable filterDT = new DataTable();
                                filterDT = dv.ToTable();
                                r = r - filterDT.Rows.Count;
                            }

                            for (int i = 0; i < r; i++)
                            {
                                exchange_lable = Voucher.GetBodyDataTableValue(i, "exchange_lable");

                                if (exchange_lable != "hh")
                                {
                                    total_num += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "num"));
                                }
                            }
                            // refundNum becomes the sum of num over the rows not labelled "hh";
                            // rows with num 2 and 3 plus an "hh" row with 4 give a total of 5.
                            Voucher.SetHeadValue_NoTrigger("refundNum", total_num.ToString(), ref errInfo);

                            exchange_lable = Voucher.GetBodyDataTableValue(row, "exchange_lable");

                            // For rows not labelled "hh", the received quantity follows the edited
                            // quantity, which keeps actualReturnQuantity within num as
                            // SaveMatchCheck requires.
                            if (exchange_lable != "hh")
                            {
                                Voucher.SetBodyValue_NoTrigger(row, "actualReturnQuantity", fieldValue, ref errInfo);
                            }
                        }

                        break;

                    // The refundable amount is stored with two decimals, for example "12.5"
                    // becomes "12.50", and then ReCalNumAndFee runs. fieldValue is reformatted
                    // even when the value is unchanged, so the cell always shows the same format.
                    case "payment":
                        if (fieldValue != fieldOldValue)
                        {
                            Voucher.SetBodyValue_NoTrigger(row, fieldName, PubFuncVoucher.ConvertToDouble(fieldValue).ToString("#0.00"), ref errInfo);
                            ReCalNumAndFee();
                        }

                        fieldValue = PubFuncVoucher.ConvertToDouble(fieldValue).ToString("#0.00");

                        break;

                    // All product identity fields share one path. For srctype 4, 6 or 7 on a "th"
                    // row, ChangeModifyScrtypeRefExchange runs and fieldValue is replaced with a
                    // new GUID in 32-digit hex ("N") form before the checks below.
                    case "citemcode":
                    case "citemname":
                    //取物料、商品编码和商品名称
                    case "product_code":
                    case "product_name":
                    case "product_skucode":
                        //捞多次售后单从上游带过来的情况和手工添加同一件商品时需要将其变为不同行
                        if ((Voucher.GetHeadValue("srctype") == "4" || Voucher.GetHeadValue("srctype") == "6" || Voucher.GetHeadValue("srctype") == "7"))
                        {
                            string exchange_lable = Voucher.GetBodyDataTableValue(row, "exchange_lable");

                            if (exchange_lable == "th")
                            {
                                ChangeModifyScrtypeRefExchange();
                                //退单商品发生变化之后需要将行号改掉
                                fieldValue = Guid.NewGuid().ToString("N");
                            }
                        }

                        // An emptied product field clears every field listed in the template's
                        // cRefRetId map and also clears dealPrice. Otherwise the row is filled
                        // from ec_productskuref, the deal price is fetched, and ret is set to 0
                        // when the lookup finds nothing.
                        if (string.IsNullOrEmpty(fieldValue))
                        {
                            ClearRefFields(row, fieldName);
                            Voucher.SetBodyValue_NoTriggerStock(row, "dealPrice", "", ref errInfo);
                        }
                        else
                        {
                            bool isRefValue = FillRowByNoInterfaceRefer("ec_productskuref", false, row, fieldName, ref fieldValue);

                            setDealPrice(row);

                            if (!isRefValue)
                                ret = 0;
                        }


                        break;
                    // fieldName has been lowercased, so the template field provider_Code is
                    // handled here; it is filled through the ec_customerref lookup.
                    case "provider_code":
                        if (string.IsNullOrEmpty(fieldValue))
                        {
                            ClearRefFields(row, fieldName);
                        }
                        else
                        {
                            bool isRefValue = FillRowByNoInterfaceRefer("ec_customerref", false, row, fieldName, ref fieldValue);
                            if (!isRefValue)
                                ret = 0;
                        }

                        break;

                    case "total_fee":
                        if (fieldValue != fieldOldValue)
                        {
                            Voucher.SetBodyValue_NoTrigger(row, fieldName, PubFuncVoucher.ConvertToDouble(fieldValue).ToString("#0.00"), ref errInfo);
                            ReCalNumAndFee();
                        }

                        fieldValue = PubFuncVoucher.ConvertToDouble(fieldValue).ToString("#0.00");

                        break;

                    // Warehouse code and name edits follow the same clear-or-lookup pattern, using
                    // aa_warehouseref.
                    case "warehouse_code":
                    case "warehouse_name":
                        if (string.IsNullOrEmpty(fieldValue))
                        {
                            ClearRefFields(row, fieldName);
                        }
                        else
                        {
                            bool isRefValue = FillRowByNoInterfaceRefer("aa_warehouseref", false, row, fieldName, ref fieldValue);
                            if (!isRefValue)
                                ret = 0;
                        }
                        break;
                    // An emptied batch is written back explicitly as an empty string.
                    case "cbatch":
                        if (fieldValue == "")
                        {
                            Voucher.SetBodyValue_NoTrigger(row, "cbatch", "", ref errInfo);
                        }

                        break;

                    // Marking a row as a gift zeroes both of its amounts, which matches
                    // SaveMatchCheck accepting 0 amounts on gift rows.
                    case "isgift":
                        if (fieldValue == "1")
                        {
                            double tmpvalue = 0;
                            Voucher.SetBodyValue_NoTrigger(row, "total_fee", tmpvalue.ToString("#0.00"), ref errInfo);
                            Voucher.SetBodyValue_NoTrigger(row, "payment", tmpvalue.ToString("#0.00"), ref errInfo);
                        }

                        break;
                    // goodtype "2" zeroes both num and enableNum; that goodtype is also left out
                    // of the srctype "3" quantity check and of the body custom-field check.
                    case "goodtype":
                        if (fieldValue == "2")
                        {
                            double tmpvalue = 0;
                            Voucher.SetBodyValue_NoTrigger(row, "num", tmpvalue.ToString("#0.00"), ref errInfo);
                            Voucher.SetBodyValue_NoTrigger(row, "enableNum", tmpvalue.ToString("#0.00"), ref errInfo);
                        }

                        break;

                }
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write("售后单单据表体数据发生变化时异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 清空参照字段
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        private void ClearRefFields(int row, string fieldname)
        {
            // The template's cRefRetId for this field is a JSON object, and every one of its keys
            // is emptied on the same row.
            string strRefRetId = GetBodyTemplateValue(fieldname, "cRefRetId");
            Dictionary<string, string> clearDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(strRefRetId);
            foreach (var key in clearDict.Keys)
            {
                Voucher.SetBodyValue_NoTrigger(row, key, "", ref errInfo);
            }

        }

        /// <summary>
        /// 参照有填值回参现实
        /// </summary>
        /// <param name="refid"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        /// <returns></returns>
        public bool FillRowByNoInterfaceRefer(string refid, bool bHeader, int row, string fieldname, ref string fieldvalue)
        {
            // Body product and warehouse fields, and also provider_Code whatever bHeader is, go
            // through the lookup; any other field returns true without changes.
            try
            {
                DataTable dtReturn = null;
                if (bHeader == false && (fieldname == "product_code" || fieldname == "product_name" || fieldname == "product_skucode" || fieldname == "Warehouse_code" || fieldname == "Warehouse_name" || fieldname == "Whouse_Code") || fieldname == "provider_Code")
                {
                    // An empty value calls FillBodyAfterReferMultiLine with a null table and the
                    // return fields from GetRefReturnFields, and the method then returns true.
                    if (fieldvalue == "")
                    {
                        FillBodyAfterReferMultiLine(row, fieldname, dtReturn, GetRefReturnFields(refid, fieldname), true);
                    }
                    else
                    {

                        // No matching row shows a message and returns false, which the
                        // body-changed handler turns into ret = 0.
                        dtReturn = PubFuncList.GetPopDevRefNoInterfaceData(refid, bHeader, row, fieldname, fieldvalue);
                        if (dtReturn.Rows.Count == 0)
                        {
                            PubFuncVoucher.MsgBox("没有找到匹配的数据源。");
                            return false;
                        }
                        //获取回填字段信息
                        Dictionary<string, string> dbRetFields = GetRefReturnFieldsForRef(refid, fieldname);
                        // The return-field map decides which columns of the result go into which
                        // row fields. The cell value then becomes the mapped column of the first
                        // result row, so a lookup that returns several rows shows only the first
                        // match in the edited cell.
                        FillBodyAfterReferMultiLine(row, fieldname, dtReturn, dbRetFields, true);

                        fieldvalue = dtReturn.Rows[0][dbRetFields[fieldname]].ToString();
                        if (Voucher != null) Voucher.SetFocusNull();
                        return true;
                    }
                }

                return true;
            }
            catch (Exception e2)
            {
                // Errors are logged with their stack trace and then thrown again, so the caller's
                // own handler still sees them.
                Logger.LogErr("ERR: e2.Message = " + e2.Message + " e2.StackTrace = " + e2.StackTrace);
                throw e2;
            }
        }

        /// <summary>
        /// Reads the cRefRetId JSON map from the body template only for refids listed in
        /// RefConfig.ReturnReflist; for any other refid it returns an empty map.
        /// </summary>
        private Dictionary<string, string> GetRefReturnFieldsForRef(string refid, string cRefRetId)
        {
            Dictionary<string, string> jsonDict = new Dictionary<string, string>();
            if (RefConfig.ReturnReflist().Contains(refid))
            {
                cRefRetId = GetBodyTemplateValue(cRefRetId, "cRefRetId");
                jsonDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(cRefRetId);
            }

            return jsonDict;
        }

        /// <summary>
        /// 移动表体光标事件
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        protected override void EBCtrl_eventFocusedCellChanged(int row, string fieldname)
        {
            string fieldName = fieldname.ToLower();
            //捞多次售后单从上游带过来的情况和手工添加同一件商品时需要将其变为不同行
            if ((Voucher.GetHeadValue("srctype") == "4" || Voucher.GetHeadValue("srctype") == "6" || Voucher.GetHeadValue("srctype") == "7"))
            {
                // Moving the focus onto a "th" row in srctype 4, 6 or 7 triggers the same
                // ChangeModifyScrtypeRefExchange call as editing its product fields or confirming
                // a reference on it.
                string exchange_lable = Voucher.GetBodyDataTableValue(row, "exchange_lable");

                if (exchange_lable == "th")
                {
                    ChangeModifyScrtypeRefExchange();
                }
            }
        }

        /// <summary>
        /// Only a refund_type change reacts here, and only while the head refund_phase is
        /// "aftersale".
        /// </summary>
        protected override void EBCtrl_eventHeadValueChanged(string fieldName, string fieldValue, string fieldOldValue, ref int ret)
        {
            if (fieldName == "refund_type")
            {
                if (Voucher.GetHeadValue("refund_phase") == "aftersale")
                {
                    updateNumAndInbound(fieldName, fieldValue, fieldOldValue);
                }
            }
        }
        /// <summary>
        /// 联动修改 退换货数量 退货类型
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fieldValue"></param>
        /// <param name="fieldOldValue"></param>
        private void updateNumAndInbound(string fieldName, string fieldValue, string fieldOldValue)
        {
            // Any refund_type other than "1" sets num and actualReturnQuantity to enableNum on
            // every table row and sums num into refundNum; for example, enableNum values 2 and 3
            // give a refundNum of 5. Type "1" zeroes the quantities and refundNum instead.
            if (fieldValue != "1")
            {
                double total = 0;
                for (int j = 0; j < Voucher.dtBodyData.Rows.Count; j++)
                {
                    Voucher.SetBodyValue_NoTrigger(j, "num", Voucher.GetBodyValue(j, "enableNum"), ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(j, "actualReturnQuantity", Voucher.GetBodyValue(j, "enableNum"), ref errInfo);
                    total += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(j, "num"));
                }
                Voucher.SetHeadValue_NoTrigger("refundNum", total.ToString(), ref errInfo);
            }
            else
            {
                for (int j = 0; j < Voucher.dtBodyData.Rows.Count; j++)
                {
                    Voucher.SetBodyValue_NoTrigger(j, "num", "0", ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(j, "0", Voucher.GetBodyValue(j, "enableNum"), ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(j, "actualReturnQuantity", "0", ref errInfo);
                }
                Voucher.SetHeadValue_NoTrigger("refundNum", "0", ref errInfo);
            }

            // The inbound status is recomputed after either branch, because it depends on the num
            // values just written.
            UpdateHeadInboundStatus();
        }
        /// <summary>
        /// Sets inbound_status to "2" when no row that is not "hh" is an after-sale row with a
        /// positive num, and to "0" otherwise. An empty body gives "2"; one after-sale row with num
        /// 1 gives "0". Deleted rows are left out of the count in the same way as the refundNum
        /// sum.
        /// </summary>
        private void UpdateHeadInboundStatus()
        {
            bool bIsRefundNum = false;
            int rows = Voucher.dtBodyData.Rows.Count;
            DataView dv = Voucher.GetBodyView_Deleted();
            if (dv != null && dv.Count > 0)
            {
                DataTable filterDT = new DataTable();
                filterDT = dv.ToTable();
                rows = rows - filterDT.Rows.Count;
            }
            string exchange_lable = null;
            bool bRefund = true;
            for (int i = 0; i < rows; i++)
            {
                exchange_lable = Voucher.GetBodyDataTableValue(i, "exchange_lable");
                if (exchange_lable != "hh")
                {
                    if (Voucher.GetBodyDataTableValue(i, "refund_phase") == "aftersale" && PubFuncVoucher.ConvertToInt16(Voucher.GetBodyDataTableValue(i, "num")) > 0)
                    {
                        bRefund = false;
                    }
                }
            }

            if (bRefund)
            {
                Voucher.SetHeadValue_NoTrigger("inbound_status", "2", ref errInfo);
            }
            else
            {
                Voucher.SetHeadValue_NoTrigger("inbound_status", "0", ref errInfo);
            }
        }
        /// <summary>
        /// 输入参照对话框点击了确定之后的触发事件
        /// </summary>
        /// <param name="refId"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="dtReturn"></param>
        protected override void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, DataTable dtReturn)
        {
         

            // Confirming a warehouse reference resets RefData.shopIds.
            if (refId == "aa_warehouseref")
            {
                RefData.shopIds = null;
            }

            // For srctype 4, 6 or 7, a confirmed reference on a "th" row, other than for
            // Warehouse_code or provider_Code, only runs ChangeModifyScrtypeRefExchange and
            // returns, so the returned data is not written into the row.
            bool modify = Voucher.GetHeadValue("srctype") == "4" || Voucher.GetHeadValue("srctype") == "6" || Voucher.GetHeadValue("srctype") == "7";
            if (modify && fieldname != "Warehouse_code" && fieldname != "provider_Code")
            {
                string exchange_lable = Voucher.GetBodyDataTableValue(row, "exchange_lable");
                if (exchange_lable == "th")
                {
                    ChangeModifyScrtypeRefExchange();

                    return;
                }
            }
            
            try
            {
                
                Logger.LogInfo("参照返回数据集 开始  refId = " + refId + " fieldName = " + fieldname);

                // An empty or null result is logged and otherwise ignored, which leaves the row
                // unchanged.
                if (dtReturn == null || dtReturn.Rows.Count < 1)
                {
                    Logger.LogErr("参照返回数据集为空。 refId = " + refId + " fieldName = " + fieldname);
                    return;
                }
                //表体
                if (bHeader == false && ((RefConfig.ReturnReflist().Contains(refId)) || (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))))
                {
                    if (dtReturn.Rows.Count > 0)
                    {
                        // Body rows are filled for refids in RefConfig.ReturnReflist and for
                        // custom "define" fields; unlike FillRowByNoInterfaceRefer, this call
                        // passes false as the last argument.
                        FillBodyAfterReferMultiLine(row, fieldname, dtReturn, GetRefReturnFields(refId, fieldname), false);
                    }
                }

                // The current cell is refreshed from the data source only when exactly one row
                // came back.
                if (dtReturn.Rows.Count == 1)
                    Voucher.DisplayCurCellValueFromDataSource();

                Logger.LogInfo("参照返回数据集 结束  refId = " + refId + " fieldName = " + fieldname);
                
                // Product fields picked through the reference dialog also get their deal price, as
                // typed product edits do.
                if (fieldname.ToLower() == "citemid" || fieldname.ToLower() == "citemname" || fieldname.ToLower() == "product_code" || fieldname.ToLower() == "product_name" || fieldname.ToLower() == "product_skucode")
                {
                    setDealPrice(row);
                }

            }
            catch (Exception e2)
            {
                Logger.LogErr("ERR: e2.Message = " + e2.Message + " e2.StackTrace = " + e2.StackTrace);
                throw e2;
            }
        }

        /// <summary>
        /// Asks PubFuncYH.GetQueryDealPrice for the deal price of one unit, sending the shop id,
        /// the productID as productId and the citemID as skuId. The data field of the JSON reply is
        /// stored in dealPrice. Any failure is only logged, and dealPrice keeps its previous value.
        /// </summary>
        private void setDealPrice(int row)
        {
            try
            {
                String shop_id = Voucher.GetHeadValue("shop_id");//店铺的ID
                String productId = Voucher.GetBodyDataTableValue(row, "productID");//物料的ID
                String citemID = Voucher.GetBodyDataTableValue(row, "citemID");//商品的SkuCode
                String quantity = "1";
                Dictionary<string, object> paramString = new Dictionary<string, object>();
                paramString.Add("shopId", shop_id);
                paramString.Add("productId", productId);
                paramString.Add("skuId", citemID);
                paramString.Add("quantity", quantity);

                string dataMsg = PubFuncYH.GetQueryDealPrice(paramString);

                ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(dataMsg);

                Voucher.SetBodyValue_NoTriggerStock(row, "dealPrice", resultMsg.data, ref errInfo);
            }
            catch (Exception e) {
                WriteLogMsg.Write("取经销价异常：" + e.Message + e.StackTrace);
            }
        }
    }
}
