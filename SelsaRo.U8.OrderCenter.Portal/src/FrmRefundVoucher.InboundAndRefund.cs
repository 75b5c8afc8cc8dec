/*
 * Carries out the refund voucher's actions: confirming or declining inbound, agreeing to a refund
 * with platform checks and a verification-code round trip, importing gift lines, recomputing
 * quantity and fee totals, and building exchange lines. Most actions send the server an action
 * name with the voucher id paired to its pubts value, show the server's message, then reload head
 * and body through RedundRefreshData, which also sets the buttons from inbound_status. Values are
 * written into the voucher grid with the NoTrigger setters. The methods share the form's m_autoid,
 * dtHeadData, dtBodyData and errInfo, and PubFuncYH.refundParamsDic is assigned just before the
 * posts it goes with.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using log4net;
using Newtonsoft.Json;
using System.Reflection;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.Portal.Refund;
using SelsaRo.U8.OrderCenter.VoucherControl;
using log4net.Appender;
using log4net.Layout;



namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmRefundVoucher : FrmVoucherBase
    {

        //入库
        private void OkInBound()
        {
            // Inbound is not posted at all unless the save-match check passes.
            if (!SaveMatchCheck())
                return;
            // Pairs the voucher id with the pubts value currently shown in the voucher head. Every
            // post in this file sends a dictionary of this shape.
            Dictionary<string, string> dictAutoId_pubts = new Dictionary<string, string>();
            dictAutoId_pubts.Add(m_autoid, Voucher.GetHeadValue("pubts"));
            // The inbound rows gathered from the voucher go into the shared parameter dictionary
            // before the post.
            PubFuncYH.refundParamsDic = Voucher.GetDataInboundList();
            CommonActionHttp objCommonActionHttp = new CommonActionHttp();
            _loading.ShowMessage();
            objCommonActionHttp.PostRefundHandle(m_autoid, "refundConfirmInbound", dictAutoId_pubts, null);
            _loading.HideMessage();

            // The message is shown before the reload, and the reload resets the inbound buttons
            // from the new inbound_status.
            DevTips.ShowMsg(objCommonActionHttp.GetMsgPop());
            RedundRefreshData();
        }
        //不入库
        private void UnInbound()
        {
            // Unlike OkInBound, this path runs no save-match check and does not fill the shared
            // parameter dictionary.
            Dictionary<string, string> dictAutoId_pubts = new Dictionary<string, string>();
            dictAutoId_pubts.Add(m_autoid, Voucher.GetHeadValue("pubts"));
            CommonActionHttp objCommonActionHttp = new CommonActionHttp();
            _loading.ShowMessage();
            objCommonActionHttp.PostRefundHandle(m_autoid, "refundUnInbound", dictAutoId_pubts, null);
            _loading.HideMessage();

            DevTips.ShowMsg(objCommonActionHttp.GetMsgPop());
            RedundRefreshData();
        }
        /// <summary>
        /// 同意退款
        /// </summary>
        private void AgreeBackMoney()
        {
            // Collects the server message for the final branch, where it is shown only when it is
            // non-empty.
            string resultRefundByLogistics = "";

            // Cleared so the platform-type and refund-rule posts below start without parameters
            // left over from an earlier action.
            PubFuncYH.refundParamsDic = new Dictionary<string, object>();


            string strResult = string.Empty;
            bool bHasSid = false;
            Dictionary<string, string> dictAutoId_pubts = new Dictionary<string, string>();
            // Here pubts comes from the loaded head table, not from the voucher head control used
            // by the inbound methods.
            dictAutoId_pubts.Add(m_autoid, dtHeadData.Rows[0]["pubts"].ToString());

            // For any srctype other than 1, only refundUpdateIsSucReturn is posted and the method
            // stops. The platform and rule steps below are skipped.
            if (PubFuncVoucher.ConvertToInt16(dtHeadData.Rows[0]["srctype"]) != 1)//手工单据不用做淘宝校验
            {
                CommonActionHttp objCommonActionHttp = new CommonActionHttp();
                _loading.ShowMessage();
                objCommonActionHttp.PostRefundHandle(m_autoid, "refundUpdateIsSucReturn", dictAutoId_pubts, null);
                _loading.HideMessage();

                DevTips.ShowMsg(objCommonActionHttp.GetMsgPop());
                return;
            }

            string plat = string.Empty;
            plat = dtHeadData.Rows[0]["plat"].ToString();
            // Only plat "1" goes on. Any other platform gets the same single post as above and
            // stops.
            if (plat != "1")
            {
                CommonActionHttp objCommonActionHttp = new CommonActionHttp();
                _loading.ShowMessage();
                objCommonActionHttp.PostRefundHandle(m_autoid, "refundUpdateIsSucReturn", dictAutoId_pubts, null);
                _loading.HideMessage();
                DevTips.ShowMsg(objCommonActionHttp.GetMsgPop());
                return;
            }

            string platTypeCode = string.Empty;
            // Asks the server for the shop's platform type code and for whether a sid exists.
            strResult = PubFuncYH.PostRefundHandle(m_autoid, "refundgetplattype", dictAutoId_pubts);
            // Success means the raw response contains "200" anywhere. The data field is itself
            // JSON, so it is deserialized a second time into GetPlatType. A parse failure or any
            // other response ends the refund with an error message.
            if (strResult.Contains("200"))
            {

                try
                {
                    ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(strResult);
                    GetPlatType getPlatType = JsonConvert.DeserializeObject<GetPlatType>(resultMsg.data);
                    platTypeCode = getPlatType.platTypeCode;
                    bHasSid = getPlatType.hasSid;
                }
                catch (Exception)
                {

                    DevTips.ShowMsg("获取店铺类型失败,请检查对应订单是否存在！", DevTips.MsgType.Error);
                    return;
                }


            }
            else
            {
                DevTips.ShowMsg(strResult, DevTips.MsgType.Error);
                return;
            }

            // The server can return its failure text inside platTypeCode instead of a code, so
            // that text is shown and the refund stops.
            if (platTypeCode.Contains("获取店铺类型失败"))
            {
                DevTips.ShowMsg(platTypeCode, DevTips.MsgType.Error);
                return;
            }

            // A plat_code_TM shop without a sid must first have return logistics filled in. The
            // refund is refused while any aftersale line is not yet inbound. Otherwise the refill
            // dialog's event posts the logistics, and cancelling the dialog stops the refund.
            if (platTypeCode == "plat_code_TM" && !bHasSid)
            {
                if (isInboun())
                {
                    DevTips.ShowMsg("未入库的单据，不能做退款", DevTips.MsgType.Error);
                    return;
                }

                string sid = "sid";


                sid = Voucher.GetHeadValue("sid");

                FrmrReturngoodsRefill frmrReturngoodsRefillll = new FrmrReturngoodsRefill(sid);
                // The handler is attached before ShowDialog because the dialog raises the event
                // while it is open modally.
                frmrReturngoodsRefillll.EventReturngoodsRefillParams += FrmrReturngoodsRefillOnEventReturngoodsRefillParams;
                frmrReturngoodsRefillll.ShowDialog();

                if (frmrReturngoodsRefillll.DialogResult == DialogResult.Cancel)
                {
                    return;
                }



            }

            //退款规则



            Task.Run(() =>
            {
                strResult = PubFuncYH.PostRefundHandle(m_autoid, "refundagreemoneyrule", dictAutoId_pubts);

                CloseWaitDailog(true);
            });
            // The refund-rule post runs on a worker task that closes the wait dialog when it
            // finishes. strResult is tested only after ShowWaitDialog returns.
            ShowWaitDialog(true);

            // SEND_CODE_SUCC means a verification code was sent. The code the user types is put
            // into refundParamsDic, and the rule post is repeated with it.
            if (strResult.Contains("SEND_CODE_SUCC"))
            {
                FrmRefundInputCode frmRefundInputCodeInput = new FrmRefundInputCode();
                frmRefundInputCodeInput.ShowDialog();
                if (frmRefundInputCodeInput.DialogResult == DialogResult.OK)
                {

                    Dictionary<string, object> dictParams = new Dictionary<string, object>();
                    dictParams.Add("code", frmRefundInputCodeInput.code);
                    PubFuncYH.refundParamsDic = dictParams;


                    Task.Run(() =>
                    {
                        strResult = PubFuncYH.PostRefundHandle(m_autoid, "refundagreemoneyrule", dictAutoId_pubts);

                        CloseWaitDailog(true);
                    });
                    ShowWaitDialog(true);

                    // Reset after the coded post so later posts in this branch don't carry the
                    // code.
                    PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                    ResultMsg(strResult);
                }
            }
            else if (strResult.Contains("isv.invalid-parameter:code.sent"))
            {
                // The server reports that a code was already sent, so the user is asked for that
                // code and the rule post is repeated the same way.
                FrmRefundInputCode frmRefundInputCodeInput = new FrmRefundInputCode();
                frmRefundInputCodeInput.ShowDialog();
                if (frmRefundInputCodeInput.DialogResult == DialogResult.OK)
                {

                    Dictionary<string, object> dictParams = new Dictionary<string, object>();
                    dictParams.Add("code", frmRefundInputCodeInput.code);
                    PubFuncYH.refundParamsDic = dictParams;


                    Task.Run(() =>
                    {
                        strResult = PubFuncYH.PostRefundHandle(m_autoid, "refundagreemoneyrule", dictAutoId_pubts);
                        CloseWaitDailog(true);
                    });
                    ShowWaitDialog(true);
                    ResultMsg(strResult);
                }

            }


            else
            {
                // Any other response is read as a ResultMsg. A non-empty message is shown as an
                // error; an empty one shows nothing.
                ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(strResult);
                resultRefundByLogistics += resultMsg.message;
                if (resultRefundByLogistics != null && !"".Equals(resultRefundByLogistics))
                {

                    DevTips.ShowMsg(resultRefundByLogistics, DevTips.MsgType.Error);
                }
            }

        }

        /// <summary>
        /// Runs while the logistics refill dialog is open. It puts the dialog's parameters into
        /// refundParamsDic and posts refundconfirmbackmoney.
        /// </summary>
        private void FrmrReturngoodsRefillOnEventReturngoodsRefillParams(Dictionary<string, object> paramsDic)
        {
            try
            {
                Dictionary<string, string> dictAutoId_pubts = new Dictionary<string, string>();
                dictAutoId_pubts.Add(m_autoid, dtHeadData.Rows[0]["pubts"].ToString());

                PubFuncYH.refundParamsDic = paramsDic;
                string resultStr = PubFuncYH.PostRefundHandle(m_autoid, "refundconfirmbackmoney", dictAutoId_pubts);
                if (resultStr.Contains("200"))
                {
                    ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(resultStr);
                    // A literal "false" in either data or message means the logistics writeback
                    // failed.
                    if (resultMsg.data == "false" || resultMsg.message == "false")
                    {
                        DevTips.ShowMsg("回写物流信息失败", DevTips.MsgType.Error);
                        return;
                    }
                    // Any data other than "true" or "false" is shown as error text. Failing that,
                    // a non-empty message is shown. Data "true" with an empty message shows
                    // nothing.
                    if (resultMsg.data != null && resultMsg.data != "true" && resultMsg.data != "false")
                    {
                        DevTips.ShowMsg(resultMsg.data, DevTips.MsgType.Error);
                    }
                    else if (resultMsg.message != null && !resultMsg.message.Equals(""))
                    {
                        DevTips.ShowMsg(resultMsg.message, DevTips.MsgType.Error);
                    }
                }
                else
                {
                    DevTips.ShowMsg(resultStr, DevTips.MsgType.Error);
                    return;
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged to the code that raised the dialog's event.
                throw;
            }
        }

        private void UpdateToken()
        {
            // Opens the authorization dialog modally in normal window state.
            FrmSubAuthorize frmSubAuthorize = new FrmSubAuthorize();
            frmSubAuthorize.WindowState = FormWindowState.Normal;
            frmSubAuthorize.ShowDialog();
        }


        /// <summary>
        /// Returns true only when the gift query succeeds, its message converts to true and the
        /// returned "root" table has rows. An empty tid, any other response or any exception
        /// returns false.
        /// </summary>
        private bool isHasGift()
        {
            
            try
            {
                DataTable dtGiftRefund = new DataTable();
                Dictionary<string, string> dictReDundHTTP = new Dictionary<string, string>();
                string tidFromForm = Voucher.GetHeadValue("tid");
                if (string.IsNullOrEmpty(tidFromForm))
                {
                    return false;
                }
                // Gifts are looked up by trade id (tid), not by voucher id, and no pubts pairs are
                // sent.
                string strResultGift = PubFuncYH.PostRefundHandle(tidFromForm, "refundGetGifts", dictReDundHTTP);
                if (strResultGift.Contains("200"))
                {
                    ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(strResultGift);

                    if (PubFuncVoucher.ConvertToBoolean(resultMsg.message))
                    {
                        var ds = JsonHelper.GetJsonToDataSetFrmTwo(resultMsg.data);
                        dtGiftRefund = ds.Tables["root"];

                        if (dtGiftRefund != null && dtGiftRefund.Rows.Count > 0)
                        {
                            string columnName = "isSplite";
                            if (dtGiftRefund.Columns.Contains(columnName))
                            {
                                // As a side effect, sets tradeIsSplite from the first gift row
                                // when that column is present.
                                tradeIsSplite = PubFuncVoucher.ConvertToBoolean(dtGiftRefund.Rows[0][columnName]);
                            }

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }

        #region 赠品处理
        /// <summary>
        /// 赠品处理
        /// </summary>
        private void GiftHandle()
        {
            // Runs the same gift query as isHasGift, but here it lets the user pick gifts in
            // FrmGiftRef. A negative message shows data as the message. A response without "200"
            // shows nothing.
            DataTable dtGiftRefund = new DataTable();
            Dictionary<string, string> dictReDundHTTP = new Dictionary<string, string>();
            string tidFromForm = Voucher.GetHeadValue("tid");
            if (string.IsNullOrEmpty(tidFromForm))
            {
                DevTips.ShowMsg("没有交易编号的单据", DevTips.MsgType.Error);
                return;
            }
            string strResultGift = PubFuncYH.PostRefundHandle(tidFromForm, "refundGetGifts", dictReDundHTTP);

            if (strResultGift.Contains("200"))
            {
                ResultMsg resultMsg = JsonConvert.DeserializeObject<ResultMsg>(strResultGift);

                if (PubFuncVoucher.ConvertToBoolean(resultMsg.message))
                {
                    var ds = JsonHelper.GetJsonToDataSetFrmTwo(resultMsg.data);
                    dtGiftRefund = ds.Tables["root"];
                    FrmGiftRef giftfrm = new FrmGiftRef(dtGiftRefund);
                    // The chosen rows come back through this event while the dialog is open.
                    giftfrm.EventGetDtSelected += FrmGiftOnEventGetDtSelected;
                    giftfrm.ShowDialog();
                }
                else
                {

                    DevTips.ShowMsg(resultMsg.data);
                }

            }


        }
        /// <summary>
        /// 赠品订阅事件
        /// </summary>
        /// <param name="dtSelected"></param>
        private void FrmGiftOnEventGetDtSelected(DataTable dtSelected)
        {
            // The selection is converted to the refund-detail shape, so its column names match the
            // voucher body columns copied below.
            List<RefundOrderDetail> lstrefund = GetRefundOrderDetail(dtSelected);
            dtSelected = ListMapTable.ListToTable(lstrefund);

            List<string> lstcTradeLineIds = new List<string>();
            // Builds the list of trade line ids already in the body. Deleted rows are skipped
            // because reading a value from a deleted DataRow throws.
            foreach (var item in Voucher.BodyData.Rows)
            {
                var drTemp = (DataRow)item;

                if (drTemp.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (Voucher.BodyData.Columns.Contains("cTradeLineId") && drTemp["cTradeLineId"] != null)
                {
                    lstcTradeLineIds.Add(drTemp["cTradeLineId"].ToString());
                }



            }

            // Adds only gift lines whose cTradeLineId is not already in the body. For example,
            // with 11 and 12 in the body and 12 and 13 selected, only 13 is added.
            for (int i = 0; i < dtSelected.Rows.Count; i++)
            {
                if (!lstcTradeLineIds.Contains<object>(dtSelected.Rows[i]["cTradeLineId"]))
                {

                    int RowIndex = Voucher.AddLine();

                    foreach (var item in dtSelected.Columns)
                    {
                        // Every column of the converted table is copied into the new line by name.
                        Voucher.SetBodyValue_NoTrigger(RowIndex, item.ToString(), dtSelected.Rows[i][item.ToString()], ref errInfo);
                    }

                    // New gift lines are tagged "th", so ReCalNumAndFee counts them. It skips only
                    // "hh" exchange lines.
                    Voucher.SetBodyValue_NoTrigger(RowIndex, "exchange_lable", "th", ref errInfo); //退换标签
                    if (Voucher.GetHeadValue("srctype") == "6")  //售后自建原单到源退换单的时候要新增退换标签为aftersale
                    {
                        Voucher.SetBodyValue_NoTrigger(RowIndex, "refund_phase", "aftersale", ref errInfo);
                    }


                }
            }

            // Stamps the modified time, renumbers rows and recomputes the head totals after the
            // lines are added.
            Voucher.SetHeadValue_NoTrigger("modified", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ref errInfo);
            RefreshRowNo();
            ReCalNumAndFee();
        }

        /// <summary>
        /// Maps each selected order line to a refund line. Fields set twice keep the later value:
        /// product_name ends as the order's product_name, isInbound as "0" and refund_phase as the
        /// head's refund_phase.
        /// </summary>
        private List<RefundOrderDetail> GetRefundOrderDetail(DataTable dtSelected)
        {
            List<RefundOrderDetail> lstRefund = new List<RefundOrderDetail>();

            List<TradeOrderDetail> lstTradeOrderRefundDetail = ListMapTable.TableToList<TradeOrderDetail>(dtSelected, true);

            foreach (var item in lstTradeOrderRefundDetail)
            {
                RefundOrderDetail rf = new RefundOrderDetail();
                rf.tid = item.tid;
                rf.iWarehouseId = item.cWhCode;
                rf.Warehouse_code = item.Whouse_Code;
                rf.Warehouse_name = item.Whouse_Name;
                rf.product_skucode = item.product_skucode;
                rf.product_skuname = item.product_skuname;
                rf.product_name = item.product_skuname;
                rf.citemID = item.citemID;
                rf.product_code = item.product_code;
                rf.product_name = item.product_name;
                rf.productID = item.productID;
                rf.oid = item.oid;
                rf.num_iid = item.num_iid;
                rf.title = item.title;
                rf.sku_id = item.citemID;
                rf.sku = item.sku_properties_name;
                rf.outer_id = item.outer_iid;
                // num, enableNum and actualReturnQuantity all take the order quantity while
                // total_fee is "0". For example, num 2 gives 2, 2, 2 and fee 0, so a gift adds
                // quantity but no refund amount.
                rf.num = item.num;
                rf.enableNum = item.num;
                rf.actualReturnQuantity = item.num;
                rf.price = item.price;
                rf.payment = item.payment;
                // The order line id becomes cTradeLineId, which the duplicate check in
                // FrmGiftOnEventGetDtSelected compares.
                rf.cTradeLineId = item.id;
                rf.cTradeCodeLine = item.cTradeCodeLine;
                rf.refund_phase = item.refund_phase;
                rf.isInbound = item.isInbound;
                rf.isGift = item.isGift;
                rf.created = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                rf.isInbound = "0"; //是否入库
                rf.total_fee = "0";
                rf.refund_phase = Voucher.GetHeadValue("refund_phase");
                rf.goodtype = item.goodtype;
                lstRefund.Add(rf);
            }

            return lstRefund;
        }
        #endregion

        #region 退款关闭按钮状态
        /// <summary>
        /// Sums num, total_fee and payment over body rows not tagged "hh" and writes them to the
        /// head.
        /// </summary>
        private void ReCalNumAndFee()
        {


            double refundNum = 0, refund_fee = 0, payment = 0;
            int nRows = Voucher.dtBodyData.Rows.Count;

            // The loop bound is the row count minus the deleted rows. Rows are then read by
            // position 0..n-1 through GetBodyValue.
            DataView view1 = Voucher.GetBodyView_Deleted();
            if (view1 != null && view1.Count > 0)
            {
                DataTable dtDel = new DataTable();
                dtDel = view1.ToTable();
                nRows -= dtDel.Rows.Count;
            }
            for (int i = 0; i < nRows; i++)
            {
                string strExchange = Voucher.GetBodyDataTableValue(i, "exchange_lable");
                if (strExchange == "hh")
                    continue;

                refundNum += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "num"));
                refund_fee += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "total_fee"));
                payment += PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "payment"));
            }
            // Worked example: two "th" rows with payment 100 and 50 and total_fee 30 and 20 give
            // refundNum as summed, refund_fee "50.00", total_fee "150.00" and payment "100.00"
            // (150 minus 50).
            Voucher.SetHeadValue_NoTrigger("refundNum", refundNum.ToString(), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("refund_fee", refund_fee.ToString("#0.00"), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("total_fee", payment.ToString("#0.00"), ref errInfo);
            Voucher.SetHeadValue_NoTrigger("payment", (payment - refund_fee).ToString("#0.00"), ref errInfo);
        }
        #endregion

        #region 入库状态判断
        /// <summary>
        /// Returns true as soon as any aftersale row has an isInbound that does not convert to
        /// true. With no rows, or no refund_phase column, it returns false.
        /// </summary>
        private bool isInboun()
        {

            for (int nIndex = 0; nIndex < dtBodyData.Rows.Count; nIndex++)
            {
                string columnName = "refund_phase";
                if (dtBodyData.Columns.Contains(columnName))
                {
                    if (dtBodyData.Rows[nIndex][columnName] != null && dtBodyData.Rows[nIndex][columnName].ToString() == "aftersale")
                    {
                        if (!PubFuncVoucher.ConvertToBoolean(Voucher.GetBodyValue(nIndex, "isInbound")))
                        {
                            return true;
                        }
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Writes the given isInbound value onto every aftersale row. Setter errors go into a local
        /// string that is not read afterwards.
        /// </summary>
        private void updateData(String isInbound)
        {
            string permission_errInfo = string.Empty;
            for (int nIndex = 0; nIndex < dtBodyData.Rows.Count; nIndex++)
            {
                string columnName = "refund_phase";
                if (dtBodyData.Columns.Contains(columnName))
                {
                    if (dtBodyData.Rows[nIndex][columnName] != null &&
                        dtBodyData.Rows[nIndex][columnName].ToString() == "aftersale")
                    {
                        Voucher.SetBodyValue_NoTrigger(nIndex, "isInbound", isInbound, ref permission_errInfo);

                    }
                }

            }
        }

        #endregion
        /// <summary>
        /// Reloads head and body for m_autoid and _billnum from the server and writes them into the
        /// voucher without firing field events.
        /// </summary>
        public void RedundRefreshData()
        {
            _loading.ShowMessage();

            try
            {

                string jsonHeadAndBodyData = string.Empty;
                // This local errInfo takes the setter errors here instead of the form's field.
                string errInfo = string.Empty;
                jsonHeadAndBodyData = PubFuncYH.OmsGetHeadAndBodyData(m_autoid, _billnum);

                DataSet ds = new DataSet();
                ds = JsonHelper.GetJsonToDataSet(jsonHeadAndBodyData);
                dtHeadData = ds.Tables["data"];

                // The body table name depends on the bill type. For any other _billnum, dtBodyData
                // keeps its previous table.
                if (_billnum == "ec_refundsource")
                {
                    dtBodyData = ds.Tables["refundSourceDetail"];
                }
                else if (_billnum == "ec_refundorder" || _billnum == "ec_refundorderJD" || _billnum == "ec_tmrefundorder")
                {
                    dtBodyData = ds.Tables["refundOrderDetail"];
                }
                // A missing inbound_status column is treated as status "1" (inbound).
                string columnName = "inbound_status";
                if (dtHeadData.Columns.Contains(columnName))
                {
                    if (dtHeadData.Rows[0]["inbound_status"] != null)
                    {

                        setInboundBtn(dtHeadData.Rows[0]["inbound_status"].ToString());
                    }
                    else
                    {
                        setInboundBtn("1");
                    }
                }
                else
                {
                    setInboundBtn("1");
                }
                // Copies every loaded head column into the voucher head by name.
                foreach (DataColumn columnName_temp in dtHeadData.Columns)
                {

                    string fieldname = columnName_temp.ColumnName;
                    if (dtHeadData.Columns.Contains(fieldname))
                    {
                        Voucher.SetHeadValue_NoTrigger(fieldname, dtHeadData.Rows[0][fieldname].ToString(), ref errInfo);
                    }
                    else
                    {
                        Voucher.SetHeadValue_NoTrigger(fieldname, "", ref errInfo);
                    }

                }

                // Iterates the voucher grid's own columns and copies only those the loaded body
                // also has, row by row at the same index.
                foreach (DataColumn columnName_temp in Voucher.dtBodyData.Columns)
                {
                    string fieldname = columnName_temp.ColumnName;
                    if (dtBodyData.Columns.Contains(fieldname))
                    {
                        for (int i = 0; i < dtBodyData.Rows.Count; i++)
                        {
                            Voucher.SetBodyValue_NoTrigger(i, fieldname, dtBodyData.Rows[i][fieldname], ref errInfo);
                        }

                    }


                }

                _loading.HideMessage();
            }
            catch (Exception)
            {
                // Any failure during the reload ends here: the user is told to reopen the voucher
                // and the loading message is hidden.
                DevTips.ShowMsg("刷新数据出现错误,请重新打开单据");
                _loading.HideMessage();
            }



        }



        #region 根据入库
        /// <summary>
        /// "0", "1" and "2" each select a button layout. Any other value leaves the buttons as they
        /// are.
        /// </summary>
        private void setInboundBtn(string inboundStatus)
        {
            if (inboundStatus == "0") //不入库
            {
                SetButtonEnableOnVoucherUnInbound();
            }
            else if (inboundStatus == "1") // 入库
            {
                SetButtonEnableOnVoucherInbound();

            }
            else if (inboundStatus == "2") //未入库
            {
                SetNotInboundBtn();
            }
        }
        #endregion

        #region 增行调用时候修改退款类型
        private void AddLine()
        {
           
            int RowIndex = Voucher.AddLine();
            // Each new line goes through ProcessAfterAddLine with its index.
            ProcessAfterAddLine(RowIndex);
        }
        /// <summary>
        /// Once no exchange line remains, refund_type falls back to "2" and its choices drop
        /// exchange. A srctype of "4" goes back to "5", reversing what ProcessAfterExecChangeLine
        /// does for types 3 and 5.
        /// </summary>
        private void AfterDelLine()
        {
            RefreshRowNo();
            if (!checkIsHasExhangeLine())
            {
                Voucher.SetHeadValue_NoTrigger("refund_type", "2", ref errInfo);
                setRefundTypeUpdateDEl();
            }
            if (Voucher.GetHeadValue("srctype") != null && Voucher.GetHeadValue("srctype") == "4")  //判断是退款单需要变换成退换
            {
                Voucher.SetHeadValue_NoTrigger("srctype", "5", ref errInfo);
            }

            ReCalNumAndFee();
        }

        /// <summary>
        /// Only for an aftersale head whose refund_type is "1" or "2": limits the choices to refund
        /// and return, and leaves the field editable unless the voucher is being audited.
        /// </summary>
        private void setRefundTypeUpdateDEl()
        {

            if (Voucher.HeadData != null && Voucher.HeadData.Rows.Count > 0 && Voucher.HeadData.Columns.Contains("refund_type") && Voucher.HeadData.Columns.Contains("refund_phase"))
            {
                if (Voucher.HeadData.Rows[0]["refund_phase"].ToString() == "aftersale")
                {
                    if (Voucher.HeadData.Rows.Count > 0 && Voucher.HeadData.Rows[0]["refund_type"] != null)
                    {
                        string refund_type = Voucher.HeadData.Rows[0]["refund_type"].ToString();

                        if (refund_type == "1" || refund_type == "2")
                        {
                            if (dtHeadTemplate.Select("fieldname='refund_type'") != null)
                            {
                                Voucher.setEnumValue("refund_type", "{\"1\":\"退款\",\"2\":\"退货\"}");
                                if (isAuditing)
                                {
                                    Voucher.SetHeadFieldCanModify("refund_type", false);
                                }
                                else
                                {
                                    Voucher.SetHeadFieldCanModify("refund_type", true);
                                }
                            }
                        }
                    }
                }
            }

        }

        #endregion


        #region 工具方法
        private void RefreshRowNo()
        {
            // Writes irowno as the index i for each row from index 1 up to the last row.
            for (int i = 1; i < Voucher.GetRowsCount(); i++)
            {
                Voucher.SetBodyValue_NoTrigger(i, "irowno", i.ToString(), ref errInfo);
            }
        }

        /// <summary>
        /// Deletes from the last row to the first so that removing a line does not shift the
        /// indices still to be visited. Nothing is deleted unless bAdd is set.
        /// </summary>
        private void ClearBodyRows()
        {
            for (int i = Voucher.GetRowsCount() - 1; i >= 0; i--)
            {
                if (bAdd)
                {
                    Voucher.DelLine(i);
                }
            }
        }

        /// <summary>
        /// Blanks each head field that has a column in dtHeadData.
        /// </summary>
        private void ClearHeadData()
        {
            for (int j = 0; j < dtHeadData.Columns.Count; j++)
            {
                string permission_errInfo = "";
                string columnName = dtHeadData.Columns[j].ColumnName;

                Voucher.SetHeadValue_NoTrigger(dtHeadData.Columns[j].ColumnName, "", ref permission_errInfo);


            }
        }

        /// <summary>
        /// Sets one head value and sends any setter error to the log4net logger for this form type.
        /// It returns the setter's result.
        /// </summary>
        private bool SetHeadValue_NoTrigger(string fieldname, string value)
        {
            string errInfo = "";
            bool ret = Voucher.SetHeadValue_NoTrigger(fieldname, value, ref errInfo);
            if (!string.IsNullOrEmpty(errInfo))
            {
                Type curType = MethodBase.GetCurrentMethod().DeclaringType;
                ILog logger = LogManager.GetLogger(curType);
                logger.Error(errInfo);
            }
            return ret;
        }
        /// <summary>
        /// Same as the head helper above, for one body cell.
        /// </summary>
        private bool SetBodyValue_NoTrigger(int rowindex, string fieldname, string value)
        {
            string errInfo = "";
            bool ret = Voucher.SetBodyValue_NoTrigger(rowindex, fieldname, value, ref errInfo);
            if (!string.IsNullOrEmpty(errInfo))
            {
                Type curType = MethodBase.GetCurrentMethod().DeclaringType;
                ILog logger = LogManager.GetLogger(curType);
                logger.Error(errInfo);
            }
            return ret;
        }
        #endregion

        #region 换货
        /// <summary>
        /// 执行换货(增行:将选中的行内容复制到增加的行中)
        /// </summary>
        private void ExecChange()
        {
            // The focused index counts visible rows only. GetNotDelLine maps it onto the
            // underlying DataRow before its values are copied.
            int focusedRow = Voucher.GetFocusedRow(); // 行号是从 0 开始
            if (!ExchangeConditionCheck(focusedRow))
                return;

            int RowIndex = Voucher.AddLine();
            ProcessAfterExecChangeLine(RowIndex, focusedRow);

        }

        /// <summary>
        /// Returns the row-th non-deleted row, or null when there are fewer rows. For example, with
        /// rows A (deleted), B and C, row 1 gives C.
        /// </summary>
        private DataRow GetNotDelLine(int row)
        {
            int rowCountIn = 0;
            DataRow rownotdel = null;
            foreach (var item in Voucher.dtBodyData.Rows)
            {
                var dr = (DataRow)item;
                if (dr.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                rowCountIn += 1;

                if (rowCountIn == row + 1)
                {

                    rownotdel = dr;
                    break;
                }

            }
            return rownotdel;
        }

        private void ProcessAfterExecChangeLine(int row, int selectRow)
        {
            // Exchange ("4") is added to the refund_type choices before refund_type is set to it
            // below.
            Voucher.setEnumValue("refund_type", "{\"1\":\"退款\",\"2\":\"退货\",\"4\":\"换货\"}");
            DataRow dr = GetNotDelLine(selectRow);
            // First copies every body column from the source line, then the steps below overwrite
            // the fields an exchange line must not inherit.
            foreach (var item in dtBodyData.Columns)
            {
                var columnName_temp = (DataColumn)item;
                string fieldname = columnName_temp.ColumnName;
                if (dtBodyData.Columns.Contains(fieldname))
                {
                    object value = dr[fieldname];




                    Voucher.SetBodyValue_NoTrigger(row, fieldname, value, ref errInfo);
                }


            }

            string SrcType = Voucher.GetHeadValue("srctype");

            // The "hh" tag keeps this line out of ReCalNumAndFee, and its presence is what
            // AfterDelLine checks when it decides whether to reset refund_type.
            Voucher.SetBodyValue_NoTrigger(row, "exchange_lable", "hh", ref errInfo);//退换标签
            Voucher.SetBodyValue_NoTrigger(row, "cTradeLineId", Voucher.GetBodyDataTableValue(selectRow, "id"), ref errInfo);//订单行id
            //分销：源退款单和退货单的换货单变为换新单
            //5(售后) 退货退款单
            //3 源退款单

            Voucher.SetBodyValue_NoTrigger(row, "Warehouse_code", "", ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "Warehouse_name", "", ref errInfo);

            Voucher.SetBodyValue_NoTrigger(row, "iWarehouseId", "", ref errInfo);
            // The exchange line starts with no warehouse and as not inbound.
            Voucher.SetBodyValue_NoTrigger(row, "isInbound", "0", ref errInfo);
            // Source-refund and return vouchers (srctype 3 and 5) become srctype 4 once an
            // exchange line exists.
            if (SrcType == "3" || SrcType == "5")
            {

                Voucher.SetHeadValue_NoTrigger("srctype", "4", ref errInfo);
            }
            Voucher.SetBodyValue_NoTrigger(row, "cTradeId", "123", ref errInfo);
            Voucher.SetHeadValue_NoTrigger("refund_type", "4", ref errInfo);
            Voucher.SetBodyValue_NoTrigger(row, "cTradeCodeLine", "", ref errInfo);

            Voucher.SetBodyValue_NoTrigger(row, "enableNum", "", ref errInfo);//换货单可换货的商品数量
            Voucher.SetBodyValue_NoTrigger(row, "payment", "", ref errInfo);//应付
            Voucher.SetBodyValue_NoTrigger(row, "actualReturnQuantity", "", ref errInfo);//实退数量
            Voucher.SetBodyValue_NoTrigger(row, "title", "", ref errInfo);
            // Only these fields are opened for editing, so the user can choose the replacement
            // goods, quantity and fee.
            Voucher.SetBodyFieldCanModify(row, "Warehouse_code", true);
            Voucher.SetBodyFieldCanModify(row, "product_code", true);
            Voucher.SetBodyFieldCanModify(row, "product_skucode", true);
            Voucher.SetBodyFieldCanModify(row, "isGift", true);
            Voucher.SetBodyFieldCanModify(row, "goodtype", true);
            Voucher.SetBodyFieldCanModify(row, "provider_Code", true);
            Voucher.SetBodyFieldCanModify(row, "num", true);
            Voucher.SetBodyFieldCanModify(row, "total_fee", true);
            Voucher.SetBodyFieldCanModify(row, "memo", true);
            ChangeModifyScrtypeRefExchange();

            // refund_type is locked at exchange after the line is built.
            Voucher.SetHeadFieldCanModify("refund_type", false);

        }
        private void ExchangeExcute()
        {
            // Stops before any server call when the exchange precondition fails.
            if (!ExchangeExcuteCondition())
                return;
            _loading.ShowMessage();
            this.Focus();
            Voucher.ProtectUnLoad();
            // Vouchers with srctype "6" skip the save-match check.
            if (Voucher.GetHeadValue("srctype") != null && Voucher.GetHeadValue("srctype").ToString() != "6")
            {
                // The loading message shown above is hidden before this return.
                if (!SaveMatchCheck())
                {
                    _loading.HideMessage();
                    return;
                }
            }
            Dictionary<string, string> dictAutoId_pubts = new Dictionary<string, string>();
            dictAutoId_pubts.Add(m_autoid, Voucher.GetHeadValue("pubts"));
            CommonActionHttp objCommonActionHttp = new CommonActionHttp();
            // Asks the server to generate the exchange trade for this voucher and its pubts.
            objCommonActionHttp.PostRefundHandle(m_autoid, "refundExchangeGenerateTrade", dictAutoId_pubts, null);

            _loading.HideMessage();
            DevTips.ShowMsg(objCommonActionHttp.GetMsgPop());
            _loading.ShowMessage();

            // Subscribers are told to save and refresh without a pop-up, getting the voucher id,
            // true and the bill number. Button states are then updated for the exchange.
            if (EventSaveColRefresfVoucherNotPop != null)
            {
                EventSaveColRefresfVoucherNotPop(m_autoid, true, _billnum);
            }
            exchangeBtnEnable();

            _loading.HideMessage();
        }
        #endregion

    }
}
