/*
 * Handles two kinds of work for the form. When a money or quantity cell in the body grid is
 * edited, the code checks the new value and recalculates the row's total_fee and payment from its
 * other amounts. From the list grid, it opens FrmSimpleList as a dialog for the checked rows,
 * either as a related-records query or for outbound weighing. The body-grid handler stores its
 * working amounts in form-level fields (sNum, sPrice, sTotalFee, sPayment and others) rather than
 * in locals, so each edit overwrites them. Every branch uses the same payment formula: total minus
 * storage discount, minus discount, plus adjustment, plus postage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Layout;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraGrid.Views.Base;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using System.Data.Common;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using Newtonsoft.Json.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Speech.Synthesis;
using SelsaRo.U8.OrderCenter.EBFilter;
using System.Xml.XPath;
using Microsoft.Win32;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        #region 列表事件
        /// <summary>
        /// 列表体数据修改时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridVch_body_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // A null cell value becomes an empty string, so the string checks below never see
            // null. Later branches test for that empty string.
            string value = string.Empty;
            if (e.Value != null) { value = e.Value.ToString();}
            else { value = ""; }
            // The branch is chosen by the column's Name, not its field name, so the case labels
            // below must match the Name given to each body-grid column.
            string number = e.Column.Name.ToString();//列字段名
            int n = e.RowHandle;//行号
            try
            {
                // Each branch checks the edited value first. On a failed check it shows a message
                // and returns, skipping the recalculation and leaving the other computed cells as
                // they were.
                switch (number)
                {
                    case "num":
                        // Only values of zero or below are rejected here. A fractional quantity
                        // such as 2.5 passes, even though the message asks for an integer.
                        if (PubFuncVoucher.ConvertToDouble(value) <= 0)
                        {
                            MessageBox.Show("数量必须为大于0的整数!");
                            return;
                        }
                        // This rejects the input by its text length, which is over 13 characters,
                        // not by its numeric size.
                        if (value.Length > 13)
                        {
                            MessageBox.Show("输入的值过大请重新输入!");
                            return;
                        }
                        sNum = PubFuncVoucher.ConvertToDouble(value);
                        // The edited value comes from the event, but every other operand is read
                        // from the focused row's DataRow, not from e.RowHandle. Both must point at
                        // the same row for the result to be correct.
                        sPrice = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["price"]);

                        sDiscountFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["discount_fee"]);
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["adjust_fee"]);
                        sPostFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["post_fee"]);

                        //进行运算                    
                        sTotalFee = sPrice * sNum;
                        // A blank or DBNull storage-discount cell gives an empty string from
                        // ToString and counts as 0. Any other content goes through
                        // ConvertToDouble.
                        if (string.IsNullOrEmpty((((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"].ToString())))
                        {
                            sFStorageDiscountMoney = 0;
                        }
                        else
                        {
                            sFStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"]);
                        }
                    
                 // Example: price 10, num 3 gives total 30. With storage discount 2, discount_fee
                 // 5, adjust_fee 1 and post_fee 4, payment is 30 - 2 - 5 + 1 + 4 = 28.
                 sPayment=sTotalFee-sFStorageDiscountMoney-sDiscountFee+sAdjustFee+sPostFee;
                        //进行赋值
                        if (sTotalFee > 922337203685477.0000)
                        {
                            // If the product total is over the cap, neither total_fee nor payment
                            // is written, so both keep the values they had before this edit.
                            MessageBox.Show("输入的值使商品金额过大请重新输入!");
                            return;
                        }
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["total_fee"] = sTotalFee;
                        // By this point total_fee has already been written. If only the payment is
                        // over the cap, the row keeps the new total with the old payment.
                        if (sPayment > 922337203685477.0000)
                        {
                            MessageBox.Show("输入的值使实付金额过大请重新输入!");
                            return;
                        }
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["payment"] = sPayment;
                        break;
                    // A price of zero or below is rejected unless the row's isGift flag is true.
                    case "price":
                        if ((PubFuncVoucher.ConvertToDouble(value)) <= 0 && !(PubFuncVoucher.ConvertToBoolean(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["isGift"])))
                        {
                            MessageBox.Show("价格必须大于0!");
                            return;
                        }
                        // For gift rows, zero is allowed and only negative prices are refused, so
                        // a gift may be priced at 0.
                        if (PubFuncVoucher.ConvertToDouble(value) < 0 && PubFuncVoucher.ConvertToBoolean(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["isGift"]))
                        {
                            MessageBox.Show("价格必须大于等于0!");
                            return;
                        }
                        // The same recalculation as the quantity branch follows, except that price
                        // comes from the edit and num from the row.
                        sPrice = PubFuncVoucher.ConvertToDouble(value);
                        sNum = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["num"]);

                        sDiscountFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["discount_fee"]);
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["adjust_fee"]);
                        sPostFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["post_fee"]);

                        //进行运算                    
                        sTotalFee = sPrice * sNum;
                        if (string.IsNullOrEmpty((((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"].ToString())))
                        {
                            sFStorageDiscountMoney = 0;
                        }
                        else
                        {
                            sFStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"]);
                        }
                      
                        sPayment=sTotalFee-sFStorageDiscountMoney-sDiscountFee+sAdjustFee+sPostFee;
                      
                        //进行赋值
                        if (sTotalFee > 922337203685477.0000)
                        {
                            MessageBox.Show("输入的值使商品金额过大请重新输入!");
                            return;
                        }
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["total_fee"] = sTotalFee;
                        
                        if (sPayment > 922337203685477.0000)
                        {
                            MessageBox.Show("输入的值使实付金额过大请重新输入!");
                            return;
                        }
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["payment"] = sPayment;
                        break;
                    // When the total is edited directly, the code writes payment from it and then
                    // derives the unit price from the quantity.
                    case "total_fee":
                        if (PubFuncVoucher.ConvertToDouble(value) <= 0)
                        {
                            MessageBox.Show("金额必须大于0!");
                            return;
                        }
                        sTotalFee = PubFuncVoucher.ConvertToDouble(value);
                        sNum = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["num"]);
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["discount_fee"]);
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["adjust_fee"]);
                        sPostFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["post_fee"]);
                        if (string.IsNullOrEmpty((((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"].ToString())))
                        {
                            sFStorageDiscountMoney = 0;
                        }
                        else
                        {
                            sFStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"]);
                        }
                       
                        // Payment is written before price, and here there is no cap check on
                        // either the total or the payment.
                        sPayment=sTotalFee-sFStorageDiscountMoney-sDiscountFee+sAdjustFee+sPostFee;
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["payment"] = sPayment;
                        //价格
                        if (sNum <= 0)
                        {
                            // With a quantity of zero or less, only the field is set to 0. The
                            // row's price cell is not changed, which avoids dividing by zero.
                            sPrice = 0;
                        }
                        else
                        {
                            // Example: a total of 30 with num 4 gives a price of 7.5, which is
                            // written back to the row.
                            sPrice = sTotalFee / sNum;
                            ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["price"] = sPrice;
                        }
                        break;
                    // Negative or blank discounts are refused. Zero passes this check and may
                    // still be stopped by the isdiscount rule below.
                    case "discount_fee":
                        if (PubFuncVoucher.ConvertToDouble(value) < 0 || string.IsNullOrEmpty(value))
                        {
                            MessageBox.Show("金额录入不合法!");
                            return;
                        }
                        // For rows flagged isdiscount, setting discount_fee to 0 is allowed only
                        // while adjust_fee is above 0. Example: discount 0 with adjust 0 is
                        // refused, and discount 0 with adjust 2 is accepted.
                        if (PubFuncVoucher.ConvertToBoolean(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["isdiscount"]))
                        {
                            if (PubFuncVoucher.ConvertToDouble(value) == 0)
                            {
                                if (PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["adjust_fee"]) <= 0)
                                {
                                    MessageBox.Show("折扣商品的系统优惠金额与手工调整金额至少应一项大于0!");
                                    return;
                                }
                            }
                        }
                        // Here total_fee is read from the row and not recalculated, so a discount
                        // change affects payment only.
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(value);
                        sTotalFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["total_fee"]);
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["adjust_fee"]);
                        sPostFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["post_fee"]);
                        if (string.IsNullOrEmpty((((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"].ToString())))
                        {
                            sFStorageDiscountMoney = 0;
                        }
                        else
                        {
                            sFStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"]);
                        }
                    
                        sPayment=sTotalFee-sFStorageDiscountMoney-sDiscountFee+sAdjustFee+sPostFee;
              
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["payment"] = sPayment;
                        break;
                    // No sign check is made, so a negative adjust_fee is accepted and lowers
                    // payment. Only a blank entry is refused.
                    case "adjust_fee":
                        if (string.IsNullOrEmpty(value))
                        {
                            MessageBox.Show("金额录入不合法!");
                            return;
                        }
                        // This mirrors the discount branch: for isdiscount rows, adjust_fee may be
                        // 0 only while discount_fee is above 0.
                        if (PubFuncVoucher.ConvertToBoolean(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["isdiscount"]))
                        {
                            if (PubFuncVoucher.ConvertToDouble(value) == 0)
                            {
                                if (PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["discount_fee"]) <= 0)
                                {
                                    MessageBox.Show("折扣商品的系统优惠金额与手工调整金额至少应一项大于0!");
                                    return;
                                }
                            }
                        }
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(value);
                        sTotalFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["total_fee"]);
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["discount_fee"]);
                        sPostFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["post_fee"]);
                        if (string.IsNullOrEmpty((((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"].ToString())))
                        {
                            sFStorageDiscountMoney = 0;
                        }
                        else
                        {
                            sFStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"]);
                        }
                      
                        sPayment=sTotalFee-sFStorageDiscountMoney-sDiscountFee+sAdjustFee+sPostFee;                    
                        //进行赋值
                      
                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["payment"] = sPayment;
                        break;
                    case "post_fee":
                        // Only negative postage is refused. Zero passes, although the message asks
                        // for a value above 0.
                        if (PubFuncVoucher.ConvertToDouble(value) < 0)
                        {
                            MessageBox.Show("运费必须大于0!");
                            return;
                        }
                        sPostFee = PubFuncVoucher.ConvertToDouble(value);
                        sTotalFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["total_fee"]);
                        sDiscountFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["discount_fee"]);
                        sAdjustFee = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["adjust_fee"]);

                        if (string.IsNullOrEmpty((((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"].ToString())))
                        {
                            sFStorageDiscountMoney = 0;
                        }
                        else
                        {
                            sFStorageDiscountMoney = PubFuncVoucher.ConvertToDouble(((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["fStorageDiscountMoney"]);
                        }
                       
                        //实付金额
                        sPayment = sTotalFee - sFStorageDiscountMoney - sDiscountFee + sAdjustFee + sPostFee;
                        //进行赋值

                        ((GridView)sender).GetDataRow(((GridView)sender).FocusedRowHandle)["payment"] = sPayment;
                        break;
                }         
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 关联查询
        /// <summary>
        /// 关联查询
        /// </summary>
        private void tradeRelation()
        {
            // autoID and ystrUTFS hold the values of the most recently checked row. odic maps each
            // checked autoID to its utfs value and is used here only to count distinct selections.
            string autoID = "";
            string ystrUTFS = "";
            Dictionary<string, string> odic = new Dictionary<string, string>();
            // CloseEditor and UpdateCurrentRow commit a checkbox edit that is still open, so the
            // loop reads the latest SelCol values.
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();
            //转为关联
            string ids = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                // A row counts as checked when SelCol reads "1" or "true" in any letter case. Any
                // other text, including "0", "false" or an empty value, counts as unchecked.
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    ystrUTFS = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    ids = ids + autoID + ",";
                    // ids gets an entry for every checked row, while the dictionary keeps each
                    // autoID only once. The count check below therefore measures distinct IDs.
                    if (!odic.ContainsKey(autoID))
                        odic.Add(autoID, ystrUTFS);
                }
            }
            if (odic.Count > 0)
            {
                // Related-records query works on exactly one document. Checking two or more
                // distinct IDs stops the action with a message.
                if (odic.Count > 1)
                {
                    MessageBox.Show("只能选一张单据进行联查！");
                    return;
                }
                Random rd = new Random();
                // The table name gets a random suffix so that concurrent users work with different
                // temporary tables, as the line below notes. Random.Next gives a non-negative int,
                // for example "[EBRelation_12345]".
                string table = "[EBRelation_" + rd.Next() + "]";
                FrmSimpleList frm = new FrmSimpleList();
                frm.tmptbl = table;//临时表加随机数(多用户不同表)
                this.enumListType = enumListType.关联查询;
                frm.m_enumListType = enumListType.关联查询;
                // The trailing comma is removed and the list is wrapped in parentheses. Example:
                // "12," becomes "(12)". Any non-empty list has at least two characters, so this
                // always runs here.
                if (ids.Length > 1)
                {
                    ids = "(" + ids.Substring(0, ids.Length - 1) + ")";
                }
                frm.InitListPara(this.enumListType, ids);
                // The save-check and save-done handlers are attached before ShowDialog, so they
                // are in place for any save made while the dialog is open.
                frm.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);                //简单录入保存时检查的方法
                frm.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);       //简单录入保存进单后操作
                frm.ShowDialog();
                // After this dialog closes, the flag is cleared without refreshing the list.
                CardFormFunc.bNeedRefresh = false;//不需要刷新界面
            }
            else
            {
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        #endregion

        #region 出库称重
        /// <summary>
        /// 出库称重
        /// </summary>
        private void tradeExpressDetais()
        {
            // This follows the same selection steps as the related-records query, but any number
            // of checked rows is allowed and no temporary table name is set.
            string autoID = "";
            string ystrUTFS = "";
            Dictionary<string, string> odic = new Dictionary<string, string>();
            gridVch_list.CloseEditor();
            gridVch_list.UpdateCurrentRow();

            string ids = "";
            for (int i = 0; i < gridVch_list.RowCount; i++)
            {
                if (gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "1" ||
                    gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "true")
                {
                    autoID = gridVch_list.GetRowCellValue(i, "autoID").ToString();
                    ystrUTFS = gridVch_list.GetRowCellValue(i, "utfs").ToString();
                    ids = ids + autoID + ",";
                    if (!odic.ContainsKey(autoID))
                        odic.Add(autoID, ystrUTFS);
                }
            }
            if (odic.Count > 0)
            {
                FrmSimpleList frm = new FrmSimpleList();
                this.enumListType = enumListType.出库称重;
                frm.m_enumListType = enumListType.出库称重;
                if (ids.Length > 1)
                {
                    // Example: rows 5 and 9 give "5,9," and then "(5,9)". This is passed to
                    // InitListPara together with the weighing list type.
                    ids = "(" + ids.Substring(0, ids.Length - 1) + ")";
                }
                frm.InitListPara(this.enumListType, ids);
                frm.eventSaveCheck += new FrmSimpleList.SaveCheckHandler(Frm_eventSaveCheck);                //简单录入保存时检查的方法
                frm.eventSaveClicked += new FrmSimpleList.SaveClickedHandler(Frm_eventSaveClicked);       //简单录入保存进单后操作
                frm.ShowDialog();
                // The list is reloaded only if bNeedRefresh was set while the dialog was open. The
                // flag is then cleared so that a later action does not trigger a stale refresh.
                if (CardFormFunc.bNeedRefresh)
                    RefreshData();
                CardFormFunc.bNeedRefresh = false;//不需要刷新界面
            }
            else
            {
                // This is reached when no row's SelCol reads "1" or "true". In that case no dialog
                // opens and the form state is left as it was.
                MessageBox.Show("请勾选数据再进行操作！");
            }
        }
        #endregion
    }
}
