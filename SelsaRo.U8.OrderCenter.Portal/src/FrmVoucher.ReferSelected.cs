/*
 * Fills voucher header and body fields from the rows a lookup control returns, recomputes header
 * totals from the body, and adds the form's toolbar, shortcut and address-parsing handlers.
 * EBCtrl_eventReferDataSelected reads the lookup's ResultData and JsonStr and writes through
 * EBCtrl's _NoTrigger setters. Each setter takes the shared errInfo field by ref, and the handler
 * shows whatever they collected once at the end. SaveBeforeClose and SaveBeforeRefresh both ask
 * whether to save through SaveVoucher, and only when DataIsChange reports pending edits.
 * DataIsChange in turn reads the bclosed flag that SaveBeforeClose sets. The address parser sends
 * the text through ToDBC before posting it to a resolution service, then copies the parsed parts
 * into the receiver fields.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

using SelsaRo.U8.OrderCenter.CommonCls;
using Newtonsoft.Json;
namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : DevExpress.XtraEditors.XtraForm
    {
        #region 当前订单控制
        /// <summary>
        /// Two paths fill the voucher. When PubFuncList.IsSimpleFillAllReturnField approves this
        /// card, side, field and refId, values are copied by column name or through a JSON map.
        /// Otherwise refId picks a fixed set of target fields. row only matters for body fills.
        /// Exceptions are logged and shown, never rethrown.
        /// </summary>
        private void EBCtrl_eventReferDataSelected(RefCtrl.EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            try
            {
                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("单据参照返回数据集 开始  bHeader = " + bHeader.ToString() + "   row = " + row + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                string cpcodeid = "";
                // errInfo is a form field that every setter below appends to; clearing it first
                // keeps messages from an earlier selection out of the box shown at the end.
                errInfo = "";
                DataTable dtTemp;
                // refId is lowercased once, so every comparison below uses lowercase literals such
                // as "ref_province" whatever case the control reports.
                string refId = refControl.RefId.ToLower();
                string jsonStr = refControl.JsonStr;
                DataTable dt = refControl.ResultData;
                // A null result ends the handler before the errInfo check, so only the log records
                // it and no field is changed.
                if (dt == null)
                {
                    SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogErr("单据参照返回数据集为空。refId=" + refId + "  bHeader = " + bHeader.ToString() + "  row = " + row + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
                    return;
                }
                if (PubFuncList.IsSimpleFillAllReturnField(CardNum, bHeader, fieldname, refId))
                {
                    Dictionary<string, string> jsonData = new Dictionary<string, string>();
                    // A non-empty JsonStr is read as pairs of header field name to result column
                    // name. A pair A to B writes dt.Rows[0][B] into header field A.
                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        jsonData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonStr);
                    }
                    // The JSON map is used only for header fills that have at least one pair; body
                    // fills, and header fills without a map, take the column-by-column branch
                    // below.
                    if (bHeader && jsonData.Keys.Count > 0)
                    {
                        foreach (var key in jsonData.Keys)
                        {
                            EBCtrl.SetHeadValue_NoTrigger(key, PubFuncVoucher.ConvertToString(dt.Rows[0][jsonData[key]]), ref errInfo);
                        }
                    }
                    else
                    {
                        // Each result column goes to the header or body column of the same name
                        // when dtHeadData or dtBodyData has it. An empty result writes "" to those
                        // same fields, which clears them. Columns the target table lacks are only
                        // logged, so one missing column does not stop the others.
                        foreach (DataColumn dc in dt.Columns)
                        {
                            string clname = "";
                            clname = dc.ColumnName;
                            if (bHeader && dtHeadData.Columns.Contains(clname))
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(clname, PubFuncVoucher.ConvertToString(dt.Rows[0][clname]), ref errInfo);
                                }
                                else
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(clname, "", ref errInfo);
                                }

                            }
                            else if (!bHeader && dtBodyData.Columns.Contains(clname))
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    EBCtrl.SetBodyValue_NoTrigger(row, clname, PubFuncVoucher.ConvertToString(dt.Rows[0][clname]), ref errInfo);
                                }
                                else
                                {
                                    EBCtrl.SetBodyValue_NoTrigger(row, clname, "", ref errInfo);
                                }
                            }
                            else
                            {
                                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogErr("参照信息填充失败，提供的数据表不包括参照返回的" + clname + "字段。" + "bHeader =" + bHeader.ToString() + " refid =" + refId
                                        + " fieldname =" + fieldname + "  FilledColName = " + clname);
                            }
                        }
                        // After a simple fill for field cexpressconame, the header cexpresscode
                        // field is cleared whether or not any row came back.
                        if (fieldname == "cexpressconame")
                            EBCtrl.SetHeadValue_NoTrigger("cexpresscode", "", ref errInfo);
                    }

                }
                else//参照返回非全数据集，如省市区，订单折扣，物流公司表头自定义项不需要
                {
                    // The refId tests in this branch are separate ifs. The customitem/define test
                    // further down runs as well as any of them.
                    if (bHeader)
                    {
                        // Apart from shop and logistics, non-simple header lookups need a row to read
                        // from. An empty result is logged and the method returns before errInfo is shown.
                        if (dt.Rows.Count == 0 && refId != "ref_expressco" && refId != "ec_allshopref")
                        {
                            SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogErr("取数失败，dt.Rows.Count == 0，EBCtrl_eventReferDataSelected！");
                            return;
                        }

                        // A province pick stores its code and short name and blanks the city and
                        // district codes and names beneath it.
                        if (refId == "ref_province")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("cprovinceid", PubFuncVoucher.ConvertToString(dt.Rows[0]["ccodeID"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_state", PubFuncVoucher.ConvertToString(dt.Rows[0]["vsimplename"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("ccityid", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_city", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_district", "", ref errInfo);
                        }
                        // A city pick stores its code and name. If the header has no province yet,
                        // the province is read from hr_ct007 using the city row's cpcodeid. The
                        // district is always blanked.
                        if (refId == "ref_city")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("ccityid", PubFuncVoucher.ConvertToString(dt.Rows[0]["ccodeID"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_city", PubFuncVoucher.ConvertToString(dt.Rows[0]["vsimplename"]), ref errInfo);
                            if (EBCtrl.GetHeadValue("cProvinceID") == "")
                            {
                                cpcodeid = PubFuncVoucher.ConvertToString(dt.Rows[0]["cpcodeid"]);
                                // Single quotes in cpcodeid are doubled before it goes into the
                                // SQL literal, so O'1 becomes O''1; a null cpcodeid is sent as ''.
                                dtTemp = PubFuncList.GetDataTable("select top 1 ccodeid ,vdescription,vsimplename,cpcodeid from hr_ct007  where ccodeid='" + (cpcodeid ?? "").Replace("'", "''") + "'", "");
                                EBCtrl.SetHeadValue_NoTrigger("cprovinceid", PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["ccodeID"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("receiver_state", PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["vsimplename"]), ref errInfo);
                            }
                            EBCtrl.SetHeadValue_NoTrigger("ccontyid", "", ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_district", "", ref errInfo);
                        }
                        // A district pick with no city set climbs two levels in hr_ct007. The
                        // district's cpcodeid gives the city row, and that row's cpcodeid gives
                        // the province row, so one pick fills all three levels.
                        if (refId == "ref_area")
                        {
                            EBCtrl.SetHeadValue_NoTrigger("ccontyid", PubFuncVoucher.ConvertToString(dt.Rows[0]["ccodeID"]), ref errInfo);
                            EBCtrl.SetHeadValue_NoTrigger("receiver_district", PubFuncVoucher.ConvertToString(dt.Rows[0]["vsimplename"]), ref errInfo);
                            if (EBCtrl.GetHeadValue("ccityid") == "")
                            {
                                cpcodeid = PubFuncVoucher.ConvertToString(dt.Rows[0]["cpcodeid"]);
                                dtTemp = PubFuncList.GetDataTable("select top 1 ccodeid ,vdescription,vsimplename,cpcodeid from hr_ct007  where ccodeid='" + (cpcodeid ?? "").Replace("'", "''") + "'", "");
                                EBCtrl.SetHeadValue_NoTrigger("ccityid", PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["ccodeID"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("receiver_city", PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["vsimplename"]), ref errInfo);
                                cpcodeid = PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["cpcodeid"]);
                                dtTemp = PubFuncList.GetDataTable("select top 1 ccodeid ,vdescription,vsimplename,cpcodeid from hr_ct007  where ccodeid='" + (cpcodeid ?? "").Replace("'", "''") + "'", "");
                                EBCtrl.SetHeadValue_NoTrigger("cprovinceid", PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["ccodeID"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("receiver_state", PubFuncVoucher.ConvertToString(dtTemp.Rows[0]["vsimplename"]), ref errInfo);
                            }
                        }
                        // ref_expressco and ec_allshopref were let past the empty-result return
                        // above, so their else branches run on an empty pick and clear their
                        // fields.
                        if (refId == "ref_expressco")//预设物流
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                EBCtrl.SetHeadValue_NoTrigger("cexpresscoid", PubFuncVoucher.ConvertToString(dt.Rows[0]["oid"]), ref errInfo);
                            }
                            else
                            {
                                EBCtrl.SetHeadValue_NoTrigger("cexpresscoid", "", ref errInfo);
                            }
                        }
                        if (refId == "ec_allshopref")
                        {
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                EBCtrl.SetHeadValue_NoTrigger("cShopID", PubFuncVoucher.ConvertToString(dt.Rows[0]["id"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("Shop_Code", PubFuncVoucher.ConvertToString(dt.Rows[0]["code"]), ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("Shop_Name", PubFuncVoucher.ConvertToString(dt.Rows[0]["name"]), ref errInfo);

                            }
                            else
                            {
                                EBCtrl.SetHeadValue_NoTrigger("cShopID", "", ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("Shop_Code", "", ref errInfo);
                                EBCtrl.SetHeadValue_NoTrigger("Shop_Name", "", ref errInfo);
                            }
                        }
                        // The field name is matched case-insensitively when it contains both
                        // "customitem" and "define". Without JsonStr the result's name column is
                        // written. With JsonStr, the first of id, name and code found in the
                        // result is written, and a result holding none of them leaves the field
                        // unchanged.
                        if (fieldname.ToLower().Contains("customitem") && fieldname.ToLower().Contains("define"))
                        {
                            if (string.IsNullOrEmpty(jsonStr))
                            {
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, PubFuncVoucher.ConvertToString(dt.Rows[0]["name"]), ref errInfo);

                                }
                                else
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, "", ref errInfo);
                                }
                            }
                            else
                            {
                                if (dt != null && dt.Rows.Count > 0)
                                {
                                    if (dt.Columns.Contains("id"))
                                    {
                                        EBCtrl.SetHeadValue_NoTrigger(fieldname, PubFuncVoucher.ConvertToString(dt.Rows[0]["id"]), ref errInfo);
                                    }
                                    else if (dt.Columns.Contains("name"))
                                    {
                                        EBCtrl.SetHeadValue_NoTrigger(fieldname, PubFuncVoucher.ConvertToString(dt.Rows[0]["name"]), ref errInfo);
                                    }
                                    else if (dt.Columns.Contains("code"))
                                    {
                                        EBCtrl.SetHeadValue_NoTrigger(fieldname, PubFuncVoucher.ConvertToString(dt.Rows[0]["code"]), ref errInfo);
                                    }
                                }
                                else
                                {
                                    EBCtrl.SetHeadValue_NoTrigger(fieldname, "", ref errInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Body fills run only for the item lookups and the ref_cfree lookups. Any
                        // other refId changes no body value, whether the result has rows or not.
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (refId == "ref_itemnopto" || refId == "ref_item")
                            {
                                // An item pick writes three body cells of the same row: OID into
                                // num_iid, plus the item code and name.
                                EBCtrl.SetBodyValue_NoTrigger(row, "num_iid", PubFuncVoucher.ConvertToString(dt.Rows[0]["OID"]), ref errInfo);
                                EBCtrl.SetBodyValue_NoTrigger(row, "citemcode", PubFuncVoucher.ConvertToString(dt.Rows[0]["cItemCode"]), ref errInfo);
                                EBCtrl.SetBodyValue_NoTrigger(row, "citemname", PubFuncVoucher.ConvertToString(dt.Rows[0]["cItemName"]), ref errInfo);
                            }
                            else if (refId.StartsWith("ref_cfree"))//ref_cfreedefine1,ref_cfreedefine2,ref_cfreedefine3,ref_cfreedefine4
                            {
                                // A ref_cfree pick writes the cvalue column into the body cell of
                                // whichever field opened the lookup.
                                EBCtrl.SetBodyValue_NoTrigger(row, fieldname, PubFuncVoucher.ConvertToString(dt.Rows[0]["cvalue"]), ref errInfo);
                            }
                        }
                        else
                        {
                            if (refId == "ref_itemnopto" || refId == "ref_item")
                            {
                                // An empty item pick blanks all three cells together, so num_iid,
                                // code and name never keep values from different items.
                                EBCtrl.SetBodyValue_NoTrigger(row, "num_iid", "", ref errInfo);
                                EBCtrl.SetBodyValue_NoTrigger(row, "citemcode", "", ref errInfo);
                                EBCtrl.SetBodyValue_NoTrigger(row, "citemname", "", ref errInfo);
                            }
                            else if (refId.StartsWith("ref_cfree"))//ref_cfreedefine1,ref_cfreedefine2,ref_cfreedefine3,ref_cfreedefine4
                            {
                                EBCtrl.SetBodyValue_NoTrigger(row, fieldname, "", ref errInfo);
                            }
                        }
                    }
                }

                // All setter messages gathered during the fill appear in one box, shown only after
                // every field has been written.
                if (errInfo != "")
                {
                    PubFuncVoucher.MsgBox(errInfo);
                }
                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("单据参照返回数据集 结束  bHeader = " + bHeader.ToString() + "   row = " + row + " fieldName = " + fieldname + " fieldValue = " + fieldvalue);
            }
            catch (Exception er)
            {
                // Message and stack trace go to the log, and only the message is shown to the
                // user.
                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogErr("ERR:e.Message = " + er.Message + " e.StackTrace = " + er.StackTrace);
                SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg(er.Message, SelsaRo.U8.OrderCenter.CommonCls.DevTips.MsgType.ERR);
            }

        }
        #endregion

        #region 刷新表头价格相关
        /// <summary>
        /// GetHeadData fills the money and quantity totals by ref, called with -1 and empty names.
        /// GetHeadWeight and GetHeadTaxFee are called with -1 and 0. Each total is written with
        /// "#0.00", so 3.5 becomes "3.50" and 0 becomes "0.00".
        /// </summary>
        private void ReSetHeadValue()
        {
            double total_num = 0;
            double total_fee = 0;
            double payment = 0;
            double discount_fee = 0;
            double adjust_fee = 0;
            double post_fee = 0;
            double order_tax_fee = 0;
            double iweight = 0;

            // All locals start at 0, so any total the call leaves alone is written as "0.00".
            GetHeadData(-1, "", "", ref total_num, ref total_fee, ref payment, ref discount_fee, ref adjust_fee, ref post_fee, ref order_tax_fee);

            EBCtrl.SetHeadValue_NoTrigger("total_fee", total_fee.ToString("#0.00"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("payment", payment.ToString("#0.00"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("total_num", total_num.ToString("#0.00"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("discount_fee", discount_fee.ToString("#0.00"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("adjust_fee", adjust_fee.ToString("#0.00"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("post_fee", post_fee.ToString("#0.00"), ref errInfo);
            GetHeadWeight(-1, 0, ref iweight);
            // order_tax_fee is written only after GetHeadTaxFee has had it by ref, so the header
            // shows what that call leaves, not necessarily what GetHeadData produced.
            GetHeadTaxFee(-1, 0, ref order_tax_fee);
            EBCtrl.SetHeadValue_NoTrigger("iweight", iweight.ToString("#0.00"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("order_tax_fee", order_tax_fee.ToString("#0.00"), ref errInfo);
        }
        #endregion

        #region 其它方法
        /// <summary>
        /// 获取现存量
        /// </summary>
        private void btn_GetAvaQty_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Shows stock for the current voucher in a web page. Vouchers with status finapprove
            // or shipconfirm are refused with a notice. An id of "0" returns silently.
            try
            {
                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmVoucher 获取现存量 Begin");

                if (EBCtrl.GetHeadValue("sys_Status").ToString() == "finapprove" || EBCtrl.GetHeadValue("sys_Status").ToString() == "shipconfirm")
                {
                    SelsaRo.U8.OrderCenter.CommonCls.DevTips.ShowMsg("请选择未审数据查看存量！", SelsaRo.U8.OrderCenter.CommonCls.DevTips.MsgType.INFO);
                    return;
                }
                string id = EBCtrl.GetHeadValue("id");
                if (id == "0") return;
                string ts = EBCtrl.GetHeadValue("pubts");
                Dictionary<string, string> dicHead = new Dictionary<string, string>();
                dicHead.Add(id, ts);
                string guid = id;
                string guidnew = string.Empty;
                // Format "N" gives 32 hex digits with no hyphens. A fresh value per click keeps
                // each page opening apart from earlier ones.
                guidnew = Guid.NewGuid().ToString("N");
                // The page below receives only guidnew, so the voucher id reaches it only through
                // this cache entry, which must be written before the page opens.
                PubFuncYH.PostWriteCache(guid, guidnew);

                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("guidnew", guidnew);
                CommonMethod.InvokeWebFrom invokeWeb = new CommonMethod.InvokeWebFrom("查看存量", "/meta/voucherlist/ec_stockanalysisExtend", param);
                invokeWeb.ShowWebFrom();
                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmVoucher 获取现存量 End");
            }
            catch (Exception er)
            {
                // Failures are logged at info level and shown in a message box, so a failed cache
                // write or page open does not escape the click handler.
                SelsaRo.U8.OrderCenter.VoucherControl.Logger.LogInfo("FrmVoucher 获取现存量 Err:" + er.Message);
                SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.MsgBox(er.Message);
            }
        }

        /// <summary>
        /// Reads one column of every row as T through DataRowExtensions.Field&lt;T&gt;. An empty
        /// table gives an empty list. A type that does not fit the stored value throws
        /// InvalidCastException, and DBNull gives null for reference or nullable T.
        /// </summary>
        public List<T> GetColumnValues<T>(DataTable dtSource, string filedName)
        {
            return dtSource.AsEnumerable().Select(r => r.Field<T>(filedName)).ToList();
        }
        /// <summary>
        /// 操作单据保存前检查
        /// </summary>
        void Frm_eventSaveCheck(EnumListType listType, DataView dv, string strParaXML, ref bool bSuccess)
        {

        }

        private void Frm_eventSaveClicked(string saveJson, string strFilter, string strParaXML, ref bool bSuccess)
        {

        }
        /// <summary>
        /// Opens the column template editor only after the save prompt allows it. For an SO card,
        /// the header's sys_Status chooses whose template is edited: unapprove picks SA and also
        /// switches the voucher to state 添加, bizapprove picks SM, finapprove picks SI, and
        /// shipconfirm picks SO. Any other status keeps the current _biinum.
        /// </summary>
        private void btn_ColSet_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (SaveBeforeRefresh())
            {
                if (cardType == enumCardType.SO)
                {
                    string soStatusCol = "sys_Status";
                    string soStatusValue = string.Empty;
                    if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(soStatusCol))
                    {
                        // The status is read from dtHeadData row 0 and only when that table has
                        // rows and the column, so a new or empty voucher keeps the card's own bill
                        // number.
                        if (dtHeadData.Rows[0][soStatusCol] != null)
                        {
                            soStatusValue = dtHeadData.Rows[0][soStatusCol].ToString();
                            if (soStatusValue == "unapprove")//0未生效基线
                            {
                                _biinum = ConstClass.GetVoucherBillnum(enumCardType.SA);
                                SetVoucherState(EBVoucherState.添加);
                            }
                            else if (soStatusValue == "bizapprove")//发货单
                            {
                                _biinum = ConstClass.GetVoucherBillnum(enumCardType.SM);
                            }
                            else if (soStatusValue == "finapprove")//发票单
                            {
                                _biinum = ConstClass.GetVoucherBillnum(enumCardType.SI);
                            }
                            else if (soStatusValue == "shipconfirm")//已发货
                            {
                                _biinum = ConstClass.GetVoucherBillnum(enumCardType.SO);
                            }
                        }
                    }
                }
                ConstClass.IsRefundCol = false;
                // FrmTemplateSet takes the status-based number when it is built. The line after
                // restores _biinum from _cardType, so the rest of the form goes back to its own
                // number while the editor keeps the one it was given.
                FrmTemplateSet ColSet = new FrmTemplateSet(_biinum);
                ColSet.EventSaveRefreshCol += new FrmTemplateSet.SaveRefreshCol(FrmOnEventSaveRefreshCol);
                _biinum = ConstClass.GetVoucherBillnum(_cardType);
                ColSet.ShowDialog();
            }
        }

        /// <summary>
        /// Forwards the template editor's save to EventSaveColRefresfVoucher with m_autoid, and
        /// does nothing when no handler is attached.
        /// </summary>
        private void FrmOnEventSaveRefreshCol()
        {
            if (EventSaveColRefresfVoucher != null)
            {
                EventSaveColRefresfVoucher(m_autoid);
            }
        }
        private void btn_Exit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.Close();
        }


        #endregion

        #region 关闭或刷新当前窗口前检测
        /// <summary>
        /// Asks whether to save before the window closes. The return value tells the caller whether
        /// closing may go on: Cancel returns false. Yes returns true and sets bclosed only when the
        /// save succeeds, and returns false when it fails. No returns true and leaves bclosed
        /// false.
        /// </summary>
        private bool SaveBeforeClose()
        {
            bool ret = true;
            // With no pending changes, or when bHasAuth is false, no prompt appears and closing
            // goes on with bclosed set. A dialog result other than Yes, No or Cancel also leaves
            // ret true.
            if (DataIsChange() && bHasAuth)
            {
                DialogResult res = DevTips.ShowMsg("是否保存当前单据？", "电商管理", DevTips.MsgType.YESNO);
                if (res == DialogResult.Yes)
                {
                    if (SaveVoucher())
                    {
                        ret = true;
                        bclosed = true;//设置为true后，this.DataIsChange()方法会返回false
                    }
                    else
                    {
                        ret = false;
                    }
                }
                else if (res == DialogResult.No)
                {
                    ret = true;
                    bclosed = false;
                }
                else if (res == DialogResult.Cancel)
                {
                    bclosed = false;
                    ret = false;
                }
            }
            else
            {
                ret = true;
                bclosed = true;
            }

            return ret;
        }

        /// <summary>
        /// Uses the same prompt and results as SaveBeforeClose but never touches bclosed, so later
        /// change checks keep working after a refresh. btn_ColSet_ItemClick opens its editor only
        /// when this returns true.
        /// </summary>
        private bool SaveBeforeRefresh()
        {
            bool ret = true;
            if (DataIsChange() && bHasAuth)
            {
                DialogResult res = DevTips.ShowMsg("是否保存当前单据？", "电商管理", DevTips.MsgType.YESNO);
                if (res == DialogResult.Yes)
                {
                    if (SaveVoucher())
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }

                }
                else if (res == DialogResult.No)
                {
                    ret = true;
                }
                else if (res == DialogResult.Cancel)
                {
                    ret = false;
                }
            }
            else
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Reports pending edits when DataTable.GetChanges returns a non-null table for the header
        /// or body, which happens when any row is added, modified or deleted. A set bclosed flag or
        /// a missing table counts as no change.
        /// </summary>
        private bool DataIsChange()
        {
            if (bclosed)
            {
                return false;
            }
            if (EBCtrl.GetHeadTable() == null || EBCtrl.GetBodyTable() == null)
                return false;
            // The change check reads the tables only after EBCtrl.ProtectUnLoad has run on them.
            EBCtrl.ProtectUnLoad();

            return (EBCtrl.GetHeadTable().GetChanges() != null) || (EBCtrl.GetBodyTable().GetChanges() != null);
        }
        #endregion

        #region 快捷键
        /// <summary>
        /// Alt+A adds a body line and passes its index to ProcessAfterAddLine. Alt+D deletes a line
        /// unless only one row is left, so the body never drops to zero rows this way.
        /// </summary>
        private void FrmVoucher_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && e.KeyCode == Keys.A)
            {
                int rowIndex = EBCtrl.AddLine();
                ProcessAfterAddLine(rowIndex);
            }
            if (e.Alt && e.KeyCode == Keys.D)
            {
                if (EBCtrl.GetRowsCount() == 1)
                {
                    DevTips.ShowMsg("至少应保留一行表体。", DevTips.MsgType.ERR);
                }
                else
                    EBCtrl.DelLine();
            }
        }
        #endregion

        #region 提取发货地
        /// <summary>
        /// Trims textEdit1, converts full-width characters with ToDBC and posts the text to
        /// resolutionService. Combo index 0 sends dataType only_address, index 1 sends no
        /// parameters and index 2 sends jd_address. Any other index leaves ret empty, which fails
        /// the "200" test and shows an empty notice.
        /// </summary>
        private void btnTiQuInfo_Click(object sender, EventArgs e)
        {
            string content = textEdit1.Text;
            content = content.Trim();
            if (string.IsNullOrEmpty(content))
            {
                DevTips.ShowMsg("解析的内容为空,请输入！", DevTips.MsgType.INFO);
            }
            else
            {
                string ret = string.Empty;
                if (comboBoxEdit1.SelectedIndex == 0)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("dataType", "only_address");

                    ret = PubFuncYH.PostResolutionService(ToDBC(content), "resolutionService", param);
                }
                else if (comboBoxEdit1.SelectedIndex == 1)
                {
                    ret = PubFuncYH.PostResolutionService(ToDBC(content), "resolutionService", null);
                }
                else if (comboBoxEdit1.SelectedIndex == 2)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("dataType", "jd_address");

                    ret = PubFuncYH.PostResolutionService(ToDBC(content), "resolutionService", param);
                }
                // Success is a substring test on the raw reply, so any reply text containing "200"
                // is parsed as ResultMsg. The receiver fields are filled only when the reply also
                // mentions provinceId and name; the inner message is then parsed as AddressMatch.
                if (ret.Contains("200"))
                {
                    ResultMsg res = JsonConvert.DeserializeObject<ResultMsg>(ret);

                    if (ret.Contains("provinceId") && ret.Contains("name"))
                    {
                        CommonCls.Model.AddressMatch addressMatch = JsonConvert.DeserializeObject<CommonCls.Model.AddressMatch>(res.message);

                        EBCtrl.SetHeadValue_NoTrigger("receiver_name", addressMatch.name, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_mobile", addressMatch.mobile, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_phone", addressMatch.telephone, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_state", addressMatch.province, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("cstateid", addressMatch.provinceId, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_city", addressMatch.city, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("ccityid", addressMatch.cityId, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_district", addressMatch.district, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("cdistrictid", addressMatch.districtId, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_address", addressMatch.detailAddress, ref errInfo);
                        EBCtrl.SetHeadValue_NoTrigger("receiver_zip", addressMatch.postalcode, ref errInfo);
                    }
                    else
                    {
                        // A successful reply without address parts shows its message instead of
                        // changing any field.
                        DevTips.ShowMsg(res.message, DevTips.MsgType.INFO);
                    }
                }
                else
                {
                    // Replies without "200" are shown verbatim, including the empty string when no
                    // request was sent.
                    DevTips.ShowMsg(ret, DevTips.MsgType.INFO);
                }
            }
        }

        /// <summary>
        /// 全角转半角方法
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public string ToDBC(string input)
        {
            // Works on a copy of the characters and returns a new string. A null input throws at
            // ToCharArray.
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // Code 12288 becomes a plain space (32) and skips the range test.
                if (c[i] == 12288)//目标字符
                {
                    c[i] = (char)32;
                    continue;
                }
                // Codes 65281 to 65374 move down by 65248, so 65313 becomes 65; every other
                // character is left as it is.
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

        #endregion

        /// <summary>
        /// Disposes the designer's components container only when called from Dispose, not from a
        /// finalizer, then lets the base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
