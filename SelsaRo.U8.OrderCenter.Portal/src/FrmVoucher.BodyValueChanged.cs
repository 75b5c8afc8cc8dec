/*
 * Handles a change to one cell in the voucher's body grid. The column that changed decides what
 * happens: the row is filled from a reference lookup, a header address field is cleared, a weight
 * is rolled up to the header, or the row's money amounts are checked and worked out again. Every
 * money column follows the same order: check the new value, read the row's other amounts into the
 * form's s-prefixed members, compute and write the row's payment, fetch header totals through
 * GetHeadData, add this row's new figure, test it against a limit and write the header field. The
 * result goes back to the caller through the ref parameters fieldValue and ret.
 */
using log4net;
using System;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraEditors;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : DevExpress.XtraEditors.XtraForm
    {
        #region 单据对照列表事件
		
		/// <summary>
		/// Called with the grid row, the column name, the new value (by ref, so it can be
		/// rewritten), the previous value and ret (by ref). Branches that finish set ret to 1.
		/// Rejections set ret to 0 and put fieldValue back to fieldOldValue, except the
		/// missing-product path in "num", which uses -1. Columns without a case fall to default and
		/// leave both ref values as they came in.
		/// </summary>
		private void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
            try
            {
                // These are locals reset to zero on every call. GetHeadData fills them by
                // reference. Each money branch then adds the edited row's new figure to one or
                // more of them before writing the header, so no running total carries over from
                // one edit to the next.
                double dNumTotal = 0, dTotalFeeTotal = 0, dPaymentTotal = 0, dDiscountFeeTotal = 0, dAdjustFeeTotal = 0, dPostFeeTotal = 0, dOrderTaxFeeTotal = 0;
                // Passed by ref to every setter below, but never read in this handler.
                String errMsg = "";
                #region 按字段判断
                // Matching is on the lower-cased name, so a column that arrives as "isGift" or
                // "Num" still reaches its case.
                switch (fieldName.ToLower())
                {
                    // Five columns that identify the product share one path: clear the row when
                    // the value is emptied, otherwise fill it from the SKU reference.
                    case "citemid": // 存货编码
                    case "citemname": //存货名称
                    case "product_code"://商品代码
                    case "product_name"://商品名
                    case "product_skucode"://skucode
                        // Emptying any of the five columns clears the fields tied to that column
                        // and blanks dealPrice. dealPrice is written through the NoTriggerStock
                        // setter, which is used only here.
                        if (PubFuncVoucher.StringIsNullOrEmpty(fieldValue))
                        {
                            ClearRefFields(row, fieldName);
                            EBCtrl.SetBodyValue_NoTriggerStock(row, "dealPrice", "", ref errMsg);
                        }
                        else
                        {
                            // fieldValue goes in by ref, so the lookup can replace what the user
                            // typed. A false result only sets ret to 0. dealPrice is still set on
                            // the next line either way.
                            bool bPass = FillRowByNoInterfaceRefer("ec_productskuref", false, row, fieldName, ref fieldValue);
                            setDealPrice(row);
                            if (!bPass)
                                ret = 0; //返回为0不进行后续赋值了
                        }
                        // goodtype is cleared when an earlier non-empty value is replaced, and
                        // this includes clearing the column. The first entry on a new row, where
                        // the old value is empty, leaves goodtype as it is.
                        if (!PubFuncVoucher.StringIsNullOrEmpty(fieldOldValue) && fieldOldValue != fieldValue)
                        {
                            EBCtrl.SetBodyValue_NoTrigger(row, "goodtype", "", ref errMsg);
                        }
                        break;
                    // Same pattern as the product columns, using the "ec_customerref" reference.
                    // There is no dealPrice or goodtype handling.
                    case "provider_code": //供应商代码
                        if (PubFuncVoucher.StringIsNullOrEmpty(fieldValue))
                        {
                            ClearRefFields(row, fieldName);
                        }
                        else
                        {
                            bool bPass = FillRowByNoInterfaceRefer("ec_customerref", false, row, fieldName, ref fieldValue);
                            if (!bPass)
                                ret = 0; //返回为0不进行后续赋值了
                        }
                        break;
                    // The three warehouse columns share one lookup through "aa_warehouseref".
                    case "cwhcode":
                    case "whouse_code":
                    case "whouse_name":
                        if (PubFuncVoucher.StringIsNullOrEmpty(fieldValue))
                        {
                            ClearRefFields(row, fieldName);
                        }
                        else
                        {
                            bool bPass = FillRowByNoInterfaceRefer("aa_warehouseref", false, row, fieldName, ref fieldValue);
                            if (!bPass)
                                ret = 0; //返回为0不进行后续赋值了
                        }
                        break;
                    // The three address cases act only when the value is emptied, clearing the
                    // matching header ID. A non-empty value changes nothing here.
                    case "receiver_state":
                        if (PubFuncVoucher.StringIsNullOrEmpty(fieldValue))
                            EBCtrl.SetHeadValue_NoTrigger("cProvinceID", "", ref errMsg);
                        break;
                    case "receiver_city":
                        if (PubFuncVoucher.StringIsNullOrEmpty(fieldValue))
                            EBCtrl.SetHeadValue_NoTrigger("cCityID", "", ref errMsg);
                        break;
                    case "receiver_district":
                        if (PubFuncVoucher.StringIsNullOrEmpty(fieldValue))
                            EBCtrl.SetHeadValue_NoTrigger("cContyID", "", ref errMsg);
                        break;
                    // The row's new weight and the row index go to GetHeadWeight, which returns
                    // the header total by ref. That total is written with two decimals, so 12.5
                    // becomes "12.50". ret is not touched.
                    case "iorderweight":
                        double Weight, itemTotat;
                        Weight = PubFuncVoucher.ConvertToDouble(fieldValue);
                        itemTotat = 0;
                        this.GetHeadWeight(row, Weight, ref itemTotat);
                        EBCtrl.SetHeadValue_NoTrigger("iweight", itemTotat.ToString("#0.00"), ref errMsg);
                        break;
                    // Checks run in order: the row must have a product_code, then the tax must not
                    // be negative. Zero passes.
                    case "sub_order_tax_fee": // 税金
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        if (PubFuncVoucher.ConvertToDouble(fieldValue) < 0)
                        {
                            DevTips.ShowMsg("关税必须大于0!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        // sOrderTaxFee and the other s-prefixed names, together with
                        // fStorageDiscountMoney, are assigned here without a local declaration.
                        // They are members of the form and still hold the last edit's values after
                        // the handler returns.
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "post_fee"));
                        sTotalFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "total_fee"));
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee"));
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee"));

                        // An empty storage-discount cell counts as 0. Every money case repeats
                        // this same block before it computes payment.
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }
                        // Row payment is total − storage discount − system discount + adjustment +
                        // freight + tax. With 100, 5, 10, 2, 8 and 3 that is 100 − 5 − 10 + 2 + 8
                        // + 3 = 98, written as "98.00".
                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;
                        // The row's payment is written before the header limit checks below. A
                        // rejection from those checks restores fieldValue but does not rewrite
                        // this cell.
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        // Header totals come back from GetHeadData by ref. The current row's new
                        // tax is added next, so the header figure is whatever GetHeadData returned
                        // plus this row's value.
                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);
                        dOrderTaxFeeTotal += sOrderTaxFee;
                        // Each header total is compared with the fixed limit 9.22337203685477E+14.
                        // Going over it reverts the value, sets ret to 0 and skips the header
                        // writes that would follow.
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);

                        // Stores the accepted tax with two decimals, so "3.5" becomes "3.50".
                        fieldValue = sOrderTaxFee.ToString("#0.00");
                        ret = 1;
                        break;
                    // Quantity edit: check the value, scale the row weight, recompute total and
                    // payment, then update the header quantity, amount, payment and tax totals in
                    // that order.
                    case "num":  //数量
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            // Unlike the other rejections this sets ret to -1 and returns. Nothing
                            // follows the switch apart from the catch, so return and break end the
                            // call the same way here; only the ret value differs.
                            ret = -1;
                            fieldValue = fieldOldValue;
                            return;
                        }

                        // Zero and negative quantities are both rejected.
                        if (PubFuncVoucher.ConvertToDouble(fieldValue) <= 0)
                        {
                            DevTips.ShowMsg("数量必须为大于0的整数!", DevTips.MsgType.Error);
                            ret = 0;
                            fieldValue = fieldOldValue;
                            break;
                        }

                        if (Math.Ceiling(Convert.ToDouble(fieldValue)) != Convert.ToDouble(fieldValue))
                        {
                            DevTips.ShowMsg("数量必须为大于0的整数!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }

                        // Counts characters, not magnitude, so a 14-character entry such as
                        // "12345678901234" is rejected.
                        if (fieldValue.Length > 13)
                        {
                            DevTips.ShowMsg("输入的值过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }

                        if (fieldValue != "" && fieldValue != "0")
                        {
                            string OldValue = "";
                            // An empty or "0" old quantity is replaced with 1 as the divisor. This
                            // avoids dividing by zero and means the stored weight is multiplied by
                            // the full new quantity.
                            if (fieldOldValue == "" || fieldOldValue == "0")
                            {
                                OldValue = "1";
                            }
                            else
                            {
                                OldValue = fieldOldValue;
                            }
                            // Weight scales with the quantity ratio. Going from 2 to 6 gives a
                            // ratio of 3, so a row weight of 4.00 becomes 12.00. The header
                            // iweight is then worked out again from that new weight.
                            double dValue = double.Parse(fieldValue) / double.Parse(OldValue);
                            double sitemweight = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "iorderweight"));
                            double weight = sitemweight * dValue;
                            EBCtrl.SetBodyValue_NoTrigger(row, "iorderweight", weight.ToString("#0.00"), ref errMsg);
                            double headWeightTotal = 0;
                            this.GetHeadWeight(row, weight, ref headWeightTotal);
                            EBCtrl.SetHeadValue_NoTrigger("iweight", headWeightTotal.ToString("#0.00"), ref errMsg);
                        }
                        // Reloads the row's inputs, with the new quantity taking the place of the
                        // stored one.
                        sNum = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sPrice = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "price"));
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee"));
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee"));
                        sPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "post_fee"));
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "sub_order_tax_fee"));

                        // Row amount is price × quantity; for example 12.5 × 4 = 50, written as
                        // "50.00". CheckTotalFee runs only after sTotalFee has been assigned.
                        sTotalFee = sPrice * sNum;
                        // When CheckTotalFee returns false, the handler ends with ret as that call
                        // left it. By then the row and header weights have already been written,
                        // but none of the money fields.
                        if (!CheckTotalFee(row, ref ret))
                            return;
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }
                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;

                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);
                        // The quantity limit tests the length of the default ToString text of the
                        // total, rather than the numeric limit used for the money fields.
                        dNumTotal += sNum;
                        if (dNumTotal.ToString().Length > 13)
                        {
                            DevTips.ShowMsg("输入的值使单头数量过大请重新输入!", DevTips.MsgType.Error);
                            ret = 0;
                            fieldValue = fieldOldValue;
                            break;
                        }
                        // Written with default formatting and no fixed decimals, so 7 is stored as
                        // "7".
                        EBCtrl.SetHeadValue_NoTrigger("total_num", dNumTotal.ToString(), ref errMsg);

                        // The row amount is only limit-checked after the header quantity has been
                        // written. A rejection here leaves total_num already updated.
                        if (sTotalFee > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使商品金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetBodyValue_NoTrigger(row, "total_fee", sTotalFee.ToString("#0.00"), ref errMsg);

                        if (sPayment > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        // Header totals roll up in the order goods amount, payment, tax. The first
                        // one that goes over the limit stops the rest.
                        dTotalFeeTotal += sTotalFee;
                        if (dTotalFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头商品金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("total_fee", dTotalFeeTotal.ToString("#0.00"), ref errMsg);

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);

                        dOrderTaxFeeTotal += sOrderTaxFee;
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        // ret becomes 1 only after every limit check passes. fieldValue is left
                        // exactly as typed, because this case does not reformat it.
                        ret = 1;

                        break;
                    // Price edit: same flow as quantity, with the quantity read from the row
                    // instead of the price. There is no weight handling and no header quantity
                    // update.
                    case "price": // 单价
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        // A price of zero or below is rejected unless the row is a gift or the
                        // header doctype is "2". For a non-gift row with doctype "2", zero and
                        // negative prices pass this check.
                        if (PubFuncVoucher.ConvertToDouble(fieldValue) <= 0 && PubFuncVoucher.ConvertToBoolean(EBCtrl.GetBodyValue(row, "isGift")) != true &&
                            EBCtrl.GetHeadValue("doctype") != "2")
                        {
                            DevTips.ShowMsg("价格必须大于0!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        //如果是赠品则价格必为0元,公式为小于0，否则在数量乘价格不等于商品金额时导致混乱
                        if (PubFuncVoucher.ConvertToDouble(fieldValue) < 0 && PubFuncVoucher.ConvertToBoolean(EBCtrl.GetBodyValue(row, "isGift")) == true)
                        {
                            // Together with the previous check, a gift row accepts exactly 0 and a
                            // non-gift row accepts only a positive price, apart from the doctype
                            // "2" exception.
                            DevTips.ShowMsg("价格必须等于0!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }

                        sPrice = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sNum = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "num"));
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee"));
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee"));
                        sPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "post_fee"));
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "sub_order_tax_fee"));

                        // Row amount is derived from the new price. A price of 9.9 with a quantity
                        // of 3 gives 29.7, stored as "29.70".
                        sTotalFee = sPrice * sNum;
                        if (!CheckTotalFee(row, ref ret))
                            return;
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }
                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;

                        // Unlike the quantity case, no header quantity is written here, so
                        // dNumTotal is fetched but never used after this call.
                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);

                        if (sTotalFee > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使商品金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetBodyValue_NoTrigger(row, "total_fee", sTotalFee.ToString("#0.00"), ref errMsg);

                        if (sPayment > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        dTotalFeeTotal += sTotalFee;
                        if (dTotalFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头商品金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("total_fee", dTotalFeeTotal.ToString("#0.00"), ref errMsg);

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头应付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);

                        dOrderTaxFeeTotal += sOrderTaxFee;
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        // Price is kept to six decimals, so 12.5 becomes "12.500000". This matches
                        // the format used when the price is derived from the amount.
                        fieldValue = sPrice.ToString("#0.000000");
                        ret = 1;
                        break;
                    // Amount edit works in the opposite direction to price: the typed amount is
                    // kept and the unit price is derived from it.
                    case "total_fee": // 金额
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        // Zero is rejected here, unlike tax and freight, which accept it.
                        if (PubFuncVoucher.ConvertToDouble(fieldValue) <= 0)
                        {
                            DevTips.ShowMsg("金额必须大于0!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        sTotalFee = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sNum = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "num"));
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee"));
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee"));
                        sPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "post_fee"));
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "sub_order_tax_fee"));

                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }

                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);
                        dTotalFeeTotal += sTotalFee;
                        if (dTotalFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头商品金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("total_fee", dTotalFeeTotal.ToString("#0.00"), ref errMsg);

                        // With a positive quantity the price becomes amount ÷ quantity, so 100 ÷ 3
                        // is written as "33.333333". With a quantity of zero or less, sPrice is
                        // set to 0 but the row's price cell is not written.
                        if (sNum <= 0)
                        {
                            sPrice = 0;
                        }
                        else
                        {
                            sPrice = sTotalFee / sNum; //赋值单价
                            EBCtrl.SetBodyValue_NoTrigger(row, "price", sPrice.ToString("#0.000000"), ref errMsg);
                        }

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);


                        // ret is set to 1 before the tax check. If that check goes over the limit,
                        // it sets ret back to 0.
                        ret = 1;
                        dOrderTaxFeeTotal += sOrderTaxFee;
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        // Stores the accepted amount with two decimals.
                        fieldValue = sTotalFee.ToString("#0.00");
                        break;
                    // System discount edit. It recomputes payment from the row's stored amount and
                    // rolls the header up in the order discount, payment, tax.
                    case "discount_fee": //系统优惠金额
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }

                        // An empty value skips this check, so clearing the cell goes on to the
                        // calculation with whatever ConvertToDouble returns for empty text.
                        if (!string.IsNullOrEmpty(fieldValue) && PubFuncVoucher.ConvertToDouble(fieldValue) < 0)
                        {
                            DevTips.ShowMsg("金额录入不合法!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        // Compared with the literal "是". For such discount rows, the system
                        // discount and the manual adjustment may not both be zero; here the
                        // adjustment is tested with == 0.
                        if (EBCtrl.GetBodyValue(row, "isdiscount") == "是")
                        {
                            if (PubFuncVoucher.ConvertToDouble(fieldValue) == 0 && PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee")) == 0)
                            {
                                DevTips.ShowMsg("折扣商品的系统优惠金额与手工调整金额至少一项不可为0!", DevTips.MsgType.Error);
                                fieldValue = fieldOldValue;
                                ret = 0;
                                break;
                            }
                        }
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sTotalFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "total_fee"));
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee"));
                        sPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "post_fee"));
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "sub_order_tax_fee"));
                        // CheckTotalFee runs with sTotalFee read from the row, not recomputed,
                        // because the amount itself has not changed.
                        if (!CheckTotalFee(row, ref ret))
                            return;
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }
                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);
                        // Only the discount total gets this row's new discount. The payment and
                        // tax totals get this row's payment and tax.
                        dDiscountFeeTotal += sDiscountFee;

                        if (dDiscountFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头系统优惠金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("discount_fee", dDiscountFeeTotal.ToString("#0.00"), ref errMsg);

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);


                        // ret is set to 1 before the tax check, which sets it back to 0 if it
                        // fails.
                        ret = 1;
                        dOrderTaxFeeTotal += sOrderTaxFee;
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        fieldValue = sDiscountFee.ToString("#0.00");
                        break;
                    // Manual adjustment edit: it follows the discount case, except that the header
                    // adjust_fee total is updated and a platform-discount header field may also be
                    // written.
                    case "adjust_fee": //手工调整金额
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        if (!string.IsNullOrEmpty(fieldValue) && PubFuncVoucher.ConvertToDouble(fieldValue) < 0)
                        {
                            DevTips.ShowMsg("金额录入不合法!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        if (EBCtrl.GetBodyValue(row, "isdiscount") == "是")
                        {
                            // The rule here is stricter than in the discount case: when the
                            // adjustment is zero, the stored system discount must be above zero,
                            // not just non-zero.
                            if (PubFuncVoucher.ConvertToDouble(fieldValue) == 0 && PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee")) <= 0)
                            {
                                DevTips.ShowMsg("折扣商品的系统优惠金额与手工调整金额至少应一项大于0!", DevTips.MsgType.Error);
                                fieldValue = fieldOldValue;
                                ret = 0;
                                break;
                            }
                        }
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sTotalFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "total_fee"));
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee"));
                        sPostFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "post_fee"));
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "sub_order_tax_fee"));

                        if (!CheckTotalFee(row, ref ret))
                            return;
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }
                        if (IsEBPlatDiscountRow(row))
                        {
                            // For rows that IsEBPlatDiscountRow accepts, the header
                            // iebplatdiscount gets the absolute value of the adjustment. It uses
                            // default ToString formatting, not two decimals.
                            EBCtrl.SetHeadValue_NoTrigger("iebplatdiscount", Math.Abs(sAdjustFee).ToString(), ref errMsg);
                        }
                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);
                        // The row's adjustment is added to the header total that GetHeadData
                        // returned, and then limit-checked like the others.
                        dAdjustFeeTotal += sAdjustFee;

                        if (dAdjustFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头手工调整金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("adjust_fee", dAdjustFeeTotal.ToString("#0.00"), ref errMsg);

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);


                        dOrderTaxFeeTotal += sOrderTaxFee;
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        // Stores the accepted adjustment with two decimals.
                        fieldValue = sAdjustFee.ToString("#0.00");
                        ret = 1;
                        break;
                    // Freight edit: zero is allowed, because only negative values are rejected
                    // below. The header rolls up in the order freight, payment, tax.
                    case "post_fee": // 运费
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "product_code")))
                        {
                            DevTips.ShowMsg("请先录入商品!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        if (PubFuncVoucher.ConvertToDouble(fieldValue) < 0)
                        {
                            DevTips.ShowMsg("运费必须大于0!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        sPostFee = PubFuncVoucher.ConvertToDouble(fieldValue);
                        sTotalFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "total_fee"));
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "discount_fee"));
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "adjust_fee"));
                        sOrderTaxFee = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "sub_order_tax_fee"));
                        if (PubFuncVoucher.StringIsNullOrEmpty(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney")))
                        {
                            fStorageDiscountMoney = 0;
                        }
                        else
                        {
                            fStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "fStorageDiscountMoney"));
                        }
                        // Worked example: with an amount of 50, freight of 6 and everything else
                        // 0, payment is 56.00.
                        sPayment = sTotalFee - fStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee + sOrderTaxFee;
                        EBCtrl.SetBodyValue_NoTrigger(row, "payment", sPayment.ToString("#0.00"), ref errMsg);

                        GetHeadData(row, fieldName, fieldValue, ref dNumTotal, ref dTotalFeeTotal, ref dPaymentTotal, ref dDiscountFeeTotal, ref dAdjustFeeTotal, ref dPostFeeTotal, ref dOrderTaxFeeTotal);
                        dPostFeeTotal += sPostFee;

                        if (dPostFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头运费过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("post_fee", dPostFeeTotal.ToString("#0.00"), ref errMsg);

                        dPaymentTotal += sPayment;
                        if (dPaymentTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头实付金额过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("payment", dPaymentTotal.ToString("#0.00"), ref errMsg);

                        dOrderTaxFeeTotal += sOrderTaxFee;
                        if (dOrderTaxFeeTotal > 9.22337203685477E+14)
                        {
                            DevTips.ShowMsg("输入的值使单头关税过大请重新输入!", DevTips.MsgType.Error);
                            fieldValue = fieldOldValue;
                            ret = 0;
                            break;
                        }
                        EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", dOrderTaxFeeTotal.ToString("#0.00"), ref errMsg);

                        // Stores the accepted freight with two decimals.
                        fieldValue = sPostFee.ToString("#0.00");
                        ret = 1;
                        break;
                    // Ticking the gift flag zeroes the price and every fee field on the row. This
                    // includes payment, so the row adds nothing to the header money totals.
                    case "isgift":
                        // Only "1" or "true" in any letter case counts as ticked. Any other value
                        // leaves the row's amounts unchanged.
                        if (fieldValue == "1" || fieldValue.ToLower() == "true")
                        {
                            double d = 0;
                            EBCtrl.SetBodyValue_NoTrigger(row, "price", d.ToString("#0.000000"), ref errMsg);
                            EBCtrl.SetBodyValue_NoTrigger(row, "total_fee", d.ToString("#0.00"), ref errMsg);
                            EBCtrl.SetBodyValue_NoTrigger(row, "payment", d.ToString("#0.00"), ref errMsg);
                            EBCtrl.SetBodyValue_NoTrigger(row, "post_fee", d.ToString("#0.00"), ref errMsg);
                            EBCtrl.SetBodyValue_NoTrigger(row, "adjust_fee", d.ToString("#0.00"), ref errMsg);
                            EBCtrl.SetBodyValue_NoTrigger(row, "discount_fee", d.ToString("#0.00"), ref errMsg);
                            EBCtrl.SetBodyValue_NoTrigger(row, "sub_order_tax_fee", d.ToString("#0.00"), ref errMsg);
                        }
                        // Runs whether the flag was set or cleared. The header is not updated
                        // field by field in this case, only through this single call.
                        ReSetHeadValue();
                        break;
                    // Columns not listed here pass through unchanged, with ret left as the caller
                    // gave it.
                    default:
                        break;
                }
                #endregion
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
