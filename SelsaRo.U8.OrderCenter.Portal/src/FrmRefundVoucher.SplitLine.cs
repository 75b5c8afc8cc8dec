/*
 * Loads, shows and edits a refund or exchange voucher, and splits one return row into pieces or
 * merges them back. ShowVouchMatch reads the head, body and model templates from an XML cache
 * keyed by _billnum, or fetches them from the service when the cache is empty. It adjusts the
 * refund_type field in the head template, then hands templates and data to Voucher in that order.
 * Ribbon clicks are routed by item name. For a split, SplitLine stores the focused row in
 * splitLineNo and opens FrmSplitInbound, whose callback rewrites that row, adds one row per extra
 * piece and posts the body with flag "0". Cancelling a split folds the rows that share a
 * cTradeLineId back into one and posts with flag "1".
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.Refund;
using SelsaRo.U8.OrderCenter.Portal.ScrollUC;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmRefundVoucher : FrmVoucherBase
    {
        /// <summary>
        /// Works only from the first head row. If refund_phase is "aftersale" and refund_type is
        /// "1" or "2", the refund_type choices are cut to codes 1 and 2. In every other case,
        /// including a missing column or an empty head, refund_type is made read-only in the
        /// template. For example, an aftersale head with refund_type "3" gets a read-only field.
        /// </summary>
        private DataTable setRefundTypeUpdate(DataTable dtHeadTemplate, DataTable dthead)
        {
            // Both columns must exist on a non-empty head table; otherwise the else branch below
            // only locks the field.
            if(dthead != null && dthead.Rows.Count > 0&&dthead.Columns.Contains("refund_type") && dthead.Columns.Contains("refund_phase"))
            {
                if (dthead.Rows[0]["refund_phase"].ToString() == "aftersale" && dthead.Rows.Count > 0 && dthead.Rows[0]["refund_type"] != null)
                {
                   string refundValue = dthead.Rows[0]["refund_type"].ToString();
                    if (refundValue == "1" || refundValue == "2")
                    {
                        if (dtHeadTemplate.Select("fieldname='refund_type'") != null)
                        {
                            // Uses the first template row whose fieldname is refund_type and
                            // replaces its enum JSON with the two-entry list.
                            DataRow rowRefundType = dtHeadTemplate.Select("fieldname='refund_type'")[0];
                            rowRefundType["enumtypestring"] = "{\"1\":\"退款\",\"2\":\"退货\"}";
                        }
                    }
                    else
                    {
                        foreach (DataRow rowTemp in dtHeadTemplate.Rows)
                        {
                            if (rowTemp["fieldname"] != null && rowTemp["fieldname"].ToString() == "refund_type")
                            {
                                rowTemp["canmodify"] = false;
                            }
                        }
                    }
                }
                else
                {
                    foreach (DataRow rowTemp in dtHeadTemplate.Rows)
                    {
                        if (rowTemp["fieldname"] != null && rowTemp["fieldname"].ToString() == "refund_type")
                        {
                            rowTemp["canmodify"] = false;
                        }
                    }
                }
            }
            else
            {
                foreach (DataRow rowTemp in dtHeadTemplate.Rows)
                {
                    if (rowTemp["fieldname"] != null && rowTemp["fieldname"].ToString() == "refund_type")
                    {
                        rowTemp["canmodify"] = false;
                    }
                }
            }
            return dtHeadTemplate;
        }
        /// <summary>
        /// The order matters: templates are loaded and the head template adjusted before
        /// SetVoucherTemplateInfo, and data is set only after that, before ShowVoucher. The loading
        /// message is hidden on both the success and the exception path.
        /// </summary>
        protected override void ShowVouchMatch()
        {
            _loading.ShowMessage();
            try
            {
                GetTemplateData();
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After GetDataTable");

                GetModelTemplateData();

                // Changes the head template in place before Voucher receives it, so the
                // refund_type choices or read-only flag take effect when the voucher is built.
                dtHeadTemplate = setRefundType(dtHeadTemplate,dtHeadData);
                Voucher.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, dtModelHeadTemplate, dtModelBodyTemplate);

                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherTemplateInfo");

                // The model templates are passed again along with the data.
                Voucher.SetVoucherDataInfo(dtHeadData, dtBodyData, dtModelHeadTemplate, dtModelBodyTemplate);

                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherDataInfo");

                Voucher.ShowVoucher();
                this.Text = "转单";

                PubFuncList.LogInfo("FrmVoucher ShowVoucher After  EBCtrl.ShowVoucher");
                PubFuncList.LogInfo("FrmVoucher ShowVoucher End");
                // When gifts are found, bHasGift is set and a scrolling banner is started.
                if (isHasGift())
                {
                    bHasGift = true;
                    scrollUC.Init("有赠品需要处理！", 0.1, Color.Transparent, Color.DarkBlue, 11);
                }
                _loading.HideMessage();
            }
            catch (Exception ex)
            {
                // Any failure in loading or showing is reported as a message box and not rethrown.
                PubFuncVoucher.MsgBox(ex.Message);
                _loading.HideMessage();
            }
        }

        /// <summary>
        /// Reads only the first head row. An aftersale phase widens the refund_type choices to
        /// three codes. Any other phase, a missing column or an empty head table makes refund_type
        /// read-only. The changed template is returned for reassignment.
        /// </summary>
        private DataTable setRefundType(DataTable dtHeadTemplate, DataTable dthead)
        {
            if (dthead != null && dthead.Rows.Count > 0 && dthead.Columns.Contains("refund_type") && dthead.Columns.Contains("refund_phase"))
            {
                if (dthead.Rows[0]["refund_phase"].ToString() == "aftersale")
                {
                    if (dtHeadTemplate.Select("fieldname='refund_type'") != null)
                    {
                        DataRow rowRefundType = dtHeadTemplate.Select("fieldname='refund_type'")[0];
                        rowRefundType["enumtypestring"] = "{\"1\":\"退款\",\"2\":\"退货\",\"3\":\"拒收\"}";
                    }
                }
                else
                {
                    foreach (DataRow rowTemp in dtHeadTemplate.Rows)
                    {
                        if (rowTemp["fieldname"] != null && rowTemp["fieldname"].ToString() == "refund_type")
                        {
                            rowTemp["canmodify"] = false;
                        }
                    }
                }
            }
            else
            {
                foreach (DataRow rowTemp in dtHeadTemplate.Rows)
                {
                    if (rowTemp["fieldname"] != null && rowTemp["fieldname"].ToString() == "refund_type")
                    {
                        rowTemp["canmodify"] = false;
                    }
                }
            }
            return dtHeadTemplate;
        }
        private void GetTemplateData()
        {
            // The cache names follow the form "voucherHeadTemplate_" plus _billnum. For example,
            // bill "X" reads voucherHeadTemplate_X from the SelectFieldInfo folder.
            dtHeadTemplate = CardFormFunc.ReadXml("voucherHeadTemplate_" + _billnum, @"\SelectFieldInfo\");
            dtBodyTemplate = CardFormFunc.ReadXml("voucherBodyTemplate_" + _billnum, @"\SelectFieldInfo\");
            // If either cached table has no rows, both are rebuilt from one service response and
            // both are written back. This keeps the head and body templates from the same source.
            if (dtHeadTemplate.Rows.Count == 0 || dtBodyTemplate.Rows.Count == 0)
            {
                string retruenFiled = PubFuncYH.OmsGetViewRetrunJson(_billnum);

                OmsVoucher.VoucherMapData vComplexData = new OmsVoucher.VoucherMapData(retruenFiled);
                dtHeadTemplate = vComplexData.GetRefundVoucherEntity();
                // Names the table after its cache key, the same name used by ReadXml on the next
                // load.
                dtHeadTemplate.TableName = "voucherHeadTemplate_" + _billnum;
                dtBodyTemplate = vComplexData.GetRefundVoucherBodyEntity();
                dtBodyTemplate.TableName = "voucherBodyTemplate_" + _billnum;
                CardFormFunc.WriteXml("voucherHeadTemplate_" + _billnum, @"\SelectFieldInfo\", dtHeadTemplate);
                CardFormFunc.WriteXml("voucherBodyTemplate_" + _billnum, @"\SelectFieldInfo\", dtBodyTemplate);
            }
        }
        private void GetModelTemplateData()
        {
            // Same cache-or-fetch pattern as GetTemplateData, but for the model templates and a
            // different service call.
            dtModelHeadTemplate = CardFormFunc.ReadXml("voucherModelHeadTemplate_" + _billnum, @"\SelectFieldInfo\");
            dtModelBodyTemplate = CardFormFunc.ReadXml("voucherModelBodyTemplate_" + _billnum, @"\SelectFieldInfo\");
            if (dtModelHeadTemplate.Rows.Count == 0 || dtModelBodyTemplate.Rows.Count == 0)
            {
                // Both model tables come from one response and both are rewritten, even when only
                // one cache was empty.
                string retruenFiled = PubFuncYH.OmsGetViewAndModelRetrunJson(_billnum);
                OmsVoucher.VoucherMapData vComplexData = new OmsVoucher.VoucherMapData(retruenFiled);
                dtModelHeadTemplate = vComplexData.GetModelRefundVoucherEntity();
                dtModelHeadTemplate.TableName = "voucherModelHeadTemplate_" + _billnum;
                dtModelBodyTemplate = vComplexData.GetModelRefundVoucherBody();
                dtModelBodyTemplate.TableName = "voucherModelBodyTemplate_" + _billnum;
                CardFormFunc.WriteXml("voucherModelHeadTemplate_" + _billnum, @"\SelectFieldInfo\", dtModelHeadTemplate);
                CardFormFunc.WriteXml("voucherModelBodyTemplate_" + _billnum, @"\SelectFieldInfo\", dtModelBodyTemplate);
            }

        }

        /// <summary>
        /// 取读取表体模板中的值cRefReturnId
        /// </summary>
        /// <param name="fieldName">表体模板的字段名称</param>
        /// <param name="ReturnField">返回的字段 cRefRetId</param>
        /// <returns></returns>
        private string GetBodyTemplateValue(string fieldName, string ReturnField)
        {
            // Returns "" when no template row matches. Otherwise it returns the first row whose
            // fieldname equals fieldName regardless of case, and reads the column named by
            // ReturnField as a string.
            string fieldValue = "";
            foreach (DataRow dr in dtBodyTemplate.Rows)
            {
                if (fieldName.ToLower() == dr["fieldname"].ToString().ToLower())
                {
                    fieldValue = dr[ReturnField].ToString();
                    break;
                }
            }
            return fieldValue;
        }
        /// <summary>
        /// 参照类的需要返回的字段
        /// </summary>
        protected override Dictionary<string, string> GetRefReturnFields(string refid, string fieldname)
        {
            Dictionary<string, string> dicMap = new Dictionary<string, string>();
            // cRefRetId holds a JSON object that maps target fields to reference columns.
            string retRefValue = GetBodyTemplateValue(fieldname, "cRefRetId");
            // Custom item define fields get their own entry on top of the template mapping.
            if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
            {
                if (string.IsNullOrEmpty(retRefValue))
                {
                    retRefValue = "{\"" + fieldname + "\":\"code\"}";
                    retRefValue = "{\"" + fieldname + "\":\"name\"}";
                }
                else
                {
                    Dictionary<string, string> dicTemp = new Dictionary<string, string>();
                    dicTemp = JsonConvert.DeserializeObject<Dictionary<string, string>>(retRefValue);
                    if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
                    {
                        // The third underscore-separated part becomes the reference column. For
                        // example, "customitem_define_code" splits into customitem, define and
                        // code, so it adds "customitem_define_code":"code".
                        if (fieldname.Split('_').Length > 2)
                        {
                            dicTemp.Add(fieldname, fieldname.Split('_')[2]);
                        }
                    }
                    retRefValue = JsonConvert.SerializeObject(dicTemp);
                }
            }
            // && binds tighter than ||. The JSON is used if refid is in the configured list, or if
            // the JSON text contains both "customitem" and "define". Otherwise the empty
            // dictionary is returned.
            if (RefConfig.ReturnReflist().Contains(refid) || retRefValue.ToLower().Contains("customitem") && retRefValue.ToLower().Contains("define"))
            {
                dicMap = JsonConvert.DeserializeObject<Dictionary<string, string>>(retRefValue);
            }
            return dicMap;
        }
        //计算表头的数据汇总
        protected void GetBodySumData(int row, string fieldName, string fieldValue, ref double sHeadTotalNum, ref double sHeadTotalFee, ref double sHeadPayment, ref double sHeadDiscountFee, ref double sHeadAdjustFee, ref double sHeadPostFee)
        {
            // The totals are reset and summed only when dtBodyData exists; otherwise the caller's
            // values stay untouched.
            if (dtBodyData != null)
            {

                sHeadTotalNum = 0;
                sHeadTotalFee = 0;
                sHeadPayment = 0;
                sHeadDiscountFee = 0;
                sHeadAdjustFee = 0;
                sHeadPostFee = 0;
                // Walks DefaultView, so rows are counted in view order and only those the view
                // shows.
                for (int i = 0; i < dtBodyData.DefaultView.Count; i++)
                {
                    // Leaves out the row at index row. For example, with view nums 1, 2 and 3 and
                    // row = 1, sHeadTotalNum becomes 4.
                    if (i != row)
                    {
                        sHeadTotalNum += PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["num"]);
                        sHeadTotalFee += PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["total_fee"]);
                        sHeadDiscountFee += PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["discount_fee"]);
                        sHeadAdjustFee += PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["adjust_fee"]);
                        sHeadPayment += PubFuncVoucher.ConvertToDouble(dtBodyData.DefaultView[i]["payment"]);
                    }
                }
            }
        }

        private bool IsDiscountRow(int row)
        {
            if (PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(row, "isdiscount")))
                return true;
            return false;
        }
        /// <summary>
        /// A row counts as a platform discount row by its own flag, or for every row when the first
        /// head row has iebplatdiscount set.
        /// </summary>
        private bool IsEBPlatDiscountRow(int row)
        {
            if (PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(row, "isebplatdiscount")))
                return true;
            else if (PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadTable().Rows[0]["iebplatdiscount"]))
                return true;
            return false;
        }
        private bool IsPostFeeRow(int row)
        {
            if (PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(row, "ispostfee")))
                return true;
            return false;
        }
        private bool IsGiftRow(int row)
        {
            if (PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(row, "isgift")))
                return true;
            return false;
        }
        #region 退换
        /// <summary>
        /// Dispatches on the lowercased item name. Names with no case, and the exit, relation query
        /// and refresh cases, do nothing here.
        /// </summary>
        protected override void RibbonButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                string rst = "";

                switch (e.Item.Name.ToLower())
                {
                    case "btninbound"://入库
                        OkInBound();
                        break;
                    case "btnagreebackmoney"://同意退款
                        AgreeBackMoney();
                        break;
                    case "btnupdatetoken"://变更电商令牌
                        UpdateToken();
                        break;
                    case "btnuninbound"://取消入库
                        UnInbound();
                        break;
                    case "btngifthandle"://赠品入库
                        GiftHandle();
                        break;
                    case "btndel":
                        RefundDelete();
                        break;
                    case "btnmodify":
                        SetVoucherState(EBVoucherState.修改);
                        break;
                    case "btngiveup":
                        SetVoucherState(EBVoucherState.放弃);
                        break;
                    case "btnapprove":
                        RefundApprove();
                        break;
                    case "btnunapprove":
                        RefundUnApprove();

                        break;
                    case "btnexecchange":
                        ExecChange();
                        break;
                    case "btnexchangeexcute":
                        ExchangeExcute();
                        break;
                    case "btnsplitline":
                        SplitLine();
                        break;
                    case "btnaddline":
                        AddLine();
                        break;
                    case "btnfinaudit":
                        RefundFinApprove();
                        break;
                    case "btnopen":
                        RefundOpen();
                        break;
                    case "btnclose":
                        // Close and save return at once when they report failure.
                        if (!RefundClose())
                            return;
                        break;
                    case "btncolset":
                        ColumnSet();
                        break;
                    case "btnexit":
                        break;
                    case "btnsave":
                        if (!SaveVoucher())
                            return;
                        break;
                    case "btndelline":
                        DelLine();
                        break;
                    case "btnrelationquery":
                        break;
                    case "btnrefresh":
                        break;


                }

            }
            catch (Exception)
            {
                _loading.HideMessage();
            }


        }

        //行拆分 
        private void SplitLine()
        {
            //已关闭的退换货单
            string isClosed = Voucher.GetHeadValue("isClosed");
            // The header must be open, audited and not yet inbound. Each failed check shows an
            // error and stops.
            if (isClosed == "1")
            {
                DevTips.ShowMsg("已关闭的退换货单,不允许行拆分！", DevTips.MsgType.Error);
                return;
            }
            //未审核的退换货单
            bool isAudited = PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadValue("isAuditing"));
            if (!isAudited)
            {
                DevTips.ShowMsg("未审核的退换货单,不允许做行拆分！", DevTips.MsgType.Error);
                return;
            }
            //已入库的退换货单
            string isInbound = Voucher.GetHeadValue("inbound_status");
            if (isInbound == "1")
            {
                DevTips.ShowMsg("已入库的退换货单,不允许做行拆分！", DevTips.MsgType.Error);
                return;
            }

            //当前行(退货行)
            int rowLine = Voucher.GetFocusedRow();
            // The dialog callback gets only the split lines, so the source row index is kept in
            // this field for FrmSplitInbound_EventRefundSplitOKHandle.
            splitLineNo = rowLine;
            RefundSplitLineModel refundSplitLine = new RefundSplitLineModel();
            string exchangeLable = Voucher.GetBodyDataTableValue(rowLine, "exchange_lable");
            //换货行不能拆分
            if (exchangeLable == "hh")
            {
                DevTips.ShowMsg("请选择退货行！", DevTips.MsgType.Error);
                return;
            }
            //退货数量
            int refundNum = PubFuncVoucher.ConvertToInt16(Voucher.GetBodyValue(rowLine, "num"));
            if (refundNum <= 0)
            {
                DevTips.ShowMsg("请选择退货数量大于0的退货行！", DevTips.MsgType.Error);
                return;
            }
            string ProductCode = Voucher.GetBodyDataTableValue(rowLine, "product_code");
            string productName = Voucher.GetBodyDataTableValue(rowLine, "product_name");
            string actualReturnQuantity = Voucher.GetBodyDataTableValue(rowLine, "actualReturnQuantity");
            string totalFee = Voucher.GetBodyDataTableValue(rowLine, "total_fee");
            string tradeLineId = Voucher.GetBodyDataTableValue(rowLine, "cTradeLineId");

            string Warehouse_name = Voucher.GetBodyDataTableValue(rowLine, "Warehouse_name");
            string iWarehouseId = Voucher.GetBodyDataTableValue(rowLine, "iWarehouseId");
            string Warehouse_code = Voucher.GetBodyDataTableValue(rowLine, "Warehouse_code");
            string payment = Voucher.GetBodyDataTableValue(rowLine, "payment");
            string enableNum = Voucher.GetBodyDataTableValue(rowLine, "enableNum");

            refundSplitLine.code = ProductCode;
            refundSplitLine.name = productName;
            refundSplitLine.refundNum = refundNum.ToString();
            refundSplitLine.actualNum = actualReturnQuantity;
            refundSplitLine.iWarehouseId = iWarehouseId;
            refundSplitLine.Warehouse_code = Warehouse_code;
            refundSplitLine.Warehouse_name = Warehouse_name;
            refundSplitLine.tradeLineId = tradeLineId;
            // The row's enableNum and payment are passed as the limits the dialog splits within.
            refundSplitLine.refundEnableNum = enableNum;//退货行可退数量
            refundSplitLine.refundEnableFee = payment;//退货行可退金额
            refundSplitLine.refundFee = totalFee;
            refundSplitLine.iWarehouseIdDefault = iWarehouseId;
            FrmSplitInbound frmSplitInbound = new FrmSplitInbound(refundSplitLine);
            // The handler is attached before the modal ShowDialog, so the callback runs while the
            // dialog is still open.
            frmSplitInbound.EventRefundSplitOKHandle += new FrmSplitInbound.RefundSplitOKHandle(FrmSplitInbound_EventRefundSplitOKHandle);
            frmSplitInbound.ShowDialog();

        }

        /// <summary>
        /// Each model in the list becomes one row. Entry 0 overwrites the original row at
        /// splitLineNo in place, and every later entry adds a new row. For example, three entries
        /// update the original row, add two rows, then post once.
        /// </summary>
        void FrmSplitInbound_EventRefundSplitOKHandle(List<RefundSplitLineModel> refundSplitLines)
        {
            for (int i = 0; i < refundSplitLines.Count; i++)
            {
                RefundSplitLineModel refundSplitLine = refundSplitLines[i];

                // The first piece reuses the source row and marks it "th" with isSplit "1";
                // cTradeLineId is left unchanged.
                if (i == 0)
                {
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "exchange_lable", "th", ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "Warehouse_code", refundSplitLine.Warehouse_code, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "Warehouse_name", refundSplitLine.Warehouse_name, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "iWarehouseId", refundSplitLine.iWarehouseId, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "iWarehouseIdDefault", refundSplitLine.iWarehouseIdDefault, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "actualReturnQuantity", refundSplitLine.num, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "total_fee", refundSplitLine.fee, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "payment", refundSplitLine.EnableFeeLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "enableNum", refundSplitLine.EnableNumLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "num", refundSplitLine.refundNumLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(splitLineNo, "isSplit", "1", ref errInfo);
                    continue;
                }


                //新增行
                int rowAdd = Voucher.AddLine();
                //退货行原始数据sourceRow
                ProcessAfterSplitLine(rowAdd, splitLineNo, refundSplitLine);


            }
            // One save with flag "0" after all rows are in place posts the whole body.
            SaveVoucherSplit("0");


        }

        /// <summary>
        /// Copies every body column from the source row into the new row, then overwrites the split
        /// fields with this piece's values. The source row has already been rewritten by entry 0,
        /// so any column not overwritten here carries entry 0's values.
        /// </summary>
        private void ProcessAfterSplitLine(int row, int selectRow, RefundSplitLineModel refundSplitLine)
        {

            //原始行
            DataRow drOld = GetNotDelLine(selectRow);
            foreach (DataColumn dc in dtBodyData.Columns)
            {

                string fieldName = dc.ColumnName;
                if (dtBodyData.Columns.Contains(fieldName))
                {
                    object fieldValue = drOld[fieldName];
                    Voucher.SetBodyValue_NoTrigger(row, fieldName, fieldValue, ref errInfo);
                }

            }
            Voucher.SetBodyValue_NoTrigger(row, "exchange_lable", "th", ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "Warehouse_code", refundSplitLine.Warehouse_code, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "Warehouse_name", refundSplitLine.Warehouse_name, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "iWarehouseId", refundSplitLine.iWarehouseId, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "iWarehouseIdDefault", refundSplitLine.iWarehouseIdDefault, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "actualReturnQuantity", refundSplitLine.num, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "total_fee", refundSplitLine.fee, ref errInfo);
            // Every piece carries the tradeLineId of the source row. btnCancelSplit_ItemClick
            // regroups the pieces by this shared value.
            Voucher.SetBodyValue_NoTrigger(row, "cTradeLineId", refundSplitLine.tradeLineId, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "payment", refundSplitLine.EnableFeeLine, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "enableNum", refundSplitLine.EnableNumLine, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "num", refundSplitLine.refundNumLine, ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "isSplit", "1", ref errInfo);
            // cTradeCodeLine is taken from the source row, not from the split model.
            Voucher.SetBodyValue_NoTrigger(row, "cTradeCodeLine", Voucher.GetBodyValue(selectRow, "cTradeCodeLine"), ref errInfo);

        }


        /// <summary>
        /// 行拆分保存
        /// </summary>
        /// <param name="bCancel">
        ///     0:新增行，1:删除行
        /// </param>
        /// <returns></returns>
        private bool SaveVoucherSplit(string bCancel)
        {
            try
            {
                Focus();
                Voucher.ProtectUnLoad();
                string dtBodyDataJson = Voucher.GetDataSaveJson(true);
                Dictionary<string, string> dicKey = new Dictionary<string, string>();
                dicKey.Add(m_autoid, Voucher.GetHeadValue("pubts"));
                CommonActionHttp commonAction = new CommonActionHttp();

                commonAction.PostRefundSplitSaveHandle("refundSplitLineSave", dicKey, dtBodyDataJson, bCancel);

                // The server's message is shown as info. Then the list refresh event is raised, if
                // it is subscribed, with the current audit state.
                DevTips.ShowMsg(commonAction.GetMsgPop(), DevTips.MsgType.Info);
                //触发列表刷新方法
                if (EventSaveColRefresfVoucherNotPop != null)
                {
                    isAuditing = PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadValue("isAuditing"));
                    EventSaveColRefresfVoucherNotPop(m_autoid, isAuditing, _billnum);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }

        }
        private void btnCancelSplit_ItemClick(object sender, ItemClickEventArgs e)
        {
            //已关闭的退换货单
            string isClosed = Voucher.GetHeadValue("isClosed");
            // The same header checks as SplitLine apply before a split can be cancelled.
            if (isClosed == "1")
            {
                DevTips.ShowMsg("已关闭的退换货单,不允许取消行拆分！", DevTips.MsgType.Error);
                return;
            }
            //未审核的退换货单
            bool isAudited = PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadValue("isAuditing"));
            if (!isAudited)
            {
                DevTips.ShowMsg("未审核的退换货单,不允许做取消行拆分！", DevTips.MsgType.Error);
                return;
            }
            //已入库的退换货单
            string isInbound = Voucher.GetHeadValue("inbound_status");
            if (isInbound == "1")
            {
                DevTips.ShowMsg("已入库的退换货单,不允许做取消行拆分！", DevTips.MsgType.Error);
                return;
            }
            // Every row is checked first. An actualReturnQuantity above num on any row stops the
            // merge, and the message shows a 1-based row number.
            int rows = Voucher.GetRowsCount();
            for (int i = 0; i < rows; i++)
            {
                int enableNum = GetInt(Voucher.GetBodyDataTableValue(i, "num"));
                int actualReturnQuantity = GetInt(Voucher.GetBodyDataTableValue(i, "actualReturnQuantity"));
                if (actualReturnQuantity > enableNum)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的实际收货数量不应大于退货数量。", DevTips.MsgType.Error);
                    return;
                }

            }
            //退货行数量
            int enableNumLine = 0;
            int refundNumLine = 0;
            int actualNumLine = 0;
            double paymentLine = 0;
            double feeLine = 0;

            int rowLine = Voucher.GetFocusedRow();
            // The focused row must be one of the pieces, marked by isSplit.
            if (!PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyDataTableValue(rowLine, "isSplit")))
            {
                DevTips.ShowMsg("请选择拆分行！", DevTips.MsgType.Info);
                return;
            }
            //退货行id
            string tradeLineId = Voucher.GetBodyDataTableValue(rowLine, "cTradeLineId");
            string iWarehouseIdDefault = Voucher.GetBodyDataTableValue(rowLine, "iWarehouseIdDefault");
            // The split set the warehouse code and name with the id. Those of the default
            // warehouse come from the warehouse reference, as for a code typed into the cell, and
            // the row whose id is iWarehouseIdDefault is taken.
            DataRow warehouseDefault = PubFuncList.GetPopDevRefNoInterfaceData("aa_warehouseref", false, rowLine, "Warehouse_code", iWarehouseIdDefault)
                .AsEnumerable().FirstOrDefault(r => r["id"].ToString() == iWarehouseIdDefault);
            // Sums quantities and amounts over every row with the same cTradeLineId and counts
            // them. For example, pieces with num 3 and 2 and actual 1 and 2 give num 5 and actual
            // 3.
            int rowsContainDelete = 0;
            for (int i = 0; i < rows; i++)
            {
                if (Voucher.GetBodyDataTableValue(i, "cTradeLineId") == tradeLineId)
                {
                    rowsContainDelete++;
                    enableNumLine += GetInt(Voucher.GetBodyDataTableValue(i, "enableNum"));
                    refundNumLine += GetInt(Voucher.GetBodyDataTableValue(i, "num"));
                    actualNumLine += GetInt(Voucher.GetBodyDataTableValue(i, "actualReturnQuantity"));
                    paymentLine += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyDataTableValue(i, "payment"));
                    feeLine += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyDataTableValue(i, "total_fee"));
                }

            }
            // Deletes group rows one at a time and stops once the count is down to one, so a
            // single row of the group stays to take the totals.
            for (int i = 0; i < rows; i++)
            {
                if (rowsContainDelete == 1)
                {
                    break;
                }
                bool isLineDel = DeleteSplitLine(tradeLineId, i);
                if (isLineDel)
                {
                    rowsContainDelete--;
                }
            }
            RefreshRowNo();
            // Only the rows not marked deleted are scanned. The surviving row gets the summed
            // values, isSplit is reset to "0", and its warehouse goes back to iWarehouseIdDefault
            // (with the code and name found above).
            int rowAfter = Voucher.dtBodyData.Rows.Count;
            DataView dvDel = Voucher.GetBodyView_Deleted();
            if (dvDel != null && dvDel.Count > 0)
            {
                DataTable dtTmp = new DataTable();
                dtTmp = dvDel.ToTable();
                rowAfter = rowAfter - dtTmp.Rows.Count;
            }
            // The first live row with this cTradeLineId gets the sums, isSplit "0" and the default
            // warehouse id. The code and name are set only when the reference lookup found a row.
            for (int i = 0; i < rowAfter; i++)
            {
                if (Voucher.GetBodyDataTableValue(i, "cTradeLineId") == tradeLineId)
                {
                    Voucher.SetBodyValue_NoTrigger(i, "enableNum", enableNumLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(i, "num", refundNumLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(i, "actualReturnQuantity", actualNumLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(i, "payment", paymentLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(i, "total_fee", feeLine, ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(i, "isSplit", "0", ref errInfo);
                    Voucher.SetBodyValue_NoTrigger(i, "iWarehouseId", iWarehouseIdDefault, ref errInfo);
                    if (warehouseDefault != null)
                    {
                        Voucher.SetBodyValue_NoTrigger(i, "Warehouse_code", warehouseDefault["code"], ref errInfo);
                        Voucher.SetBodyValue_NoTrigger(i, "Warehouse_name", warehouseDefault["name"], ref errInfo);
                    }
                    break;
                }
            }
            // Posted with flag "1", the delete case of SaveVoucherSplit.
            SaveVoucherSplit("1");

        }
        /// <summary>
        /// Before the lookup, the index is reduced by the number of rows in the deleted view. For
        /// example, index 3 with one deleted row checks row 2. A matching cTradeLineId deletes that
        /// row and renumbers the rest.
        /// </summary>
        private bool DeleteSplitLine(string cTradeCodeLine, int row)
        {
            DataView dvDel = Voucher.GetBodyView_Deleted();
            if (dvDel != null && dvDel.Count > 0)
            {
                DataTable dtTmp = new DataTable();
                dtTmp = dvDel.ToTable();
                row = row - dtTmp.Rows.Count;
            }
            if (Voucher.GetBodyDataTableValue(row, "cTradeLineId") == cTradeCodeLine)
            {
                Voucher.DelLine(row);
                RefreshRowNo();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Goes through double so that text like "2.0" still gives a whole number.
        /// </summary>
        private int GetInt(string num)
        {
            double doubleValue = PubFuncVoucher.ConvertToDouble(num);
            return PubFuncVoucher.ConvertToInt32(doubleValue);
        }
        //删除表体行
        private void DelLine()
        {
            //赠品行和换货行能删除，原始行不能删除。
            int current_Row = Voucher.GetFocusedRow();
            isAuditing = PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadValue("isAuditing"));
            // A row is an exchange row when exchange_lable is "hh", and a gift row when isGift is
            // "1".
            bool bRow_Exchange = (Voucher.GetBodyDataTableValue(current_Row, "exchange_lable") == "hh") ? true : false;
            bool bRow_Gift = (Voucher.GetBodyDataTableValue(current_Row, "isGift") == "1") ? true : false;
            bool bSrcType = (Voucher.GetHeadValue("srctype").ToString() == "3") ? true : false;
            // Unaudited voucher: unless srctype is "3", only gift or exchange rows may go, and a
            // gift row is blocked while an exchange row points to it. Audited voucher: only
            // exchange rows may go.
            if (isAuditing == false)
            {
                if (bSrcType == false)
                {
                    if (!bRow_Gift && !bRow_Exchange)
                    {
                        DevTips.ShowMsg("只允许删除换货行或赠品行！", DevTips.MsgType.Error);
                        return;

                    }
                    else
                    {
                        if (bRow_Gift && !bRow_Exchange)
                        {
                            if (checkGiftIsHasExhangeLine(Voucher.GetBodyDataTableValue(current_Row, "id")))
                            {
                                DevTips.ShowMsg("目前赠品行还存在换货行，请先删除换货行！", DevTips.MsgType.Error);
                                return;
                            }

                        }

                    }
                }

            }
            else
            {
                if (!bRow_Exchange)
                {
                    DevTips.ShowMsg("单据已审核,只允许删除换货行！", DevTips.MsgType.Error);
                    return;
                }
            }
            string ctradeId = Voucher.GetBodyDataTableValue(current_Row, "cTradeId").ToString();
            // Any exchange row whose cTradeId is not the literal "123" is refused, whatever the
            // audit state.
            if ("123" != ctradeId && bRow_Exchange)
            {
                DevTips.ShowMsg("换货行不是手工新增,不允许删除！", DevTips.MsgType.Error);
                return;
            }


            // AfterDelLine runs only after the row has been removed.
            Voucher.DelLine(current_Row);
            AfterDelLine();

        }

        /// <summary>
        /// Scans the live rows, the table count minus the deleted view. It returns true at the
        /// first exchange row whose cTradeLineId equals the gift row's id.
        /// </summary>
        private bool checkGiftIsHasExhangeLine(string id)
        {

            bool isHasExhangeLine = false;
            int row = Voucher.dtBodyData.Rows.Count;
            DataView dvDel = Voucher.GetBodyView_Deleted();
            if (dvDel != null && dvDel.Count > 0)
            {
                DataTable dtTmp = new DataTable();
                dtTmp = dvDel.ToTable();
                row = row - dtTmp.Rows.Count;
            }
            for (int i = 0; i < row; i++)
            {
                if (Voucher.GetBodyDataTableValue(i, "exchange_lable") == "hh"
                    && Voucher.GetBodyDataTableValue(i, "cTradeLineId") == id)
                {
                    isHasExhangeLine = true;
                    break;

                }

            }
            return isHasExhangeLine;
        }
        #endregion
    }
}
