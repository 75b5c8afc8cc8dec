/*
 * Handles the voucher form's grid events for header edits, reference lookups and the rows those
 * lookups fill. Header changes clear dependent fields and recompute the platform discount. A
 * lookup click on a body field can open a modal picker, whose OK event fills one or more body rows
 * through the template's return-field map. That fill then refreshes line and header weight and,
 * for item fields, the dealer price. The methods share the grid control, the body data table, the
 * body template table and the errInfo buffer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.EBFilter;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : XtraForm
    {
        #region 单据事件处理
        /// <summary>
        /// Blocks a row only when its quantity is a positive number and sTotalFee - sDiscountFee +
        /// sAdjustFee is negative; e.g. 100 - 120 + 10 = -10 shows the message, sets ret to 0 and
        /// returns false. A blank or non-positive quantity always passes.
        /// </summary>
        private bool CheckTotalFee(int row, ref int ret)
        {
            if (EBCtrl.GetBodyValue(row, "num") != "" && PubFuncVoucher.ConvertToDecimal(EBCtrl.GetBodyValue(row, "num")) > 0)
            {
                if ((sTotalFee - sDiscountFee + sAdjustFee) < 0)
                {
                    DevTips.ShowMsg("行上数量>0时实收金额必须大于0!", "电商通", DevTips.MsgType.information);
                    ret = 0;
                    return false;
                }
                return true;
            }
            return true;
        }


        /// <summary>
        /// Sums seven money and quantity columns over every body row except the one at index row.
        /// If dtBodyData is null, the ref totals keep whatever values the caller passed in.
        /// </summary>
        private void GetHeadData(int row, string fieldName, string fieldValue, ref double sHeadTotalNum, ref double sHeadTotalFee,
            ref double sHeadPayment, ref double sHeadDiscountFee, ref double sHeadAdjustFee, ref double sHeadPostFee, ref double sHeadTaxFee)
        {
            if (dtBodyData != null)
            {
                // The totals are reset only here, so repeated calls never accumulate onto earlier
                // results.
                sHeadTotalNum = 0;
                sHeadTotalFee = 0;
                sHeadPayment = 0;
                sHeadDiscountFee = 0;
                sHeadAdjustFee = 0;
                sHeadPostFee = 0;
                sHeadTaxFee = 0;
                // Indexes go through DefaultView, so row must be a position in the sorted and
                // filtered view, not in the underlying table. For example, with view rows num 2,
                // 3, 5 and row = 1, sHeadTotalNum becomes 7.
                for (int i = 0; i < dtBodyData.DefaultView.Count; i++)
                {
                    if (i != row)
                    {
                        sHeadTotalNum = sHeadTotalNum + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["num"]);
                        sHeadTotalFee = sHeadTotalFee + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["total_fee"]);
                        sHeadDiscountFee = sHeadDiscountFee + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["discount_fee"]);
                        sHeadAdjustFee = sHeadAdjustFee + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["adjust_fee"]);
                        sHeadPostFee = sHeadPostFee + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["post_fee"]);
                        sHeadPayment = sHeadPayment + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["payment"]);
                        sHeadTaxFee = sHeadTaxFee + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["sub_order_tax_fee"]);
                    }
                }
            }
        }
        #endregion

        #region 单据控件事件
        /// <summary>
        /// Keeps header fields consistent after a user edit. Clearing a location, shop or logistics
        /// name blanks the codes and IDs that depend on it, and editing any coupon field recomputes
        /// the platform discount total.
        /// </summary>
        private void EBCtrl_eventHeadValueChanged(string fieldName, string fieldValue, string fieldOldValue, ref int ret)
        {
            PubFuncList.LogInfo("单据表头字段改变  fieldName = " + fieldName + " fieldValue = " + fieldValue);
            double differ = 0;
            switch (fieldName.ToLower())
            {
                case "isinvoice":
                    // An empty value or "0" turns invoicing off, so the invoice type is blanked.
                    if (string.IsNullOrEmpty(fieldValue) || fieldValue == "0")
                    {
                        EBCtrl.SetHeadValue_NoTrigger("iinvoicetype", "", ref errInfo);
                    }
                    break;
                // Clearing the province cascades down: province ID, city name and ID, and district
                // name and ID are all blanked. The city and district cases below clear only the
                // levels beneath them.
                case "receiver_state":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        EBCtrl.SetHeadValue_NoTrigger("cprovinceid", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("ccityid", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_city", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_district", "", ref errInfo);
                    }
                    break;
                case "receiver_city":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        EBCtrl.SetHeadValue_NoTrigger("ccityid", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_district", "", ref errInfo);
                    }
                    break;
                case "receiver_district":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                    }
                    break;
                case "shop_name":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        EBCtrl.SetHeadValue_NoTrigger("Shop_Code", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("Shop_Name", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("cShopID", "", ref errInfo);
                    }
                    break;
                case "logisticname":
                    if (string.IsNullOrEmpty(fieldValue))
                    {
                        EBCtrl.SetHeadValue_NoTrigger("cExpressCode", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("cExpressName", "", ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("cExpressCoID", "", ref errInfo);
                    }
                    break;
                // The three coupon cases are symmetric, each adding the edited value to the other
                // two current coupon fields. Clearing a coupon writes nothing, so iEBPlatDiscount
                // keeps its previous total.
                case "coupon_card":
                    differ = 0;
                    differ = PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("iEBPlatDiscount"));
                    if (!string.IsNullOrEmpty(fieldValue))
                    {
                        // Example: card 5, ticket 3 and point 2.5 give differ 10.5, written as
                        // "10.50" by the "#0.00" format.
                        differ = PubFuncVoucher.ConvertToDouble(fieldValue) + PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("coupon_ticket")) + PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("coupon_point"));
                        EBCtrl.SetHeadValue_NoTrigger("iEBPlatDiscount", differ.ToString("#0.00"), ref errInfo);
                    }
                    break;
                case "coupon_point":
                    differ = 0;
                    differ = PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("iEBPlatDiscount"));
                    if (!string.IsNullOrEmpty(fieldValue))
                    {
                        differ = PubFuncVoucher.ConvertToDouble(fieldValue) + PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("coupon_card")) + PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("coupon_ticket"));
                        EBCtrl.SetHeadValue_NoTrigger("iEBPlatDiscount", differ.ToString("#0.00"), ref errInfo);
                    }
                    break;
                case "coupon_ticket":
                    differ = 0;
                    differ = PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("iEBPlatDiscount"));
                    if (!string.IsNullOrEmpty(fieldValue))
                    {
                        differ = PubFuncVoucher.ConvertToDouble(fieldValue) + PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("coupon_card")) + PubFuncVoucher.ConvertToDouble(EBCtrl.GetHeadValue("coupon_point"));
                        EBCtrl.SetHeadValue_NoTrigger("iEBPlatDiscount", differ.ToString("#0.00"), ref errInfo);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 参照前平台过滤参照开始
        /// </summary>
        /// <param name="refid">参照ID</param>
        /// <param name="bHeader">表头表体标志</param>
        /// <param name="row">行号</param>
        /// <param name="fieldname">字段名</param>
        /// <param name="fieldvalue">字段值</param>
        /// <param name="bCtrlInnerProcess">后续是否平台内部处理</param>
        private void EBCtrl_eventReferClicked(string refid, bool bHeader, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess)
        {
            // Decides whether a lookup click opens this form's own picker and whether the grid
            // should continue with its own lookup handling afterwards.
            PubFuncList.LogInfo("单据处理参照  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            //非表头参照点击事件，过滤平台参照
            if (!bHeader && (PubFuncVoucher.isNeedOutRef(refid) || (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))))
            {
                // Only these body fields get the modal picker. Other fields matching the outer
                // condition fall through to the bCtrlInnerProcess decision without a dialog.
                if (fieldname == "product_code" || fieldname == "product_name" || fieldname == "recode" || fieldname == "Whouse_Name" || fieldname == "Shop_Name" || fieldname == "product_skucode" ||
                    fieldname == "cWhCode" || fieldname == "Whouse_Code" || fieldname == "provider_Code" || (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define")))
                {
                    FrmPopDevRef frmRefCtrl = new FrmPopDevRef();
                    PubFuncList.LogInfo("FrmVoucher EBCtrl_eventReferClicked FrmPopDevRef Begin");
                    frmRefCtrl.InitPara(refid, bHeader, row, fieldname, fieldvalue, "", PubFuncYH.SessionId, helper, "");
                    //注册参照返回事件
                    frmRefCtrl.eventFrmReferOKClicked -= new FrmPopDevRef.FrmReferOKClickedHandle(Frm_eventFrmReferOKClicked);
                    // The handler is removed before it is added so it is attached exactly once to
                    // this picker instance, and one OK click fills the row once.
                    frmRefCtrl.eventFrmReferOKClicked += new FrmPopDevRef.FrmReferOKClickedHandle(Frm_eventFrmReferOKClicked);
                    PubFuncList.LogInfo("FrmVoucher EBCtrl_eventReferClicked FrmPopDevRef Before SHowDialog");
                    // ShowDialog blocks until the picker closes, so any row fill from the OK
                    // handler has already happened when the flag below is set.
                    frmRefCtrl.ShowDialog(this);
                    PubFuncList.LogInfo("FrmVoucher EBCtrl_eventReferClicked FrmPopDevRef End");
                }

                // Only these three reference IDs let the grid continue its own processing; every
                // other externally handled reference stops it.
                if ("aa_expressref" == refid || "ec_allshopref" == refid || "u8c-userdefine.pb_userdefine" == refid)
                    bCtrlInnerProcess = true;
                else
                    bCtrlInnerProcess = false;
            }
            // Custom-item define fields always let the grid continue, for header or body,
            // overriding the false set just above.
            if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
                bCtrlInnerProcess = true;
        }

        /// <summary>
        /// Resolves a value typed directly into a cell, without the picker, and fills the row from
        /// the first matching record. Returns false only when the query finds nothing; fields
        /// outside the handled set return true untouched. provider_Code is handled for header and
        /// body alike.
        /// </summary>
        public bool FillRowByNoInterfaceRefer(string refid, bool bHeader, int row, string fieldname, ref string fieldvalue)
        {
            try
            {
                System.Data.DataTable dt = null;

                if ((!bHeader && (fieldname == "product_code" || fieldname == "product_name" || fieldname == "product_skucode" || fieldname == "Whouse_Name" || fieldname == "cWhCode" || fieldname == "Whouse_Code")) || fieldname == "provider_Code")
                {
                    // An empty value clears every field the template maps for this field on the
                    // row, so no stale codes or names remain.
                    if (fieldvalue == "")
                    {
                        // GetRefReturnFieldsForRef receives the field name here, not a JSON map;
                        // it looks the map up in the body template itself.
                        FillBodyAfterReferMultiLine(row, fieldname, null, GetRefReturnFieldsForRef(refid, fieldname), true);
                    }
                    else
                    {
                        dt = PubFuncList.GetPopDevRefNoInterfaceData(refid, bHeader, row, fieldname, fieldvalue);
                        if (dt.Rows.Count == 0)
                        {
                            PubFuncVoucher.MsgBox("没有找到匹配的数据源。");
                            return false;
                        }

                        Dictionary<string, string> refRetFields = GetRefReturnFieldsForRef(refid, fieldname);

                        // bOnlyFirstLine is true, so even a multi-row result fills only the
                        // current row and adds no lines.
                        FillBodyAfterReferMultiLine(row, fieldname, dt, refRetFields, true);
                        // Hands the canonical value back to the caller through fieldvalue. If the
                        // return map has no key for fieldname, or refid is not in the return list
                        // so the map is empty, this indexer throws; the catch below logs and
                        // rethrows.
                        fieldvalue = dt.Rows[0][refRetFields[fieldname]].ToString();
                        if (EBCtrl != null)
                            EBCtrl.SetFocusNull();//如果有下一个控件，触发下一个控件，增加体验性
                    }
                    return true;
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }

        }

        /// <summary>
        /// 参照返回处理
        /// </summary>
        /// <param name="refId"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="dtReturn"></param>
        /// <param name="addVoucher"></param>
        public void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, System.Data.DataTable dtReturn, string addVoucher)
        {
            // Public entry for the picker event. The addVoucher argument is dropped and the rest
            // is forwarded unchanged.
            Frm_eventFrmReferOKClicked(refId, bHeader, row, fieldname, dtReturn);
        }

        /// <summary>
        /// Applies a picker result to the grid. It builds the field-to-column map, records
        /// suit-goods flags for SKU lookups, fills body rows and finally fetches the dealer price
        /// for item fields. An empty result is logged and changes nothing beyond the warehouse shop
        /// reset.
        /// </summary>
        private void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, System.Data.DataTable dtReturn)
        {
            try
            {
                // Lowercased once here, so every later comparison is against lowercase names,
                // including the mixed-case "product_skucode" style checks.
                fieldname = fieldname.ToLower();
                //仓库参照清空店铺选项
                if (refId == "aa_warehouseref")
                {
                    // Picking a warehouse resets the stored shop filter before anything else, even
                    // if the result turns out to be empty.
                    RefData.shopIds = null;
                }

                // The template's cRefRetId is a JSON object mapping grid field names to result
                // column names.
                string cRefRetId = GetBodyTemplateValue(fieldname, "cRefRetId");
                if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
                {
                    if (string.IsNullOrEmpty(cRefRetId))
                    {
                        cRefRetId = "{\"" + fieldname + "\":\"code\"}";
                        // Both assignments run, so with no template map a custom-item field maps
                        // to the "name" column only.
                        cRefRetId = "{\"" + fieldname + "\":\"name\"}";
                    }
                    else
                    {
                        Dictionary<string, string> RefData = new Dictionary<string, string>();
                        RefData = JsonConvert.DeserializeObject<Dictionary<string, string>>(cRefRetId);
                        if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
                        {
                            // The third underscore-separated part of the field name becomes its
                            // result column; e.g. "a_b_c" adds the entry "a_b_c" → "c". Add throws
                            // if the template map already lists this field, and that exception is
                            // rethrown by the catch.
                            if (fieldname.Split('_').Length > 2)
                            {
                                RefData.Add(fieldname, fieldname.Split('_')[2]);
                            }
                        }
                        cRefRetId = Newtonsoft.Json.JsonConvert.SerializeObject(RefData);
                    }
                }

                Logger.LogInfo("参照返回数据集 开始  refId = " + refId + " fieldName = " + fieldname);
                // Returning here skips row filling, cell refresh and the dealer price lookup
                // alike.
                if (dtReturn == null || dtReturn.Rows.Count < 1)
                {
                    Logger.LogErr("参照返回数据集为空。 refId = " + refId + " fieldName = " + fieldname);
                    return;
                }

                //表体行参照、树型参照返回情况
                if (!bHeader && (RefConfig.ReturnReflist().Contains(refId) || (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))) && dtReturn.Rows.Count > 0)
                {
                    // For SKU lookups each returned SKU code records whether it is a suit good,
                    // overwriting any earlier flag for the same code. The dictionary is created
                    // lazily and kept across lookups.
                    if (refId == "ec_productskuref")
                    {
                        if (suitGoodSkuCodeDic == null)
                        {
                            suitGoodSkuCodeDic = new Dictionary<string, bool>();
                        }

                        if (dtReturn.Columns.Contains("isSuitGoods"))
                        {
                            foreach (DataRow temp in dtReturn.Rows)
                            {
                                if (temp["isSuitGoods"] != null && temp["productskus_cCode"] != null)
                                {
                                    if (suitGoodSkuCodeDic.ContainsKey(temp["productskus_cCode"].ToString()))
                                    {
                                        suitGoodSkuCodeDic[temp["productskus_cCode"].ToString()] = PubFuncVoucher.ConvertToBoolean(temp["isSuitGoods"]);
                                    }
                                    else
                                    {
                                        suitGoodSkuCodeDic.Add(temp["productskus_cCode"].ToString(), PubFuncVoucher.ConvertToBoolean(temp["isSuitGoods"]));
                                    }
                                }
                            }
                        }
                    }

                    string productCode = EBCtrl.GetBodyDataTableValue(row, "product_code");

                    // bOnlyFirstLine is false, so each extra result row becomes a new grid line.
                    FillBodyAfterReferMultiLine(row, fieldname, dtReturn, GetRefReturnFields(refId, cRefRetId), false);
                }

                // With a single result the current cell is redrawn from the data source so the
                // edited cell shows the filled value.
                if (dtReturn.Rows.Count == 1)
                    EBCtrl.DisplayCurCellValueFromDataSource();

                Logger.LogInfo("参照返回数据集 结束  refId = " + refId + " fieldName = " + fieldname);
                // This check does not test bHeader, so a header field with one of these names also
                // triggers the price lookup for the given row.
                if ((fieldname.ToLower() == "citemid" || fieldname.ToLower() == "citemname" || fieldname.ToLower() == "product_code" || fieldname.ToLower() == "product_name" || fieldname.ToLower() == "product_skucode"))
                {
                    //取经销价
                    setDealPrice(row);
                }
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Asks the service for the dealer price of one unit of the row's product and SKU in the
        /// header shop, and writes the returned data into dealPrice. Any failure, including a bad
        /// response, is only logged, so refer handling carries on and dealPrice keeps its old
        /// value.
        /// </summary>
        private void setDealPrice(int row)
        {
            try
            {
                string shopId = EBCtrl.GetHeadValue("cShopID");
                string productId = EBCtrl.GetBodyDataTableValue(row, "productID");
                string skuId = EBCtrl.GetBodyDataTableValue(row, "citemID");
                string quantity = "1";

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("shopId", shopId);
                param.Add("productId", productId);
                param.Add("skuId", skuId);
                param.Add("quantity", quantity);

                string retjson = PubFuncYH.GetQueryDealPrice(param);
                ResultMsg result = JsonConvert.DeserializeObject<ResultMsg>(retjson);

                EBCtrl.SetBodyValue_NoTriggerStock(row, "dealPrice", result.data, ref errInfo);
            }
            catch (Exception er)
            {
                WriteLogMsg.Write("取经销价异常：" + er.Message + er.StackTrace);
            }
        }

        /// <summary>
        /// 参照框模板数据请求
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="ReturnField"></param>
        /// <returns></returns>
        private string GetBodyTemplateValue(string fieldName, string ReturnField)
        {
            string value = "";
            foreach (DataRow dr in dtBodyTemplate.Rows)
            {
                if ((fieldName.ToLower()) == dr["fieldname"].ToString().ToLower())
                {
                    value = dr[ReturnField].ToString();
                    break;
                }
            }
            return value;
        }

        /// <summary>
        /// Writes lookup results into the grid through returFields, a map from grid field to result
        /// column. A null table clears every mapped field on row. Otherwise result row 0 fills row,
        /// and each later result row either stops the loop (bOnlyFirstLine) or goes into a newly
        /// added line.
        /// </summary>
        private void FillBodyAfterReferMultiLine(int row, string fieldname, System.Data.DataTable dtReturn, Dictionary<string, string> returFields, bool bOnlyFirstLine)
        {
            try
            {
                int rowindex = row;
                // Holds the first result's value for the edited field itself; it stays "" if the
                // map lacks that field or its column.
                string rowIndexFirstValue = "";

                if (dtReturn == null)
                {
                    foreach (var item in returFields.Keys)
                    {
                        EBCtrl.SetBodyValue_NoTrigger(rowindex, item, "", ref errInfo);
                    }
                }
                else
                {
                    #region 表体处理

                    for (int iRow = 0; iRow <= dtReturn.Rows.Count - 1; iRow++)
                    {
                        if (iRow > 0)
                        {
                            if (bOnlyFirstLine)
                            {
                                break;
                            }
                            else
                            {
                                rowindex = EBCtrl.AddLine(); //此之前会触发isertline事件
                                // New lines get parent and trade IDs from the header plus default
                                // flags before any result values are written into them.
                                ProcessAfterAddLine(rowindex);
                            }
                        }
                        string tempProductCode = string.Empty;
                        // For product code fields, the current product code on the target line is
                        // captured before it is overwritten, so a change of product can be
                        // detected.
                        if (fieldname == "product_code" || fieldname == "product_skucode")
                        {
                            tempProductCode = EBCtrl.GetBodyDataTableValue(rowindex, "product_code");
                        }
                        bool hasProductCode = false;
                        foreach (var item in returFields.Keys)
                        {
                            // A mapped column absent from the result is logged and skipped,
                            // leaving that grid field untouched.
                            if (!dtReturn.Columns.Contains(returFields[item]))
                            {
                                Type type = MethodBase.GetCurrentMethod().DeclaringType;                                            //记入日志
                                ILog serr = LogManager.GetLogger(type);
                                serr.Info("参照返回的数据中，未找到" + returFields[item] + "字段值");
                            }
                            else
                            {
                                if (iRow == 0 && item.ToLower() == fieldname.ToLower())
                                    rowIndexFirstValue = dtReturn.Rows[iRow][returFields[item]].ToString();
                                if (fieldname == "product_code" || fieldname == "product_skucode")
                                {
                                    // Uses the product_code mapping whatever field was edited, so
                                    // the map must contain that key or this throws. A differing
                                    // non-empty previous code marks the product as changed.
                                    if (!string.IsNullOrEmpty(tempProductCode) && dtReturn.Rows[iRow][returFields["product_code"]].ToString() != tempProductCode)
                                    {
                                        hasProductCode = true;
                                    }
                                }
                                EBCtrl.SetBodyValue_NoTrigger(rowindex, item, dtReturn.Rows[iRow][returFields[item]], ref errInfo);
                            }
                        }
                        if (hasProductCode)
                        {
                            // The clear targets the original row, not rowindex, even when the
                            // change was detected on an added line.
                            EBCtrl.SetBodyValue_NoTrigger(row, "goodtype", "", ref errInfo);
                        }
                    }
                    #endregion

                    // Rewrites the edited cell with the first result's value after all mapped
                    // fields are set, so it ends with that value, or with "" if nothing was
                    // captured.
                    EBCtrl.SetBodyValue_NoTrigger(row, fieldname, rowIndexFirstValue, ref errInfo);

                    // Weight is recalculated only for the original row, never for added lines.
                    SetWeightNum(row, fieldname, returFields, dtReturn);
                }
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR: e2.Message = " + e.Message + " e2.StackTrace = " + e.StackTrace);
                throw e;
            }

        }

        /// <summary>
        /// For product code edits, sets the line weight from the first result row and then the
        /// header weight total. Any exception is discarded, leaving whatever values were already
        /// written.
        /// </summary>
        private void SetWeightNum(int row, string fieldName, Dictionary<string, string> returFields, System.Data.DataTable dtReturn)
        {
            try
            {
                double bodyWeight = 0;
                string errInfo = "";
                double headWeight = 0;
                switch (fieldName.ToLower())
                {
                    case "product_code":
                    case "product_skucode":
                        if (returFields.ContainsKey("iweight") && dtReturn != null && dtReturn.Rows.Count > 0)
                        {
                            // Reads the literal "weight" column rather than the mapped iweight
                            // column, treating an empty value as 0.
                            double weight = double.Parse(dtReturn.Rows[0]["weight"].ToString() == "" ? "0" : dtReturn.Rows[0]["weight"].ToString());
                            double num = PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyValue(row, "num"));
                            if (num == 0)
                            {
                                num = 1;
                            }
                            // A zero quantity counts as 1. Example: weight 500 and num 4 give 500
                            // / 1000 * 4 = 2.
                            bodyWeight = weight / 1000 * num;
                        }
                        // Runs even when iweight is not mapped, in which case the line weight is
                        // set to 0.
                        EBCtrl.SetBodyValue_NoTrigger(row, "iorderweight", bodyWeight, ref errInfo);

                        //表头重量                    
                        headWeight = 0;
                        GetHeadWeight(row, bodyWeight, ref headWeight);
                        EBCtrl.SetHeadValue_NoTrigger("iweight", headWeight.ToString(), ref errInfo);
                        break;
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Totals iorderweight over the view, using sumweight in place of the stored value at row.
        /// Example: rows 1.2, row 1 (new value 2), 0.8 give 4.0. Empty cells count as 0.
        /// </summary>
        private void GetHeadWeight(int row, double sumweight, ref double sHeadTotalWeight)
        {
            if (dtBodyData != null)
            {
                sHeadTotalWeight = 0;
                for (int i = 0; i < dtBodyData.DefaultView.Count; i++)
                {
                    if (i != row)
                    {
                        sHeadTotalWeight = sHeadTotalWeight + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["iorderweight"].ToString() == "" ? "0" : dtBodyData.DefaultView[i]["iorderweight"].ToString());
                    }
                    else
                    {
                        sHeadTotalWeight = sHeadTotalWeight + sumweight;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as GetHeadWeight for sub_order_tax_fee, with bodyTaxFee standing in for the
        /// value at row.
        /// </summary>
        private void GetHeadTaxFee(int row, double bodyTaxFee, ref double sHeadTaxFee)
        {
            if (dtBodyData != null)
            {
                sHeadTaxFee = 0;
                for (int i = 0; i < dtBodyData.DefaultView.Count; i++)
                {
                    if (i != row)
                    {
                        sHeadTaxFee = sHeadTaxFee + PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["sub_order_tax_fee"].ToString() == "" ? "0" : dtBodyData.DefaultView[i]["sub_order_tax_fee"].ToString());
                    }
                    else
                    {
                        sHeadTaxFee = sHeadTaxFee + bodyTaxFee;
                    }
                }
            }
        }

        /// <summary>
        /// Links a newly added body line to the header's autoid and tid, and marks it as non-gift
        /// with goods type "0".
        /// </summary>
        private void ProcessAfterAddLine(int row)
        {
            EBCtrl.SetBodyValue_NoTrigger(row, "parentid", EBCtrl.GetHeadValue("autoid"), ref this.errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "tid", EBCtrl.GetHeadValue("tid"), ref this.errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "isgift", "0", ref this.errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "goodtype", "0", ref this.errInfo);
        }

        /// <summary>
        /// Parses cRefRetId as a JSON map only for references in the return list or for custom-item
        /// define maps. Otherwise the map is empty and the fill writes no fields.
        /// </summary>
        private Dictionary<string, string> GetRefReturnFields(string refid, string cRefRetId)
        {
            Dictionary<string, string> returnFields = new Dictionary<string, string>();
            if (RefConfig.ReturnReflist().Contains(refid) || (cRefRetId.ToLower().Contains("customitem") && cRefRetId.ToLower().Contains("define")))
            {
                returnFields = JsonConvert.DeserializeObject<Dictionary<string, string>>(cRefRetId);
            }
            return returnFields;
        }

        /// <summary>
        /// 存货公式参照新增返回值获取
        /// </summary>
        /// <param name="refid"></param>
        /// <param name="cRefRetId"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetRefReturnFieldsForRef(string refid, string cRefRetId)
        {
            Dictionary<string, string> returnFields = new Dictionary<string, string>();
            if (RefConfig.ReturnReflist().Contains(refid))
            {
                cRefRetId = GetBodyTemplateValue(cRefRetId, "cRefRetId");
                returnFields = JsonConvert.DeserializeObject<Dictionary<string, string>>(cRefRetId);
            }
            return returnFields;
        }

        /// <summary>
        /// Configures the grid's lookup control before it queries: the base URL, the OMS reference
        /// source, the shared HTTP helper, and the field and header flag it edits.
        /// </summary>
        private void EBCtrl_eventFillEBRefCtrl(SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            PubFuncList.LogInfo("填充参照控件  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            refControl.OriUrl = ListCommon.oriUrl;
            refControl.SourceFrom = SelsaRo.U8.OrderCenter.RefCtrl.DataSourceFrom.OMSRef;
            refControl.m_Helper = PubFuncYH.helper;
            refControl.editFieldName = fieldname;
            refControl.bHeader = bHeader;
        }
        #endregion
    }
}
