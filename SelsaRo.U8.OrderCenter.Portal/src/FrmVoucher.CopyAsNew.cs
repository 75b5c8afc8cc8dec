/*
 * Part of the voucher form that prepares a copied order to be saved as a new one, decides at load
 * time whether the card can be edited, and controls which body cells can be edited. HandleDtHead
 * resets workflow, audit, print and shipping fields on the first head row and clears refund and
 * warehouse data on each body row. It then rebuilds the head totals by summing the body rows.
 * FrmVoucher_Load picks an edit state from the card type, the head status flags and the user's
 * edit permission, then wires the EBCtrl events. EBCtrl_eventFocusedCellChanged locks or unlocks
 * the focused cell based on the row kind and the field name.
 */
using System;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraEditors;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Diagnostics;
using WaitForm_SetDescription;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : XtraForm
    {
        #region 属性
        public SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper helper
        {
            get { return _helper; }
            set { _helper = value; }
        }

        /// <summary>
        /// The card type is read by CardNum and by FrmVoucher_Load to choose the edit state.
        /// EBCtrl_eventFocusedCellChanged reads the backing field _cardType directly instead of
        /// this property.
        /// </summary>
        public SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType cardType
        {
            get { return _cardType; }
            set { _cardType = value; }
        }

        /// <summary>
        /// Picks one of two fixed codes from the card type. The order, order index and
        /// delivery-summary cards give "EB07", and every other card type gives "EB08". For example,
        /// enumUnShipDoc falls through to "EB08".
        /// </summary>
        string CardNum
        {
            get
            {
                if (cardType == CommonCls.Enum.enumCardType.enumOrder 
                    || cardType == CommonCls.Enum.enumCardType.enumOrderIndex
                    || cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumSalDevilerSum
                    )
                {
                    return "EB07";
                }

                return "EB08";
            }
        }

        public bool bHasAuth
        {
            get { return _bHasAuth; }
            set { _bHasAuth = value; }
        }

        public string dataJson
        {
            get { return _dataJson; }
            set { _dataJson = value; }
        }

        public bool bclosed
        {
            get { return _bclosed; }
            set { _bclosed = value; }
        }
        public string oriUrl
        {
            get { return _oriUrl; }
            set { _oriUrl = value; }
        }
        #endregion

        #region DataTable Head Body 处理函数

        /// <summary>
        /// Only row 0 of dtHead is read or written, so dtHead needs at least one row. Each field is
        /// written only when its column exists, so a head or body schema that lacks a field is left
        /// unchanged rather than failing. Body rows are changed in place. The same dtHead instance
        /// is returned both on success and after a caught exception, and in the exception case it
        /// may be only partly reset.
        /// </summary>
        private DataTable HandleDtHead(DataTable dtHead, DataTable dtBody, ref DataTable dtBodyTable)
        {
            try
            {
               

                // The source type is forced to a fixed value so that the copy is recorded as
                // coming from this path and not from the source order's origin.
                var name = "srctype";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 5;///来源
                }

                // The copy starts as a paid order. Its workflow status is set to unapprove a few
                // steps below.
                name = "status";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "buyers_have_paid";
                }

                // The blend (merge) marker, flag and time are cleared so that the copy is not tied
                // to the source order's blending.
                name = "cBlender";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "isBlend";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dBlendTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                // Setting unapprove together with isHold = 0 below means that on an enumExCentury
                // card, FrmVoucher_Load sends the copy through IsHold_setVoucherState and ends in
                // AddNew.
                name = "sys_Status";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "unapprove";
                }

                // A zero here stops IsClosed_setVoucherState from forcing the copy into Browse.
                name = "isClosed";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The hold reason, hold type and hold flag are all reset together. A value of "1"
                // in isHold would make IsHold_setVoucherState open the card read-only.
                name = "cHoldReason";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "iholdtype";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "isHold";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // Merge and split markers are reset so that the copy stands as a single order of
                // its own.
                name = "iMergeType";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "isSplitTrade";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "cExpressCode";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                // The source's timestamps are cleared to empty strings so that the new order gets
                // its own times. "modified" is written again a few lines below with the same
                // value.
                name = "created";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }
                name = "modified";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }
                name = "pay_time";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }
                name = "modified";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }
                name = "consign_time";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                // The upload flag is reset so that the copy counts as not yet uploaded. Its upload
                // time is cleared further down.
                name = "isUpload";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The confirm, business-audit and finance-audit data are cleared as sets of
                // operator, time and flag.
                name = "cApproveLog";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cConfirmer";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dConfirmTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "isconfirmed";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "cBizAuditer";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dBizAuditTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                // isbizaudited must be 0 for the copy to be editable. When the head value is "1",
                // FrmVoucher_Load sets Browse and disables adding and deleting lines.
                name = "isbizaudited";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "cFinAuditer";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dFinAuditTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "isfinaudited";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The close, ship, upload and modify operators and times are cleared so that none
                // of the source's later steps carry over to the copy.
                name = "cCloser";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dCloseTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cshipper";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dShipTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dUploadTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cModifier";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dModifyTime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                // Print statuses, print times, the print sequence and the print operator are reset
                // to their unprinted values.
                name = "cShipPrintStatus";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "dshipprinttime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "iprintsn";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "dpickprinttime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dexpressprinttime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "print_operator";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cExcoPrintStatus";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The lock owner, ship code and pick codes are cleared so that the copy is not
                // linked to the source's picking or shipping documents.
                name = "clocker";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cshipcode";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cpickcode";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cpickrowno";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "iprintcount";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The copy is marked as a main order (1) while the merge and split markers above
                // are set to 0.
                name = "ismainorder";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 1;
                }

                // The inspection and posting data are cleared, and isTradePosted is set to 0.
                name = "cinspecter";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dinspecttime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cposter";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "dposttime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "isTradePosted";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                name = "cpickprintstatus";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                // The gold-tax count is set to 0 and its time is cleared. The unapprove reason and
                // the uploader are cleared as well.
                name = "igoldtaxcount";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "dgoldtaxtime";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }
                name = "cUnApproveReason";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "cuploader";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                name = "is_part_consign";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The ship mode is set to "EnterpriseDeliver". SetUnShipDocEdit opens the card
                // read-only only for "WMSDeliver".
                name = "cShipMode";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "EnterpriseDeliver";
                }
                name = "is_sh_ship";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }

                // The express company is set to DBNull rather than to an empty string.
                name = "cExpressCoID";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = DBNull.Value;
                }

                // The platform discount is rebuilt as coupon_card + coupon_point + coupon_ticket,
                // and any coupon column that is missing adds nothing. For example, 5 + 0 + 2.5
                // gives 7.5. The coupon columns themselves are not reset here, so their values
                // carry over from the source.
                name = "iEBPlatDiscount";
                if (dtHead.Columns.Contains(name))
                {
                    decimal amt = 0.0M;
                    if (dtHead.Columns.Contains("coupon_card"))
                    {
                        amt += PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0]["coupon_card"]);
                    }
                    if (dtHead.Columns.Contains("coupon_point"))
                    {
                        amt += PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0]["coupon_point"]);
                    }
                    if (dtHead.Columns.Contains("coupon_ticket"))
                    {
                        amt += PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0]["coupon_ticket"]);
                    }
                    dtHead.Rows[0][name] = amt;
                }
                // The head totals are zeroed first so that the loop below can add them up from the
                // body rows. Without this, the copied totals would be added onto.
                name = "total_num";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "order_tax_fee";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "total_fee";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "discount_fee";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "adjust_fee";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "post_fee";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "payment";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "turn_into_status";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "cancel_status";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = 0;
                }
                name = "wmsDeliveryCode";
                if (dtHead.Columns.Contains(name))
                {
                    dtHead.Rows[0][name] = "";
                }

                double sort = 0.0;
                ///计算尾部合计 汇总
                foreach (DataRow dr in dtBody.Rows)
                {
                    // total_num sums the body column "num", not a column with the same name, using
                    // Int16 conversion. For example, body rows with num 2 and 3 give total_num 5.
                    name = "total_num";
                    if (dtHead.Columns.Contains(name))
                    {
                        dtHead.Rows[0][name] = PubFuncVoucher.ConvertToInt16(dtHead.Rows[0][name]) + PubFuncVoucher.ConvertToInt16(dr["num"]);
                    }

                    // Each of these fee totals reads the body column with the same name. When the
                    // head has such a column, the body must have it too, otherwise the row indexer
                    // throws and the catch below shows the error. For example, total_fee 10.00 and
                    // 15.50 sum to 25.50.
                    name = "total_fee";
                    if (dtHead.Columns.Contains(name))
                    {
                        dtHead.Rows[0][name] = PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0][name]) + PubFuncVoucher.ConvertToDecimal(dr[name]);
                    }

                    name = "discount_fee";
                    if (dtHead.Columns.Contains(name))
                    {
                        dtHead.Rows[0][name] = PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0][name]) + PubFuncVoucher.ConvertToDecimal(dr[name]);
                    }

                    name = "adjust_fee";
                    if (dtHead.Columns.Contains(name))
                    {
                        dtHead.Rows[0][name] = PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0][name]) + PubFuncVoucher.ConvertToDecimal(dr[name]);
                    }

                    name = "post_fee";
                    if (dtHead.Columns.Contains(name))
                    {
                        dtHead.Rows[0][name] = PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0][name]) + PubFuncVoucher.ConvertToDecimal(dr[name]);
                    }

                    name = "payment";
                    if (dtHead.Columns.Contains(name))
                    {
                        dtHead.Rows[0][name] = PubFuncVoucher.ConvertToDecimal(dtHead.Rows[0][name]) + PubFuncVoucher.ConvertToDecimal(dr[name]);
                    }

                    // order_tax_fee is added up from the body's sub_order_tax_fee as a double. It
                    // is summed only when both tables have their columns.
                    name = "sub_order_tax_fee";
                    if (dtBody.Columns.Contains(name))
                    {
                        if (dtHead.Columns.Contains("order_tax_fee"))
                        {
                            dtHead.Rows[0]["order_tax_fee"] = PubFuncVoucher.ConvertToDouble(dtHead.Rows[0]["order_tax_fee"]) + PubFuncVoucher.ConvertToDouble(dr[name]);
                        }
                    }

                    // Refund state is cleared on every body row so that the copy carries no refund
                    // history.
                    if (dtBody.Columns.Contains("refund_status"))
                    {
                        dr["refund_status"] = "";
                    }
                    if (dtBody.Columns.Contains("cRefundState"))
                    {
                        dr["cRefundState"] = "";
                    }

                    // oid, the row's status and its refund data are cleared, and is_service_order
                    // is reset to 0.
                    name = "oid";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }
                    name = "modified";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }
                    name = "status";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }
                    name = "refund_id";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }
                    name = "is_service_order";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = 0;
                    }
                    name = "refund_num";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }
                    name = "refund_fee";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    // The promotion, PTO split and PTO flags are reset to 0. logistics_company is
                    // cleared.
                    name = "isInPromotion";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = 0;
                    }
                    name = "isPtoSplit";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = 0;
                    }
                    name = "bpto";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = 0;
                    }
                    name = "logistics_company";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    // oriItemCode and oriItemName are cleared.
                    name = "oriItemCode";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    name = "oriItemName";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    // consign_time and invoice_no are cleared.
                    name = "consign_time";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    name = "invoice_no";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    // The on-sale and after-sale counts and amounts are cleared to empty strings.
                    name = "onsale_num";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    name = "onsale_fee";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    name = "aftersale_num";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    name = "aftersale_fee";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = "";
                    }

                    // The warehouse fields are set to DBNull, so a warehouse has to be chosen
                    // again for the copy.
                    name = "cWhCode";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = DBNull.Value;
                    }
                    name = "Whouse_Code";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = DBNull.Value;
                    }
                    name = "Whouse_Name";
                    if (dtBody.Columns.Contains(name))
                    {
                        dr[name] = DBNull.Value;
                    }
                }
                // dtBodyTable is given the same instance that was changed in place above.
                dtBodyTable = dtBody;

                return dtHead;
            }
            catch (Exception ex)
            {
                // The exception message is shown as an error, and the possibly half-reset head is
                // returned so that the caller can go on.
                var msg = ex.Message;
                CommonCls.DevTips.ShowMsg(msg, CommonCls.DevTips.MsgType.Error);
                return dtHead;
            }
        }
        #endregion

        #region 代码区域
        #region 获取编辑过的数据
        /// <summary>
        /// The auto id is only stored in m_autoid. Nothing is loaded here.
        /// </summary>
        public void Init(string autoid)
        {
            m_autoid = autoid;

        }

        #endregion

        #region 单据环境设置

        protected override CreateParams CreateParams   //禁止界面闪动
        {
            get
            {
                CreateParams handleParam = base.CreateParams;
                // 0x02000000 is the Win32 WS_EX_COMPOSITED extended style. It paints the form and
                // its child controls double-buffered, which is what stops the flicker.
                handleParam.ExStyle |= 0x02000000;
                return handleParam;
            }
        }

        /// <summary>
        /// 初始化单据环境
        /// </summary>
        /// <param name="state"></param>
        public void SetVoucherState(EBVoucherState state)
        {
            // The state is handed to EBCtrl first, and then SetButtonEnable runs. So button
            // changes that callers make themselves belong after their last call to this method.
            EBCtrl.SetVoucherState(state);
            SetButtonEnable();


        }

        void SetMeVisible(bool bVisible)
        {
            EBCtrl.SetMeVisible(bVisible);
        }


        /// <summary>
        /// Chooses between AddNew and Browse from isHold on head row 0, so dtHeadData needs a row.
        /// Only the text "1" gives Browse. A DBNull cell turns into "" through ToString and gives
        /// AddNew, as do "0" or a missing column.
        /// </summary>
        private void IsHold_setVoucherState()
        {
            var name = "isHold";
            if (dtHeadData.Columns.Contains(name))
            {
                if (dtHeadData.Rows[0][name] == null)
                {
                    SetVoucherState(EBVoucherState.AddNew);
                }
                else if (dtHeadData.Rows[0][name].ToString() == "1")
                {
                    SetVoucherState(EBVoucherState.Browse);
                }
                else
                {
                    SetVoucherState(EBVoucherState.AddNew);
                }
            }
            else
            {
                SetVoucherState(EBVoucherState.AddNew);
            }

        }


        /// <summary>
        /// This check can only force Browse and never switches back to AddNew. That is why
        /// FrmVoucher_Load runs it after its other state choices: a closed order stays read-only
        /// whatever the earlier branch decided.
        /// </summary>
        private void IsClosed_setVoucherState()
        {
            var name = "isClosed";
            if (dtHeadData.Columns.Contains(name))
            {
                if (dtHeadData.Rows[0][name] != null && dtHeadData.Rows[0][name].ToString() == "1")
                {
                    SetVoucherState(EBVoucherState.Browse);
                }
            }
        }

        /// <summary>
        /// A finance-approved order keeps its current state, but its line add and delete buttons
        /// are disabled.
        /// </summary>
        private void IsFinapprove_SetVouchState()
        {
            var name = "sys_Status";
            if (dtHeadData.Columns.Contains(name))
            {
                if (dtHeadData.Rows[0][name] != null && dtHeadData.Rows[0][name].ToString() == "finapprove")
                {
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Reads the ship mode from the value EBCtrl shows, not from dtHeadData. "WMSDeliver" gives
        /// Browse, and any other value gives AddNew.
        /// </summary>
        private void SetUnShipDocEdit()
        {
            var name = "cShipMode";//仓储发货
            var str = EBCtrl.GetHeadValue(name);
            if (str == "WMSDeliver")
            {
                SetVoucherState(EBVoucherState.Browse);
            }
            else
            {
                SetVoucherState(EBVoucherState.AddNew);
            }
        }


        /// <summary>
        /// The form stays hidden while the state is worked out and is shown again after the events
        /// are wired. The steps run in this order: a state chosen by card type, the finance-approve
        /// and closed overrides, event wiring, button overrides, and last the edit-permission
        /// check.
        /// </summary>
        private void FrmVoucher_Load(object sender, EventArgs e)
        {
            try
            {
                SetMeVisible(false);

                PubFuncList.LogInfo("FrmVoucher_Load Begin");

                // Read once and used twice: in the order branch below and later to disable the
                // line buttons.
                string isbizaudited = EBCtrl.GetHeadValue("isbizaudited");


                // Orders, order indexes and the cards whose bill number is EcTradeBillAudit or
                // EcTradeBillShip are read-only once business-audited. Otherwise the hold flag
                // decides.
                if (cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumOrder
                    || cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumOrderIndex
                    || ConstClass.GetVoucherBillnum(cardType) == ConstClass.EcTradeBillAudit || ConstClass.GetVoucherBillnum(cardType) == ConstClass.EcTradeBillShip)
                {
                  
                    if (isbizaudited.Trim() == "1") //如果是业务审核的单据 那么只显示 不允许修改
                    {
                        SetVoucherState(EBVoucherState.Browse);
                    }
                    else
                    {
                        IsHold_setVoucherState();
                    }
                }
                else if (cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumSalDevilerSum
                    || cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumSalDeliverIndex
                    || cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumSalOutStockIndex)
                {
                    SetVoucherState(EBVoucherState.AddNew);
                }
                else if (cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumUnShipDoc)
                {
                    SetUnShipDocEdit();
                }
                else if (cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.enumExCentury)
                {
                    string statusname = "sys_Status";
                    string holdname = "isHold";

                    var status = string.Empty;
                    if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(statusname))
                    {
                        if (dtHeadData.Rows[0][statusname] != null)
                        {
                            status = dtHeadData.Rows[0][statusname].ToString();
                            if (status == "unapprove")
                            {
                                IsHold_setVoucherState();
                            }
                            else if (status == "bizapprove")
                            {
                                SetVoucherState(EBVoucherState.AddNew);
                            }
                            else if (status == "finapprove")
                            {
                                SetUnShipDocEdit();
                            }
                            else if (status == "shipconfirm")
                            {
                                SetVoucherState(EBVoucherState.AddNew);
                            }
                        }
                    }
                }
                else
                {
                    SetVoucherState(EBVoucherState.Browse);
                }

                // These two checks run after every branch so that finance approval and closing
                // take effect whatever the card type.
                IsFinapprove_SetVouchState();

                IsClosed_setVoucherState();

             
                // The handlers are attached only after the state has been set up.
                SetCtrlEvent();

                PubFuncList.LogInfo("FrmVoucher_Load End");

                SetMeVisible(true);

            
                
                //如果是业务审核 那么不能增行删行
                if (isbizaudited.Trim() == "1")
                {
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                }

                // Rows with goodtype 2 (the rows IsPostFeeRow reports) have their warehouse code
                // locked.
                if (EBCtrl.dtBodyData != null && EBCtrl.dtBodyData.Rows.Count > 0)
                {
                    for (int i = 0; i < EBCtrl.dtBodyData.Rows.Count; i++)
                    {
                        if (PubFuncVoucher.ConvertToInt16(EBCtrl.GetBodyDataTableValue(i, "goodtype")) == 2)
                        {
                            EBCtrl.SetBodyFieldCanModify(i, "Whouse_Code", false);
                        }
                    }
                }

                #region 如果是业务审核或者是出库时候 那么只能翻单查询
                // This block runs after the other state and button steps. For bizapprove and
                // shipconfirm it disables adding and deleting lines while keeping save,
                // available-quantity and column settings enabled.
                string name1 = "sys_Status";
                var status1 = string.Empty;
                if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(name1))
                {
                    status1 = dtHeadData.Rows[0][name1].ToString();
                }
                if (status1 == "bizapprove" || status1 == "shipconfirm")
                {
                    btn_AddLine.Enabled = false;
                    btn_DelLine.Enabled = false;
                    btn_GetAvaQty.Enabled = true;
                    btn_ColSet.Enabled = true;
                    btn_Save.Enabled = true;
                }
                #endregion

                //没有单据编辑权限且不是新增时 只能浏览
                if (SelsaRo.U8.OrderCenter.HttpHelper.PubParams.authCardEdits != null && SelsaRo.U8.OrderCenter.HttpHelper.PubParams.authCardEdits.CardAndAuthEdit.ContainsKey(cardType.ToString()) && !SelsaRo.U8.OrderCenter.HttpHelper.PubParams.authCardEdits.CardAndAuthEdit[cardType.ToString()])
                {
                    if (bAdd == false)
                    {
                        SetVoucherState(EBVoucherState.Browse);
                    }
                }
            }
            catch (System.Exception e2)
            {
                
                // Any failure during load is logged with its stack trace and shown to the user.
                // The form is not closed.
                Logger.LogErr("ERR: e2.Message = " + e2.Message + " e2.StackTrace = " + e2.StackTrace); 
                PubFuncVoucher.MsgBox(e2.Message);
                
            }
        }

        /// <summary>
        /// Every handler is removed before it is added back, so calling this method more than once
        /// still leaves exactly one subscription per event. In C#, removing a handler that was
        /// never attached does nothing.
        /// </summary>
        private void SetCtrlEvent()
        {
            EBCtrl.eventFillEBRefCtrl -= new EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            EBCtrl.eventReferClicked -= new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            EBCtrl.eventReferDataSelected -= new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            EBCtrl.eventHeadValueChanged -= new EBControl.HeadValueChangedHandle(EBCtrl_eventHeadValueChanged);
            EBCtrl.eventBodyValueChanged -= new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            EBCtrl.eventFocusedCellChanged -= new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);
            EBCtrl.eventAfterDelLine -= new EBControl.AfterDelLineHandle(EBCtrl_eventAfterDelLine);

            EBCtrl.eventFillEBRefCtrl += new EBControl.FillEBRefCtrlHandler(EBCtrl_eventFillEBRefCtrl);
            EBCtrl.eventReferClicked += new EBControl.ReferClickedHandle(EBCtrl_eventReferClicked);
            EBCtrl.eventReferDataSelected += new EBControl.ReferDataSelectedHandle(EBCtrl_eventReferDataSelected);
            EBCtrl.eventHeadValueChanged += new EBControl.HeadValueChangedHandle(EBCtrl_eventHeadValueChanged);
            EBCtrl.eventBodyValueChanged += new EBControl.BodyValueChangedHandle(EBCtrl_eventBodyValueChanged);
            EBCtrl.eventFocusedCellChanged += new EBControl.FocusedCellChangedHandle(EBCtrl_eventFocusedCellChanged);
            EBCtrl.eventAfterDelLine += new EBControl.AfterDelLineHandle(EBCtrl_eventAfterDelLine);
        }

        #endregion

        /// <summary>
        /// Closing goes through SaveBeforeClose. When it returns false the close is cancelled and
        /// the form stays open. When it returns true, the closing goes on as usual.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) //关闭动作 重写 直接在界面上调用动作
        {


            // When the close is cancelled, the base OnClosing is not called, so the form's Closing
            // event subscribers are not raised either.
            if (this.SaveBeforeClose())
            {
                base.OnClosing(e);
            }
            else
            {
                //保存不成功  取消动作  不关闭界面
                e.Cancel = true;
            }
        }
        private void EBCtrl_eventAfterDelLine(int row)
        {
            // After a line is deleted, the head values are reset through ReSetHeadValue.
            ReSetHeadValue();
        }
        /// <summary>
        /// The rules are checked in order and the first branch that matches wins. Several branches
        /// return without any call, which leaves the cell's editability as it was. For example, on
        /// a normal row "price" is unlocked, "post_fee" is locked, and "citemcode" is left
        /// unchanged.
        /// </summary>
        private void EBCtrl_eventFocusedCellChanged(int row, string fieldname)
        {

            var curFieldName = fieldname.ToLower();
            // Every body cell on the delivery index card is read-only, whatever the row or field.
            if (_cardType == CommonCls.Enum.enumCardType.enumSalDeliverIndex)
            {
                EBCtrl.SetBodyFieldCanModify(row, fieldname, false);
                return;
            }
            else if (_cardType == CommonCls.Enum.enumCardType.enumOrderIndex && curFieldName.Contains("customitem_define"))
            {
                EBCtrl.SetBodyFieldCanModify(row, fieldname, true);
                return;
            }
            else if (curFieldName.Contains("customitem_define")) //自定义体项允许修改
            {
                EBCtrl.SetBodyFieldCanModify(row, fieldname, true);
                return;
            }
            else if (IsGiftRow(row))  // 赠品行
            {
                //赠品行编辑禁止逻辑
                if (curFieldName == "post_fee" || curFieldName == "sub_order_tax_fee" || curFieldName == "price" || curFieldName == "total_fee" || curFieldName == "payment" ||
                    curFieldName == "discount_fee" || curFieldName == "adjust_fee" || curFieldName == "iquantity")
                {
                    EBCtrl.SetBodyFieldCanModify(row, fieldname, false);
                    return;
                }
            }
            else if (IsPostFeeRow(row))  // 邮费行
            {
                // On a post-fee row only the fee, the item code and the goods type can be edited.
                // Every other field is locked.
                if (curFieldName == "post_fee" || curFieldName == "citemcode" || curFieldName == "goodtype")
                    EBCtrl.SetBodyFieldCanModify(row, fieldname, true);
                else
                    EBCtrl.SetBodyFieldCanModify(row, fieldname, false);
                return;
            }
            else if (IsServiceFeeRow(row))  // 服务费行
            {
                // On a service-fee row only the item code and the goods type can be edited.
                if (curFieldName == "citemcode" || curFieldName == "goodtype")
                    EBCtrl.SetBodyFieldCanModify(row, fieldname, true);
                else
                    EBCtrl.SetBodyFieldCanModify(row, fieldname, false);
                return;
            }
            else
            {
                // On a normal row the price, amounts, quantity and goods type are unlocked.
                if (curFieldName == "price"
                    || curFieldName == "total_fee"
                    || curFieldName == "discount_fee"
                    || curFieldName == "adjust_fee"
                    || curFieldName == "iquantity"
                    || curFieldName == "goodtype")
                {
                    EBCtrl.SetBodyFieldCanModify(row, fieldname, true);
                    return;
                }
                else
                {
                    // Post fee is locked on normal rows. Fields not named above get no call.
                    if (curFieldName == "post_fee") //正常行邮费不可用
                        EBCtrl.SetBodyFieldCanModify(row, fieldname, false);
                }
            }
        }

        /// <summary>
        /// Returns the goods type as text and turns the value "false" into an empty string, so
        /// callers see the same result as for a missing type.
        /// </summary>
        string GetGoodType(int row)
        {
            string goodeType = string.Empty;
            goodeType = EBCtrl.GetBodyDataTableValue(row, "goodtype");
            if (goodeType == "false")
            {
                goodeType = "";
            }
            return goodeType;
        }

        /// <summary>
        /// 当前行是否 换货货行
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        bool IsExchangRow(int row)
        {
            return false;
        }

        /// <summary>
        /// 当前行是否折扣
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        bool IsDiscountRow(int row)
        {
            return false;
        }

        /// <summary>
        /// 平台行折扣
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        bool IsEBPlatDiscountRow(int row)
        {
            return false;
        }

        /// <summary>
        /// A row counts as a post-fee row when its goodtype converts to 2 through Int16 conversion.
        /// FrmVoucher_Load uses the same test to lock the warehouse code.
        /// </summary>
        bool IsPostFeeRow(int row)
        {
            //邮费行
            if (PubFuncVoucher.ConvertToInt16(EBCtrl.GetBodyDataTableValue(row, "goodtype")) == 2)
                return true;
            return false;
        }
        #endregion

    }
}
