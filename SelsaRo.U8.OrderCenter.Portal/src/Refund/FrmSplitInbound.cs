/*
 * Splits one returned-goods line into several warehouse rows. The header editors show the source
 * line taken from a RefundSplitLineModel, and the EBCtrl voucher grid holds the split rows, each
 * with a quantity, a warehouse and a computed fee. The constructor fills the editors; Load fetches
 * the body template, starts with an empty body table and wires the grid events. Adding a row, or
 * editing a row's num, recomputes that row's fee and the shared remainder actulNum, while
 * warehouse columns are resolved through the aa_warehouseref lookup. OK requires the row
 * quantities to add up exactly to the actual quantity, moves leftover quantity and fee onto the
 * first row, hands the rows to EventRefundSplitOKHandle subscribers and closes.
 */
using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.VoucherControl;

/****************************************************

//功能描述：退货行拆分

****************************************************/

namespace SelsaRo.U8.OrderCenter.Portal.Refund
{
    public partial class FrmSplitInbound : DevExpress.XtraEditors.XtraForm
    {
        #region 私有变量

        /// <summary>
        ///  单据状态
        /// </summary>
        private EBVoucherState enumInitState;
        /// <summary>
        /// 错误信息
        /// </summary>
        private string errInfo;

        private int _mIPtoNum;
        /// <summary>
        /// Only dtBodyTemplate and dtBodyData are assigned in this class; the head tables and the
        /// summary table are passed to EBCtrl as they stand.
        /// </summary>
        private DataTable dtHeadData;
        private DataTable dtBodyData;
        private DataTable dtHeadTemplate;
        private DataTable dtBodyTemplate;
        private DataTable dtTemplateSummary;
        /// <summary>
        /// Receives the finished split rows once OK has passed every check, just before the form
        /// closes.
        /// </summary>
        public delegate void RefundSplitOKHandle(List<RefundSplitLineModel> refundSplitLines);
        public event RefundSplitOKHandle EventRefundSplitOKHandle;

        /// <summary>
        /// Source line being split. Its actualNum is overwritten whenever the actual-quantity
        /// editor receives a valid value, and ReCalFee reads it back as the divisor for the unit
        /// price.
        /// </summary>
        private RefundSplitLineModel _refundSplitLineModel;

        /// <summary>
        /// Starts as the source refundNum and is reduced by each split row's num in the OK handler;
        /// a positive leftover is then added to the first row's refundNumLine.
        /// </summary>
        private int refundNum;
        /// <summary>
        /// Actual received quantity minus the sum of the split rows' num, as recomputed by
        /// ReCalActualNum. OK demands 0 and Add Line demands more than 0, so the field links the
        /// two buttons.
        /// </summary>
        private int actulNum;
        /// <summary>
        /// Reduced like refundNum in the OK handler; a positive leftover goes to the first row's
        /// EnableNumLine.
        /// </summary>
        private int refundEnableNum;
        /// <summary>
        /// Filled at construction, but the OK handler reads refundEnableFee from the model again
        /// rather than from this field.
        /// </summary>
        private double refundEnableFee;

        #endregion
        /// <summary>
        /// 标记单据窗口是从哪儿打开的的类型
        /// </summary>
        public EnumListType m_enumListType { get; set; }
        /// <summary>
        /// Passed as the filter to ListFormServices.SetTemplateAndData when the form loads.
        /// </summary>
        public string StrListFilter { get; set; }

        public FrmSplitInbound(RefundSplitLineModel refundSplitLineModel)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            // The grid is always opened in the editing state, applied in ShowVoucher through
            // SetVoucherState.
            enumInitState = EBVoucherState.编辑态;
            // This list type drives GetRefReturnFields, the reference-click filter and the
            // template lookup, so the warehouse mappings only apply while it is set.
            m_enumListType = EnumListType.退货行拆分;
            _refundSplitLineModel = refundSplitLineModel;
            // GetInt turns the text into a number, so a value such as "5" becomes 5 before any
            // arithmetic.
            refundNum = GetInt(_refundSplitLineModel.refundNum);
            errInfo = string.Empty;
            EBCtrl.SetFocusNull();
            // Init must run before the next line, because actulNum is read back from the editor
            // text that Init has just filled.
            Init();
            // Before any split row exists, the remainder equals the full actual quantity.
            actulNum = GetInt(lycItemActualNum.Control.Text);
            refundEnableNum = GetInt(_refundSplitLineModel.refundEnableNum);
            refundEnableFee = PubFuncVoucher.ConvertToDouble(_refundSplitLineModel.refundEnableFee);
        }

        private void Init()
        {
            // Code, name, fee and return quantity are read-only; only the actual quantity stays
            // editable, and even that is disabled while split rows exist.
            lytItemCode.Enabled = false;
            lycItemName.Enabled = false;
            lycItemFee.Enabled = false;
            lycItemNum.Enabled = false;
            // The handler is attached before the text is filled, so filling the actual quantity
            // below already runs the validation and may show an error on textEdit4.
            lycItemActualNum.Control.TextChanged +=new EventHandler(Control_TextChanged);
            lytItemCode.Control.Text = _refundSplitLineModel.code;
            lycItemName.Control.Text = _refundSplitLineModel.name;
            lycItemNum.Control.Text = _refundSplitLineModel.refundNum;
            lycItemActualNum.Control.Text = _refundSplitLineModel.actualNum;
            lycItemFee.Control.Text = _refundSplitLineModel.refundFee;
        }

        /// <summary>
        /// Validates each change of the actual-quantity editor and copies only valid text into the
        /// model, so ReCalFee never divides by a rejected quantity.
        /// </summary>
        private void Control_TextChanged(object sender, EventArgs e)
        {
            TextEdit textEdit = sender as TextEdit;
            int num = GetInt(textEdit.Text);
            if (ValidateActualNum(num))
            {
                _refundSplitLineModel.actualNum = textEdit.Text;
            }
        }

        /// <summary>
        /// Checks the upper bound first, then the lower bound. With a return quantity of 5: 6 shows
        /// the "cannot exceed" error, 0 shows the "must be greater than 0" error, and 3 clears the
        /// error and returns true. textEdit4 is the editor bound to lycItemActualNum.
        /// </summary>
        private bool ValidateActualNum(int num)
        {
            if (num > GetInt(_refundSplitLineModel.refundNum))
            {
                textEdit4.ErrorText = "实收数量不能大于退货数量！";
                return false;
            }
            if (num <= 0)
            {
                textEdit4.ErrorText = "实收数量必须大于0！"; 
                return false;
            }
            textEdit4.ErrorText = string.Empty;
            return true;
        }

        /// <summary>
        /// The service fills the body template and data through the ref parameters. The data table
        /// is then replaced by an empty one, so the grid always starts with no split rows.
        /// </summary>
        private void FrmSplitInbound_Load(object sender, EventArgs e)
        { 
            //调用本地业务类得到列表信息
            ListFormServices.SetTemplateAndData(m_enumListType, StrListFilter, ref dtBodyTemplate, ref dtBodyData, false,1,"");
            dtBodyData = new DataTable();
            ShowVoucher();
        }

        private void SetVoucherState(EBVoucherState state)
        {
            EBCtrl.SetVoucherState(state);
        }

        /// <summary>
        /// 显示单据到界面
        /// </summary>
        private void ShowVoucher()
        {
            // A failure anywhere in building the grid is shown as a message box, and the form
            // stays open.
            try
            {
                // Overrides the HORIZONTAL layout set in the designer; it must be set before the
                // template is applied.
                EBCtrl.LayOutType = EBVoucherLayOutType.VERTICAL;
                // Template first, then data, then ShowVoucher; the data columns are laid out
                // against the template.
                EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, null, null);
                EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, null, null);
                EBCtrl.ShowVoucher(true);
                SetVoucherState(enumInitState);
                // Events are attached after the grid is shown, so building the grid does not fire
                // the form's handlers.
                SetCtrlEvent();
            }
            catch (Exception err)
            {
                PubFuncVoucher.MsgBox(err.Message);
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order (rows exist, the remainder is 0, every row is valid),
        /// then balances and collects the rows. Any failed check returns before the refundNum and
        /// refundEnableNum fields are touched.
        /// </summary>
        private void btnOk_ItemClick(object sender, ItemClickEventArgs e)
        {
            //拆分行数量总和必须等于实际收货数量
            int rows = EBCtrl.GetRowsCount();
            if (rows == 0)
            {
                DevTips.ShowMsg("请对退货行做拆分!", DevTips.MsgType.Hints);
                return;
            }
            // A remainder other than 0 means the rows sum to more or less than the actual
            // quantity; for example, with an actual quantity of 8 and rows of 5 and 2 the
            // remainder is 1, so OK is refused.
            if (actulNum != 0)
            {
                DevTips.ShowMsg("拆分行数量总和必须等于实际收货数量！", DevTips.MsgType.Warning);
                return;
            }
            //行数量
            for (int i = 0; i < rows; i++)
            {
                int numRow = GetInt(EBCtrl.GetBodyDataTableValue(i, "num"));
                if (numRow <= 0)
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的数量必须大于0。", DevTips.MsgType.Warning);
                    return;
                }
                if (!isInt(numRow.ToString()))
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的数量必须为整数。", DevTips.MsgType.Warning);
                    return;
                }
                // The warehouse check reads through GetBodyValue, while the quantity check above
                // reads through GetBodyDataTableValue.
                string iWarehouseId = EBCtrl.GetBodyValue(i, "iWarehouseId");
                if (string.IsNullOrEmpty(iWarehouseId))
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的仓库不能为空。", DevTips.MsgType.Warning);
                    return;
                }
            }
            // Puts the fee rounding remainder into row 0 before the rows are read, so the
            // total_fee values copied below add up to the source refundFee.
            WeiChaChuLi();
            List<RefundSplitLineModel> refundSplitLines = new List<RefundSplitLineModel>();
            // Each output row copies the source line's identity and totals and takes its
            // warehouse, num, fee and trade line id from the grid. Its per-line return, enable and
            // fee values start as that row's own num and fee.
            for (int i = 0; i < rows; i++)
            {
                RefundSplitLineModel refundSplitRow = new RefundSplitLineModel();
                refundSplitRow.iWarehouseIdDefault = _refundSplitLineModel.iWarehouseIdDefault;
                refundSplitRow.code = _refundSplitLineModel.code;
                refundSplitRow.name = _refundSplitLineModel.name;
                refundSplitRow.refundNum = _refundSplitLineModel.refundNum;
                refundSplitRow.refundFee = _refundSplitLineModel.refundFee;
                refundSplitRow.actualNum = _refundSplitLineModel.actualNum;
                refundSplitRow.iWarehouseId = EBCtrl.GetBodyDataTableValue(i, "iWarehouseId");
                refundSplitRow.Warehouse_code = EBCtrl.GetBodyDataTableValue(i, "Warehouse_code");
                refundSplitRow.Warehouse_name = EBCtrl.GetBodyDataTableValue(i, "Warehouse_name");
                refundSplitRow.num = EBCtrl.GetBodyDataTableValue(i, "num");
                refundSplitRow.fee = EBCtrl.GetBodyDataTableValue(i, "total_fee");
                refundSplitRow.tradeLineId = EBCtrl.GetBodyDataTableValue(i, "cTradeLineId");
                refundSplitRow.refundNumLine = refundSplitRow.num;
                refundNum =  refundNum - GetInt(refundSplitRow.num);
                refundSplitRow.EnableNumLine = refundSplitRow.num;
                refundEnableNum = refundEnableNum - GetInt(refundSplitRow.num);
                refundSplitRow.EnableFeeLine = refundSplitRow.fee;
                refundSplitLines.Add(refundSplitRow);
            }
            // Example: return quantity 10 and actual quantity 8 split as 5 and 3 leaves refundNum
            // at 2, so the first row's refundNumLine becomes 7. A negative leftover is not
            // applied.
            if (refundNum > 0)
            {
                if (refundSplitLines.Count > 0)
                {
                    int num = GetInt(refundSplitLines[0].refundNumLine) + refundNum;
                    refundSplitLines[0].refundNumLine = num.ToString();
                }
            }
            if (refundEnableNum > 0)
            {
                if (refundSplitLines.Count > 0)
                {
                    int num = GetInt(refundSplitLines[0].EnableNumLine) + refundEnableNum;
                    refundSplitLines[0].EnableNumLine = num.ToString();
                }
            }
            // Balances the enable fee the same way WeiChaChuLi balances total_fee. Example:
            // refundEnableFee 100 and row fees 60 and 33.33 give 100 − 93.33 = 6.67, plus 60, so
            // the first row gets 66.67. The list is never empty here, because rows is at least 1.
            double feeTotal = PubFuncVoucher.ConvertToDouble(_refundSplitLineModel.refundEnableFee);
            List<RefundSplitLineModel> NewFeeRefunds = new List<RefundSplitLineModel>();
            foreach (var item in refundSplitLines)
            {
                double refundFeeTemp = PubFuncVoucher.ConvertToDouble(item.EnableFeeLine);
                feeTotal = feeTotal - refundFeeTemp;
                NewFeeRefunds.Add(item);
            }
            feeTotal = feeTotal + PubFuncVoucher.ConvertToDouble(NewFeeRefunds[0].EnableFeeLine);
            NewFeeRefunds[0].EnableFeeLine = feeTotal.ToString();
            // Subscribers receive the rows only when there are any; the form closes in either
            // case.
            if (EventRefundSplitOKHandle != null)
            {
                EventRefundSplitOKHandle(NewFeeRefunds);
            }
            Close();
        }

        /// <summary>
        /// Enable fee for a given count: the source enable fee divided by the source enable count,
        /// times the count, rounded to 3 decimals. Example: 100 over 3 units for 2 units gives
        /// 66.667.
        /// </summary>
        private double ReCalEnableFee(int enablenumline)
        {
            double onefee = PubFuncVoucher.ConvertToDouble(_refundSplitLineModel.refundEnableFee) / GetInt(_refundSplitLineModel.refundEnableNum);
            double res = enablenumline*onefee;
            res = Math.Round(res, 3);
            return res;
        }

        /// <summary>
        /// Sets row 0's total_fee to the source refundFee minus the other rows' fees, so rounding
        /// differences end up in the first row. Example: refundFee 100 with three rows of 33.33
        /// gives row 0 = 100 − 66.66 = 33.34. At least one row must exist, because row 0 is read.
        /// </summary>
        private void WeiChaChuLi()
        {
            int rows = EBCtrl.GetRowsCount();
            double refundFee = PubFuncVoucher.ConvertToDouble(_refundSplitLineModel.refundFee);
            for (int i = 0; i < rows; i++)
            {
                refundFee = refundFee - PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyDataTableValue(i, "total_fee"));
            }
            refundFee = refundFee + PubFuncVoucher.ConvertToDouble(EBCtrl.GetBodyDataTableValue(0, "total_fee"));
            EBCtrl.SetBodyValue_NoTrigger(0, "total_fee", refundFee, ref errInfo);
        }

        /// <summary>
        /// The text is parsed as a double first, so decimal strings are accepted; how fractions
        /// become an int is up to PubFuncVoucher.ConvertToInt32.
        /// </summary>
        private int GetInt(string num)
        {
            double dbnum = PubFuncVoucher.ConvertToDouble(num);
            return PubFuncVoucher.ConvertToInt32(dbnum);
        }

        /// <summary>
        /// The actual quantity must be valid and every existing num must be whole before the
        /// remainder is computed; the new row then takes the whole remainder.
        /// </summary>
        private void btnAddLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!ValidateActualNum(GetInt(lycItemActualNum.Control.Text)))
            {
                DevTips.ShowMsg("实收数量输入有误，请检查！", DevTips.MsgType.Warning);
                return;
            }
            int rows = EBCtrl.GetRowsCount();
            for (int i = 0; i < rows; i++)
            {
                object num = EBCtrl.GetBodyDataTableValue(i, "num");
                if (!isInt(num.ToString()))
                {
                    DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的数量必须为整数。", DevTips.MsgType.Warning);
                    return;
                }
            }

            // Example: actual quantity 8 with one row of 5 leaves actulNum at 3, so the new row
            // gets num 3. With nothing left, no row is added.
            ReCalActualNum();
            if (actulNum <= 0)
            {
                DevTips.ShowMsg("拆分行数量总和不能大于实际收货数量！", DevTips.MsgType.Hints);
                return;
            }
            ReCalActualNum();
            int row = EBCtrl.AddLine();
            EBCtrl.isnewaddrow = true;
            // The new row starts with the source line's default warehouse and trade line id;
            // refundnumline holds the source actual quantity.
            EBCtrl.SetBodyValue_NoTrigger(row, "Warehouse_code", _refundSplitLineModel.Warehouse_code, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "iWarehouseId", _refundSplitLineModel.iWarehouseId, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "Warehouse_name", _refundSplitLineModel.Warehouse_name, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "cTradeLineId", _refundSplitLineModel.tradeLineId, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "num", actulNum, ref errInfo);
            EBCtrl.SetBodyValue_NoTrigger(row, "refundnumline", _refundSplitLineModel.actualNum, ref errInfo);
            // Fee first, then the remainder; after this the remainder is 0 whenever the new row
            // took all of it.
            ReCalFee(row);
            ReCalActualNum();
            // The actual quantity is locked while split rows exist, because every row's fee and
            // the remainder depend on it; deleting the last row unlocks it again.
            lycItemActualNum.Enabled = false;
        }

        /// <summary>
        /// Unit price is the source refundFee divided by the actual quantity, times this row's num,
        /// rounded to 2 decimals. Example: fee 100 and actual quantity 3 give 33.33 per unit, so a
        /// num of 2 gives 66.67.
        /// </summary>
        private void ReCalFee(int row)
        {
            int num = GetInt(EBCtrl.GetBodyDataTableValue(row, "num"));
            double onefee = PubFuncVoucher.ConvertToDouble(_refundSplitLineModel.refundFee) / GetInt(_refundSplitLineModel.actualNum);
            double fee = onefee * num;
            fee = Math.Round(fee, 2);
            EBCtrl.SetBodyValue_NoTrigger(row, "total_fee", fee, ref errInfo);
        }
        //重新计算实际数量
        private void ReCalActualNum()
        {
            // Recomputed from scratch each time from the editor text and all the rows, so adds,
            // edits and deletes all leave actulNum consistent.
            int rows = EBCtrl.GetRowsCount();
            actulNum = GetInt(lycItemActualNum.Control.Text);
            for (int i = 0; i < rows; i++)
            {
                int num = GetInt(EBCtrl.GetBodyDataTableValue(i, "num"));
                actulNum = actulNum - num;
            }
        }
        private void btnDelLine_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Removes the focused row, then recomputes the remainder so that a later Add Line or
            // OK sees the quantity that has been freed.
            EBCtrl.DelLine(EBCtrl.GetFocusedRow());
            ReCalActualNum();
            int rows = EBCtrl.GetRowsCount();
            if (rows == 0)
            {
                lycItemActualNum.Enabled = true;
            }
        }

        #region  --------------单据操作接口事件处理-----------------

        /// <summary>
        /// Each handler is removed before it is added, so calling this more than once leaves
        /// exactly one subscription per event.
        /// </summary>
        private void SetCtrlEvent()
        {
            EBCtrl.eventFillEBRefCtrl -= new EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            EBCtrl.eventReferClicked -= new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            EBCtrl.eventReferDataSelected -= new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            EBCtrl.eventBodyValueChanged -= new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            EBCtrl.eventFocusedCellChanged -= new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);

            EBCtrl.eventFillEBRefCtrl += new EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            EBCtrl.eventReferClicked += new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            EBCtrl.eventReferDataSelected += new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            EBCtrl.eventBodyValueChanged += new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            EBCtrl.eventFocusedCellChanged += new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);
        }

        /// <summary>
        /// Intentionally empty; the handler is registered in SetCtrlEvent.
        /// </summary>
        private void EBCtrl_eventFocusedCellChanged(int row, string fieldname)//焦点改变
        {
        }


        /// <summary>
        /// 参照返回数据时的处理
        /// </summary>
        /// <param name="refControl"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        private void EBCtrl_eventReferDataSelected(RefCtrl.EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            // Errors are logged and not rethrown, so a failed fill leaves the row partly filled
            // and the form open.
            try
            {
                Logger.LogInfo("参照返回数据集 开始  bHeader = " + bHeader + "   row = " + row + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);

                errInfo = "";
                System.Data.DataTable refControlData = refControl.ResultData;
                string RefId = refControl.RefId.ToLower();
                // With no returned rows, nothing in the grid changes.
                if (refControlData == null || refControlData.Rows.Count < 1)
                {
                    Logger.LogErr("参照返回数据集为空。 refId=" + RefId
                        + "  bHeader = " + bHeader + "  row = " + row + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                    return;
                }
                //参照控件中的值直接填充中单据中相应列。
                if (PubFuncList.IsSimpleFillAllReturnField(m_enumListType.ToString(), bHeader, fieldname, RefId))
                {
                    // Copies every returned column into the same-named column, but only for
                    // columns present in dtBodyData or dtHeadData; a missing body column is logged
                    // together with the body data as XML. Only the first returned row is used.
                    foreach (DataColumn dc in refControlData.Columns)
                    {
                        string FilledColName = "";
                        FilledColName = dc.ColumnName;
                        if (!bHeader)
                        {
                            if (dtBodyData.Columns.Contains(FilledColName))
                                EBCtrl.SetBodyValue_NoTrigger(row, FilledColName, PubFuncVoucher.ConvertToString(refControlData.Rows[0][FilledColName]), ref errInfo);
                            else
                            {
                                LogErr("参照信息填充失败，提供的数据表不包括参照返回的" + FilledColName + "字段。bHeader =" + bHeader + " refid =" + RefId + " fieldname =" + fieldname + "  FilledColName = " + FilledColName);
                                LogInfo("模板表体数据 = " + PubFuncVoucher.GetDataTableXML(dtBodyData));
                            }
                        }
                        else
                        {
                            if (dtHeadData.Columns.Contains(FilledColName))
                                EBCtrl.SetHeadValue(FilledColName, PubFuncVoucher.ConvertToString(refControlData.Rows[0][FilledColName]));
                        }
                    }
                }
                else
                {
                    // Otherwise the map from GetRefReturnFields decides the columns: each key is
                    // the grid column and its value is the source column in the returned table.
                    Dictionary<string, string> RetFields = GetRefReturnFields(m_enumListType, RefId, fieldname);
                    foreach (string FilledColName in RetFields.Keys)
                    {
                        if (!bHeader)
                            EBCtrl.SetBodyValue_NoTrigger(row, FilledColName, PubFuncVoucher.ConvertToString(refControlData.Rows[0][RetFields[FilledColName]]), ref errInfo);
                        else
                            EBCtrl.SetHeadValue(FilledColName, PubFuncVoucher.ConvertToString(refControlData.Rows[0][RetFields[FilledColName]]));
                    }
                }

                // errInfo collects messages from the setters above and is reset at the start, so
                // only this fill's messages are shown.
                if (errInfo != "")
                {
                    PubFuncVoucher.MsgBox(errInfo);
                }

                Logger.LogInfo("参照返回数据集 结束  bHeader = " + bHeader + "   row = " + row + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            }
            catch (Exception err)
            {
                LogErr("ERR:e.Message = " + err.Message + " e.StackTrace = " + err.StackTrace);
            }
        }

        /// <summary>
        /// True when the ceiling and floor of the parsed value are equal, which happens only for
        /// whole numbers: "2.5" gives 3 − 2 = 1, so false, while "4" gives true.
        /// </summary>
        private bool isInt(string num)
        {
            double dbnum = PubFuncVoucher.ConvertToDouble(num);
            double aaa = Math.Ceiling(dbnum);   //向上取整
            double bbb = Math.Floor(dbnum);     //向下取整
            double ccc = 0;                     //相差
            if (aaa - bbb != ccc)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Reacts to a cell edit according to the lower-cased column name; any other column passes
        /// through unchanged.
        /// </summary>
        private void EBCtrl_eventBodyValueChanged(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret)
        {
            try
            {
                switch (fieldName.ToLower())
                {
                    case "num":
                        // A fractional quantity is rejected and the cell is cleared; the early
                        // return skips the fee and remainder recalculation.
                        if (!isInt(fieldValue))
                        {
                            DevTips.ShowMsg("请检查,第【" + (row + 1) + "】行的数量必须为整数。", DevTips.MsgType.Warning);
                            EBCtrl.SetBodyValue_NoTrigger(row, "num", "", ref errInfo);
                            return;
                        }
                        // Written back before ReCalFee because ReCalFee reads num from the grid.
                        EBCtrl.SetBodyValue_NoTrigger(row, "num", fieldValue, ref errInfo);
                        ReCalFee(row);
                        ReCalActualNum();

                        break;
                    case "warehouse_code"://表体仓库编码
                    case "warehouse_name":
                        // A typed warehouse value is resolved against aa_warehouseref; a blank
                        // value clears the mapped warehouse columns instead.
                        if (!string.IsNullOrEmpty(fieldValue))
                        {
                            // fieldName keeps its original case here, and
                            // FillRowByNoInterfaceRefer compares it case-sensitively against
                            // "Warehouse_code" and "Warehouse_name".
                            bool flag = FillRowByNoInterfaceRefer("aa_warehouseref", false, row, fieldName, ref fieldValue);
                            // ret is set to 0 when no matching warehouse is found.
                            if (!flag) ret = 0;
                            if (errInfo != "")
                            {
                                PubFuncVoucher.MsgBox(errInfo);
                            }
                        }
                        else
                        {
                            ClearRefFields(row, fieldName);
                        }
                        break;
                }
            }
            catch (Exception err2)
            {
                LogErr("ERR: e2.Message = " + err2.Message + " e2.StackTrace = " + err2.StackTrace);
                throw err2;
            }
        }

        /// <summary>
        /// Blanks every column the warehouse mapping would fill, but only those present in
        /// dtBodyData.
        /// </summary>
        private void ClearRefFields(int row, string fieldname)
        {
            Dictionary<string, string> RetFields = new Dictionary<string, string>();
            RetFields = GetRefReturnFields(EnumListType.退货行拆分, "aa_warehouseref", fieldname);
            foreach (string FilledColName in RetFields.Keys)
            {
                if (dtBodyData.Columns.Contains(FilledColName))
                    EBCtrl.SetBodyValue_NoTrigger(row, FilledColName, "", ref errInfo);
            }
        }

        /// <summary>
        /// 通过PopupDevRef控件随机参照来填充表体行
        /// </summary>
        /// <param name="refid"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        public bool FillRowByNoInterfaceRefer(string refid, bool bHeader, int row, string fieldname, ref string fieldvalue)
        {
            try
            {
                DataTable dtNoInterFaceData = null;

                // Acts only on body cells in the listed product and warehouse columns; for any
                // other field it returns true without changing anything.
                if (!bHeader && (fieldname == InventoryPropertyEnum.product_code.ToString()
                                || fieldname == InventoryPropertyEnum.product_name.ToString()
                                || fieldname == InventoryPropertyEnum.product_skucode.ToString()
                                  || fieldname == "Warehouse_code"
                                  || fieldname == "Warehouse_name" || fieldname == "Whouse_Code"))
                {
                    // An empty value passes a null table, which makes FillBodyAfterReferMultiLine
                    // clear the mapped columns.
                    if (fieldvalue == "")
                    {
                        FillBodyAfterReferMultiLine(row, fieldname, dtNoInterFaceData, GetRefReturnFields(EnumListType.退货行拆分, refid, fieldname));
                    }
                    else
                    {
                        // Zero matches shows a message and returns false, and the caller then sets
                        // ret to 0.
                        dtNoInterFaceData = PubFuncList.GetPopDevRefNoInterfaceData(refid, bHeader, row, fieldname, fieldvalue);
                        if (dtNoInterFaceData.Rows.Count == 0)
                        {
                            PubFuncVoucher.MsgBox("没有找到匹配的数据源。");
                            return false;
                        }
                        Dictionary<string, string> retReffields = GetRefReturnFields(EnumListType.退货行拆分, refid, fieldname);
                        FillBodyAfterReferMultiLine(row, fieldname, dtNoInterFaceData, retReffields);
                        // Replaces the typed text with the first match's value for the edited
                        // column, through the ref parameter.
                        fieldvalue = dtNoInterFaceData.Rows[0][retReffields[fieldname]].ToString();
                        if (EBCtrl != null)
                            EBCtrl.SetFocusNull();
                        return true;
                    }
                }
                return true;
            }
            catch (Exception err2)
            {
                Logger.LogErr("ERR: e2.Message = " + err2.Message + " e2.StackTrace = " + err2.StackTrace);
                throw err2;
            }
        }
        /// <summary>
        /// True only when the text parses as a long: "12" gives true, while "1.5" and null give
        /// false.
        /// </summary>
        public static bool IsNumber(object sNum)
        {
            if (sNum == null)
            {
                return false;
            }
            long result;
            if (long.TryParse(sNum.ToString(), out result))
                return true;

            return false;
        }
        private void LogErr(string str)
        {
            Logger.LogErr(str);
        }

        private void LogInfo(string str)
        {
            Logger.LogInfo(str);
        }




        /// <summary>
        /// 填充参照控件
        /// </summary>
        /// <param name="refControl"></param>
        /// <param name="bHeader"></param>
        /// <param name="row"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        private void EBCtrl_eventFillEBRefCtrl(RefCtrl.EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            // Every reference control gets the shared URL and helper, the NC source and the no-op
            // condition "1=1"; errors are only logged.
            try
            {
                LogInfo("填充参照控件  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                refControl.OriUrl = ListCommon.oriUrl;
                refControl.m_Helper = PubFuncYH.helper;
                refControl.SourceFrom = RefCtrl.DataSourceFrom.NC;
                refControl.Condition = "1=1";
            }
            catch (Exception err)
            {
                LogErr("ERR:e.Message = " + err.Message + " e.StackTrace = " + err.StackTrace);
            }
        }

        /// <summary>
        /// 处理EBRefCtrl在VoucherControl单据控制控件中的参照被单击时间
        /// </summary>
        /// <param name="refid">参照id</param>
        /// <param name="bHeader">表头判断</param>
        /// <param name="row">行号</param>
        /// <param name="fieldname">焦点列编码</param>
        /// <param name="fieldvalue">焦点列显示值</param>
        /// <param name="bCtrlInnerProcess">control控件内部处理</param>
        private void EBCtrl_eventReferClicked(string refid, bool bHeader, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess)
        {
            LogInfo("单据处理参照  fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            // Only references that PubFuncVoucher.isNeedOutRef selects open the pop-up; others
            // return without setting bCtrlInnerProcess.
            if (PubFuncVoucher.isNeedOutRef(refid))
            {
                //弹popupdevref
                string typeindexFilter = "1=1"; 
                // For this list type, a non-empty value in a warehouse column becomes the pop-up
                // filter; otherwise "1=1" applies. Other list types show a message but still open
                // the pop-up.
                if (m_enumListType == EnumListType.退货行拆分)
                {
                    if (fieldvalue != "")
                    {
                        if (fieldname == "Warehouse_code" || fieldname == "Warehouse_name") typeindexFilter = fieldvalue;
                    }
                }
                else
                {
                    PubFuncVoucher.MsgBox("需要在单据中处理参照事件。fieldname=" + refid + "fieldname=" + refid);
                }

                FrmPopDevRef frmPopupDevRef = new FrmPopDevRef();
                frmPopupDevRef.StartPosition = FormStartPosition.CenterScreen;
                frmPopupDevRef.InitPara(refid, bHeader, row, fieldname, fieldvalue, typeindexFilter, PubFuncYH.SessionId, PubFuncYH.helper, "");
                // Multi-selection is allowed; each extra selected row becomes a new grid line in
                // FillBodyAfterReferMultiLine.
                frmPopupDevRef.IsSingleSelect = false;
                frmPopupDevRef.eventFrmReferOKClicked -= new FrmPopDevRef.FrmReferOKClickedHandle(Frm_eventFrmReferOKClicked);
                frmPopupDevRef.eventFrmReferOKClicked += new FrmPopDevRef.FrmReferOKClickedHandle(Frm_eventFrmReferOKClicked);
                frmPopupDevRef.ShowDialog(this);
                // Set after the modal dialog returns, so the control skips its own handling of
                // this click.
                bCtrlInnerProcess = false;

            }
        }

        private void Frm_eventFrmReferOKClicked(string refId, bool bHeader, int row, string fieldname, DataTable dtReturn)
        {
            try
            {
                Logger.LogInfo("参照返回数据集 开始 列表类型 = " + m_enumListType + " refId = " + refId + " fieldName = " + fieldname);

                if (dtReturn == null || dtReturn.Rows.Count < 1)
                {
                    Logger.LogErr("参照返回数据集为空。 列表类型 = " + m_enumListType + " refId = " + refId + " fieldName = " + fieldname);
                    return;
                }

                // Body fills happen only for reference ids listed by RefConfig.ReturnReflist;
                // other returns still reset the focus.
                if (!bHeader && (RefConfig.ReturnReflist().Contains(refId) && dtReturn.Rows.Count > 0))
                {
                    FillBodyAfterReferMultiLine(row, fieldname, dtReturn, GetRefReturnFields(m_enumListType, refId, fieldname));
                }
                EBCtrl.SetFocusNull();
                // With a single returned row the current cell is refreshed from the data source; a
                // multi-row return has already rewritten the edited cell.
                if (dtReturn.Rows.Count == 1)
                    EBCtrl.DisplayCurCellValueFromDataSource();

                Logger.LogInfo("参照返回数据集 结束 列表类型 = " + m_enumListType + " refId = " + refId + " fieldName = " + fieldname);
            }
            catch (Exception err2)
            {
                LogErr("ERR: e2.Message = " + err2.Message + " e2.StackTrace = " + err2.StackTrace);
                throw err2;
            }
        }


        /// <summary>
        /// 选择参照后处理，处理一条返回（包括一条）以上的返回结果
        /// </summary>
        /// <param name="row">行号</param>
        /// <param name="fieldname">字段名</param>
        /// <param name="dtReturn">参照返回数据表</param>
        /// <param name="returFields">参照返回数据表的字段</param>
        private void FillBodyAfterReferMultiLine(int row, string fieldname, DataTable dtReturn, Dictionary<string, string> returFields)
        {
            try
            {
                // Row i = 0 fills the given row and each further returned row is appended with
                // AddLine. Appended rows get only the mapped columns, not num or total_fee.
                int FillRow = row;
                string MainValue = "";

                if (dtReturn == null)
                {
                    foreach (string FilledColName in returFields.Keys)
                    {
                        EBCtrl.SetBodyValue_NoTrigger(FillRow, FilledColName, "", ref errInfo);
                    }
                }
                else
                {
                    for (int i = 0; i <= dtReturn.Rows.Count - 1; i++)
                    {
                        if (i > 0)
                        {
                            FillRow = EBCtrl.AddLine();
                        }

                        foreach (string FilledColName in returFields.Keys)
                        {
                            // The first returned row's value for the edited column is kept in
                            // MainValue.
                            if (i == 0 && returFields.ContainsKey(fieldname))//返回固定值，以便选择的目标值能得到正确设置
                                MainValue = dtReturn.Rows[i][returFields[fieldname]].ToString();
                            EBCtrl.SetBodyValue_NoTrigger(FillRow, FilledColName,
                                                (dtReturn.Rows[i][returFields[FilledColName]]), ref errInfo);
                        }
                    }
                    // When more than one row came back, the edited cell is written again with the
                    // first row's value.
                    if (dtReturn.Rows.Count > 1)
                        EBCtrl.SetBodyValue_NoTrigger(row, fieldname, MainValue, ref errInfo);
                }
            }
            catch (Exception err2)
            {
                LogErr("ERR: e2.Message = " + err2.Message + " e2.StackTrace = " + err2.StackTrace);
                throw err2;
            }
        }

        //界面接口

        /// <summary>
        /// 根据列表信息类型，refid，获取填充表体字段的参照返回字段
        /// </summary>
        /// <param name="listType">列表类型</param>
        /// <param name="refid">参照id</param>
        /// <returns></returns>
        private Dictionary<string, string> GetRefReturnFields(EnumListType listType, string refid, string fieldname)
        {
            Dictionary<string, string> retReffields = new Dictionary<string, string>();
            // Reads the m_enumListType field, not the listType parameter. Only aa_warehouseref on
            // Warehouse_name or Warehouse_code yields the three mappings (iWarehouseId←id,
            // Warehouse_code←code, Warehouse_name←name); every other case returns an empty
            // dictionary.
            if (m_enumListType == EnumListType.退货行拆分)
            {
                if (refid == "aa_warehouseref")
                {
                    if (fieldname == "Warehouse_name" || fieldname=="Warehouse_code")
                    {
                        //验证数据源与表格显示相同处理
                        retReffields.Add("iWarehouseId", "id");
                        retReffields.Add("Warehouse_code", "code");
                        retReffields.Add("Warehouse_name", "name");
                    }
                }
            
            }
            return retReffields;
        }

        #endregion



    }
}
