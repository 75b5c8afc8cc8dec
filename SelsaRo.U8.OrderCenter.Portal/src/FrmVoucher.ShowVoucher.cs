/*
 * Builds, configures and shows the order voucher card inside the EBCtrl voucher control. Each show
 * path runs GetTemplateData before GetModelTemplateData, adjusts the head and body field
 * templates, then passes templates and data to EBCtrl and calls ShowVoucher, in that order. Field
 * templates come from XML cache files keyed by the bill number in _biinum, and are fetched from
 * the order service when the cache is empty. The head and body tables, the templates, _biinum and
 * errInfo are form fields shared by all these methods, so each step reads what the previous one
 * left behind.
 */
using System;
using System.Data;

using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Diagnostics;
using SelsaRo.U8.OrderCenter.CommonCls;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.Portal.OmsVoucher;
using SelsaRo.U8.OrderCenter.Portal.Common;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : DevExpress.XtraEditors.XtraForm
    {
        #region 私有方法
        /// <summary>
        /// 是否是服务费行
        /// </summary>
        /// <param name="row">表体行号</param>
        /// <returns></returns>
        private bool IsServiceFeeRow(int row)
        {
            // Converts the row's goodtype cell with ConvertToInt16 and treats exactly 1 as a
            // service-fee row; for example 1 gives true, and 0 or 2 give false.
            if (SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToInt16(EBCtrl.GetBodyDataTableValue(row, "goodtype")) == 1) return true;
            return false;
        }
        private bool IsGiftRow(int row)
        {
            // Gift status comes straight from the row's isGift cell, converted with
            // ConvertToBoolean.
            if (SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToBoolean(EBCtrl.GetBodyDataTableValue(row, "isGift"))) return true;
            return false;
        }
        #endregion
        #region 窗体事件

        protected override void OnResize(EventArgs e)
        {
        }
        
        private void ResezeControl()
        {
            // The panel spans the full form width and starts at the bottom edge of the ribbon. Its
            // height is the form height minus the ribbon's bottom edge minus 50; for example, a
            // form 800 high with the ribbon at top 0 and 150 high gives a panel 600 high at top
            // 150.
            EBPanel.Width = Width;
            EBPanel.Height = Height - EB_RibbonControl.Top - EB_RibbonControl.Height - 50;
            EBPanel.Left = 0;
            EBPanel.Top = EB_RibbonControl.Top + EB_RibbonControl.Height;

            EBCtrl.Width = EBPanel.Width;
            // The voucher control fills the panel's width but is 60 shorter; with the 600-high
            // panel above it would be 540 high, placed at the panel's origin.
            EBCtrl.Height = EBPanel.Height-60;
            EBCtrl.Left = 0;
            EBCtrl.Top = 0;
        }

        private void ShowVoucherAdd()
        {
            try
            {
                // Templates are loaded first because GetModelTemplateData, called below, tests
                // dtHeadTemplate.
                GetTemplateData();

                // A missing or row-less head or body table is replaced with a new table that has
                // no columns, so a new voucher starts from empty data.
                if (dtHeadData == null || dtHeadData.Rows.Count == 0)
                    dtHeadData = new System.Data.DataTable();
                if (dtBodyData == null || dtBodyData.Rows.Count == 0)
                    dtBodyData = new System.Data.DataTable();

                // The head data needs exactly one row carrying the trade code, so the control has
                // a row to bind the header fields to.
                dtHeadData.Columns.Add("cTradeCode", typeof(string));;

                System.Data.DataRow drNew = dtHeadData.NewRow();
                drNew["cTradeCode"] = CTradeCode;

                dtHeadData.Rows.Add(drNew);

                PubFuncList.LogInfo("FrmVoucher ShowVoucher After GetDataTable");
                //根据EB信息替换模板信息
                GetModelTemplateData();
                // Templates must be handed to the control before data and before ShowVoucher,
                // which renders what both calls supplied.
                EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherTemplateInfo");
                //数据
                EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherDataInfo");
                EBCtrl.ShowVoucher();
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After  EBCtrl.ShowVoucher");
                PubFuncList.LogInfo("FrmVoucher ShowVoucher End");

                // Defaults are written after ShowVoucher so they land in the displayed header. The
                // NoTrigger setter is used so field-change handlers do not run for these defaults.
                SetHeadDefValueForAddNew();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ";\r\n" + ex.StackTrace);
            }
        }
        private void SetHeadDefValueForAddNew()
        {
            // Each setter reports problems through the shared errInfo field, which this method
            // does not inspect. Both cTradeCode and tid receive the same trade code.
            EBCtrl.SetHeadValue_NoTrigger("cTradeCode", CTradeCode, ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("tid", CTradeCode, ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("is_sh_ship", "0", ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("status", "buyers_have_paid", ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("type", "4-在线支付", ref errInfo);
            // pay_time and created both take the current local time, formatted as year-month-day
            // and 24-hour time, so a new order is stamped as paid at the moment it is opened.
            EBCtrl.SetHeadValue_NoTrigger("pay_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("cShipMode", "EnterpriseDeliver", ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("receiver_country", "中国", ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("isInvoice", "0", ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("iinvoicetype", "1", ref errInfo);
            EBCtrl.SetHeadValue_NoTrigger("doctype", "0", ref errInfo);
        }
        /// <summary>
        /// Opens a new voucher built from an existing trade. Unlike ShowVoucherAdd, it keeps any
        /// body rows already loaded and refreshes stock for them. Of the add-mode defaults it
        /// re-applies only pay_time and created.
        /// </summary>
        private void ShowVoucherAddRefTrade()
        {
            try
            {
                GetTemplateData();
                // When the head data already has a cTradeCode column, row 0 is overwritten, so the
                // table must already hold at least one row in that case.
                if (dtHeadData.Columns.Contains("cTradeCode"))
                {
                    dtHeadData.Rows[0]["cTradeCode"] = this.CTradeCode;
                }
                else
                {
                    if (dtHeadData == null || dtHeadData.Rows.Count == 0)
                        dtHeadData = new System.Data.DataTable();
                    if (dtBodyData == null || dtBodyData.Rows.Count == 0)
                        dtBodyData = new System.Data.DataTable();

                    dtHeadData.Columns.Add("cTradeCode", typeof(string));;

                    System.Data.DataRow drNew = dtHeadData.NewRow();
                    drNew["cTradeCode"] = CTradeCode;

                    dtHeadData.Rows.Add(drNew);
                }

                PubFuncList.LogInfo("FrmVoucher ShowVoucher After GetDataTable");
                //根据EB信息替换模板信息
                GetModelTemplateData();
                EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherTemplateInfo");
                //数据
                EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherDataInfo");

                EBCtrl.ShowVoucher();

                // After the voucher is shown, each body row index is passed to the stock-refresh
                // handler with the cWhCode field and "0". The control must already hold the rows,
                // which is why this loop follows ShowVoucher.
                if (dtBodyData.Rows.Count > 0)
                {
                    for (int i = 0; i < dtBodyData.Rows.Count; i++)
                    {
                        EBCtrl_eventStockRershHandle(i, "cWhCode", "0");
                    }
                }
                
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After  EBCtrl.ShowVoucher");
                PubFuncList.LogInfo("FrmVoucher ShowVoucher End");

                EBCtrl.SetHeadValue_NoTrigger("pay_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ref errInfo);
                EBCtrl.SetHeadValue_NoTrigger("created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ref errInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + ";\r\n" + ex.StackTrace);
            }
        }
        private void ShowVoucher()
        {
            try
            {
                // Loads an existing order for editing. The service returns JSON whose "data" table
                // becomes the head and whose "tradeorderDetail" table becomes the body.
                string strJson = PubFuncYH.OmsGetHeadAndBodyData(this._autoid, this._biinum, "edit");
                System.Data.DataSet ds = new DataSet();
                ds = JsonHelper.GetJsonToDataSet(strJson);
                dtHeadData = ds.Tables["data"];
                dtBodyData = ds.Tables["tradeorderDetail"];

                // _biinum is recomputed before GetTemplateData because the template cache key and
                // the service request are both built from it.
                this._biinum = ConstClass.GetVoucherBillnum(_cardType);
                // For the ship-confirm card, the template follows the order's sys_Status in head
                // row 0. "unapprove" maps to the Init bill and also calls IsHold_setVoucherState;
                // "bizapprove" maps to Biz, "finapprove" to Fin and "shipconfirm" to ShipConfirm.
                // Any other status keeps the ship-confirm bill number set on the line above.
                if (cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.ShipConfirm)
                {
                    string state = "sys_Status";
                    string status = string.Empty;
                    if (dtHeadData!=null &&  dtHeadData.Rows.Count > 0
                        && dtHeadData.Columns.Contains(state))
                    {
                        if (dtHeadData.Rows[0][state]!=null)
                        {
                            status = dtHeadData.Rows[0][state].ToString();
                            if (status == "unapprove")
                            {
                                _biinum = ConstClass.GetVoucherBillnum(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Init);
                                IsHold_setVoucherState();
                            }
                            else if (status == "bizapprove")
                            {
                                _biinum = ConstClass.GetVoucherBillnum(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Biz);
                            }
                            else if (status == "finapprove")
                            {
                                _biinum = ConstClass.GetVoucherBillnum(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Fin);
                            }
                            else if (status == "shipconfirm")
                            {
                                _biinum = ConstClass.GetVoucherBillnum(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.ShipConfirm);
                            }
                        }
                    }
                }
                
                
                //获取单据模板
                GetTemplateData();
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After GetDataTable");
                //根据EB信息替换模板信息
                GetModelTemplateData();
                // These canmodify edits change dtHeadTemplate, dtModelHeadTemplate and
                // dtBodyTemplate before SetVoucherTemplateInfo is called, so the control receives
                // the unlocked fields.
                if (_cardType==SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Init)
                {
                    // Only when some head row has srctype '3' does the status field become
                    // editable, in both the head template and the model head template.
                    if (dtHeadData.Select("srctype='3'")!=null && dtHeadData.Select("srctype='3'").Length>0)
                    {
                        //这起来的订单状态需设置成可修改
                        if (dtHeadTemplate.Select("fieldname='status'") != null && dtHeadTemplate.Select("fieldname='status'").Length > 0)
                        {
                            DataRow dr = dtHeadTemplate.Select("fieldname='status'")[0];
                            dr["canmodify"] = "True";
                        }
                        if (dtModelHeadTemplate.Select("fieldname='status'") != null && dtModelHeadTemplate.Select("fieldname='status'").Length > 0)
                        {
                            DataRow dr = dtModelHeadTemplate.Select("fieldname='status'")[0];
                            dr["canmodify"] = "True";
                        }
                    }
                    // Every head field whose name starts with tradeOrderCustomItem_define is made
                    // editable, whatever the order's source.
                    if (dtHeadTemplate.Select("fieldname like 'tradeOrderCustomItem_define%'") != null)
                    {
                        DataRow[] drS = dtHeadTemplate.Select("fieldname like 'tradeOrderCustomItem_define%'");
                        foreach (DataRow drs in drS)
                        {
                            drs["canmodify"] = "True";
                        }
                    }

                    if (dtBodyTemplate.Select("fieldname='goodtype'") != null && dtBodyTemplate.Select("fieldname='goodtype'").Length > 0)
                    {
                        DataRow dr = dtBodyTemplate.Select("fieldname='goodtype'")[0];
                        dr["canmodify"] = "True";
                    }


                }

                string state1 = "sys_Status";
                string status1 = string.Empty;
                // A second pass over the status, made for every card type, decides which fields
                // remain editable. For example, a "bizapprove" order switches the voucher to Edit
                // state and leaves only custom define fields open.
                if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(state1))
                {
                    status1 = dtHeadData.Rows[0][state1].ToString();
                    if (status1 == "bizapprove" || status1 == "shipconfirm")
                    {
                        SetVoucherState(SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherState.Edit);
                        ChangeModifyCustom();
                    }
                    // For the approval and ship-confirm cards on a "finapprove" order, custom
                    // fields are opened without locking any other field. The Biz card in the next
                    // check locks all non-custom fields instead.
                    if ((cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.BizApprove || cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.FinApprove || cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.ShipConfirm) && status1 == "finapprove")
                    {
                        changeModifyOnlyCustom();
                    }
                    if (cardType == SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.Biz && status1 == "finapprove")
                    {
                        ChangeModifyCustom();
                    }
                    // An unapproved order keeps the body goodtype field editable, as the Init card
                    // does above.
                    if (status1 == "unapprove")
                    {
                        if (dtBodyTemplate.Select("fieldname='goodtype'") != null && dtBodyTemplate.Select("fieldname='goodtype'").Length > 0)
                        {
                            DataRow dr = dtBodyTemplate.Select("fieldname='goodtype'")[0];
                            dr["canmodify"] = "True";
                        }
                    }
                }

                // Customer, department and salesman are locked once any head row has a non-empty
                // saleoutcode, isTradePosted '1' or isBlend '1'. Each column is tested before its
                // filter because DataTable.Select throws on an unknown column. For example, an
                // empty saleoutcode with isTradePosted '0' and no isBlend column leaves the three
                // fields editable.
                if ((dtHeadData.Columns.Contains("saleoutcode") &&
                    dtHeadData.Select("isnull(saleoutcode,'')<>''") != null &&
                    dtHeadData.Select("isnull(saleoutcode,'')<>''").Length > 0)
                    || (dtHeadData.Columns.Contains("isTradePosted") &&
                    dtHeadData.Select("isTradePosted='1'") != null &&
                    dtHeadData.Select("isTradePosted='1'").Length > 0)
                    || (dtHeadData.Columns.Contains("isBlend") &&
                    dtHeadData.Select("isBlend='1'") != null &&
                    dtHeadData.Select("isBlend='1'").Length > 0)
                    )
                {
                    // 已制单 已审核 已关闭   部分发货 全部发货   后  
                    changeModifySpecField("customer_name", false);
                    changeModifySpecField("department_name", false);
                    changeModifySpecField("salesman_name", false);
                }
                else
                {
                    changeModifySpecField("customer_name", true);
                    changeModifySpecField("department_name", true);
                    changeModifySpecField("salesman_name", true);
                }

                // The templates edited above are passed to the control here, followed by the data.
                EBCtrl.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherTemplateInfo");
                //数据
                EBCtrl.SetVoucherDataInfo(dtHeadData, dtBodyData, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherDataInfo");
                EBCtrl.ShowVoucher();

                // Each body row gets the same stock refresh for cWhCode as in
                // ShowVoucherAddRefTrade.
                if (dtBodyData.Rows.Count > 0)
                {
                    for (int i = 0; i < dtBodyData.Rows.Count; i++)
                    {
                        EBCtrl_eventStockRershHandle(i, "cWhCode", "0");
                    }
                }
                
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After  EBCtrl.ShowVoucher");
                PubFuncList.LogInfo("FrmVoucher ShowVoucher End");
            }
            catch (Exception e)
            {
                // The full stack trace goes only to the log; the rethrown exception carries just
                // the message.
                CommonMethod.WriteLogMsg.Write(e.Message + ";\r\n" + e.StackTrace);
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Locks the receiver name, phone and mobile fields. It edits EBCtrl.dtHeadTemplate, the
        /// control's table, not the form's dtHeadTemplate that the other methods edit.
        /// </summary>
        private void ChangeModify()
        {
            foreach (DataRow dr in EBCtrl.dtHeadTemplate.Rows)
            {
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "receiver_name")
                {
                    dr["canmodify"] = false;
                }
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "receiver_phone")
                {
                    dr["canmodify"] = false;
                }
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "receiver_mobile")
                {
                    dr["canmodify"] = false;
                }
            }
        }
        /// <summary>
        /// Head and body fields become editable only when the lower-cased field name contains
        /// "customitem_define", and every other field is locked. For example,
        /// "tradeOrderCustomItem_define1" is opened and "receiver_name" is locked. A DBNull name
        /// converts to an empty string and is locked.
        /// </summary>
        private void ChangeModifyCustom()
        {
            foreach (DataRow dr in dtHeadTemplate.Rows)
            {
                if (dr["fieldname"] != null 
                    && dr["fieldname"].ToString().ToLower().Contains("customitem_define"))
                {
                    dr["canmodify"] = true;
                }
                else
                {
                    dr["canmodify"] = false;
                }
            }

            foreach (DataRow dr in dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null
                    && dr["fieldname"].ToString().ToLower().Contains("customitem_define"))
                {
                    dr["canmodify"] = true;
                }
                else
                {
                    dr["canmodify"] = false;
                }
            }
        }

        /// <summary>
        /// Sets canmodify on the first head-template row whose fieldname exactly matches; the body
        /// template is not touched, and a name with no match changes nothing.
        /// </summary>
        private void changeModifySpecField(string strFieldName, bool bCanModify)
        {
            if (dtHeadTemplate.Select("fieldname='" + strFieldName + "'") != null && dtHeadTemplate.Select("fieldname='" + strFieldName + "'").Length > 0)
            {
                DataRow dr = dtHeadTemplate.Select("fieldname='" + strFieldName + "'")[0];
                dr["canmodify"] = bCanModify;
            }
        }
        /// <summary>
        /// Opens the same custom define fields as ChangeModifyCustom but leaves every other field's
        /// canmodify value unchanged.
        /// </summary>
        private void changeModifyOnlyCustom()
        {
            foreach (DataRow dr in dtHeadTemplate.Rows)
            {
                if (dr["fieldname"] != null
                    && dr["fieldname"].ToString().ToLower().Contains("customitem_define"))
                {
                    dr["canmodify"] = true;
                }
            }

            foreach (DataRow dr in dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null
                    && dr["fieldname"].ToString().ToLower().Contains("customitem_define"))
                {
                    dr["canmodify"] = true;
                }
            }
        }

        private void GetTemplateData()
        {
            // Head and body templates are cached as XML under the SelectFieldInfo folder, keyed by
            // _biinum. If either cache is empty, both are fetched again and rewritten.
            dtHeadTemplate = CardFormFunc.ReadXml("voucherHeadTemplate_" + _biinum, "\\SelectFieldInfo\\");
            dtBodyTemplate = CardFormFunc.ReadXml("voucherBodyTemplate_" + _biinum, "\\SelectFieldInfo\\");
            if (dtHeadTemplate.Rows.Count == 0 || dtBodyTemplate.Rows.Count == 0)
            {
                //获取表头表体模板
                var voucher = PubFuncYH.OmsGetViewRetrunJson(_biinum);
                // A response without the substring ":200" is treated as a failure, and its message
                // field is thrown as the exception text.
                if (!voucher.Contains(":200"))
                {
                    ResultMsg resultmsg = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMsg>(voucher);
                    throw new Exception(resultmsg.message);
                }

                VoucherMapData mapData = new VoucherMapData(voucher);
                dtHeadTemplate = mapData.GetVoucherEntity();
                // For the ec_tradeorder_add bill, the type and doctype fields get fixed
                // enumtypestring JSON maps of stored code to display label, such as "0" for an
                // ordinary order and "2" for a reissued order.
                if (_biinum == "ec_tradeorder_add")
                {
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='type'") != null && dtHeadTemplate.Select("fieldname='type'").Length > 0)
                    {
                        DataRow dr = dtHeadTemplate.Select("fieldname='type'")[0];
                        dr["enumtypestring"] = "{\"4-在线支付\":\"在线支付\",\"1-货到付款\":\"货到付款\",\"StorePayment\":\"门店支付\",\"OFCASH\":\"现金支付\"}";
                    }
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='doctype'") != null && dtHeadTemplate.Select("fieldname='doctype'").Length > 0)
                    {
                        DataRow dr = dtHeadTemplate.Select("fieldname='doctype'")[0];
                        dr["enumtypestring"] = "{\"0\":\"普通订单\",\"2\":\"补发订单\"}";
                    }
                }
                // Each table is named after its cache key before it is written, so the written
                // files match the names ReadXml is given.
                dtHeadTemplate.TableName = "voucherHeadTemplate_" + _biinum;
                dtBodyTemplate = mapData.GetVoucherBody();
                dtBodyTemplate.TableName = "voucherBodyTemplate_" + _biinum;

                CardFormFunc.WriteXml("voucherHeadTemplate_" + _biinum, "\\SelectFieldInfo\\", dtHeadTemplate);
                CardFormFunc.WriteXml("voucherBodyTemplate_" + _biinum, "\\SelectFieldInfo\\", dtBodyTemplate);
            }
            else
            {
                // Cached templates receive the same ec_tradeorder_add overrides on every load, so
                // both branches give the same head template.
                if (_biinum == "ec_tradeorder_add")
                {
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='type'") != null && dtHeadTemplate.Select("fieldname='type'").Length > 0)
                    {
                        DataRow dr = dtHeadTemplate.Select("fieldname='type'")[0];
                        dr["enumtypestring"] = "{\"4-在线支付\":\"在线支付\",\"1-货到付款\":\"货到付款\",\"StorePayment\":\"门店支付\",\"OFCASH\":\"现金支付\"}";
                    }
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='doctype'") != null && dtHeadTemplate.Select("fieldname='doctype'").Length > 0)
                    {
                        DataRow dr = dtHeadTemplate.Select("fieldname='doctype'")[0];
                        dr["enumtypestring"] = "{\"0\":\"普通订单\",\"2\":\"补发订单\"}";
                    }
                }
            }
        }
        private void GetModelTemplateData()
        {
            // Model templates follow the same cache-or-fetch pattern, using the view-and-model
            // service call. This response is not checked for a status code before it is mapped.
            dtModelHeadTemplate = CardFormFunc.ReadXml("voucherModelHeadTemplate_" + _biinum, "\\SelectFieldInfo\\");
            dtModelBodyTemplate = CardFormFunc.ReadXml("voucherModelBodyTemplate_" + _biinum, "\\SelectFieldInfo\\");
            if (dtModelHeadTemplate.Rows.Count == 0 || dtModelBodyTemplate.Rows.Count == 0)
            {
                //获取表头表体模板
                var str = PubFuncYH.OmsGetViewAndModelRetrunJson(_biinum);
                VoucherMapData mapData = new VoucherMapData(str);
                dtModelHeadTemplate = mapData.GetModelVoucherEntity();

                // The ec_tradeorder_add guards test dtHeadTemplate, so GetTemplateData must run
                // first. The type map is written to dtModelHeadTemplate and the doctype map to
                // dtHeadTemplate.
                if (_biinum == "ec_tradeorder_add")
                {
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='type'") != null && dtHeadTemplate.Select("fieldname='type'").Length > 0)
                    {
                        DataRow dr = dtModelHeadTemplate.Select("fieldname='type'")[0];
                        dr["enumtypestring"] = "{\"4-在线支付\":\"在线支付\",\"1-货到付款\":\"货到付款\",\"StorePayment\":\"门店支付\",\"OFCASH\":\"现金支付\"}";
                    }
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='doctype'") != null && dtHeadTemplate.Select("fieldname='doctype'").Length > 0)
                    {
                        DataRow dr = dtHeadTemplate.Select("fieldname='doctype'")[0];
                        dr["enumtypestring"] = "{\"0\":\"普通订单\",\"2\":\"补发订单\"}";
                    }
                }
                dtModelHeadTemplate.TableName = "voucherModelHeadTemplate_" + _biinum;
                dtModelBodyTemplate = mapData.GetModelVoucherBody();
                dtModelBodyTemplate.TableName = "voucherModelBodyTemplate_" + _biinum;

                CardFormFunc.WriteXml("voucherModelHeadTemplate_" + _biinum, "\\SelectFieldInfo\\", dtModelHeadTemplate);
                CardFormFunc.WriteXml("voucherModelBodyTemplate_" + _biinum, "\\SelectFieldInfo\\", dtModelBodyTemplate);
            }
            else
            {
                if (_biinum == "ec_tradeorder_add")
                {
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='type'") != null && dtHeadTemplate.Select("fieldname='type'").Length > 0)
                    {
                        DataRow dr = dtModelHeadTemplate.Select("fieldname='type'")[0];
                        dr["enumtypestring"] = "{\"4-在线支付\":\"在线支付\",\"1-货到付款\":\"货到付款\",\"StorePayment\":\"门店支付\",\"OFCASH\":\"现金支付\"}";
                    }
                    if (dtHeadTemplate.Columns.Contains("fieldname") && dtHeadTemplate.Select("fieldname='doctype'") != null && dtHeadTemplate.Select("fieldname='doctype'").Length > 0)
                    {
                        DataRow dr = dtHeadTemplate.Select("fieldname='doctype'")[0];
                        dr["enumtypestring"] = "{\"0\":\"普通订单\",\"2\":\"补发订单\"}";
                    }
                }
            }
        }

        /// <summary>
        /// Validates the order-time text. An empty value shows a "cannot be empty" warning, and
        /// text that Convert.ToDateTime rejects under the current culture, such as "abc", shows an
        /// "invalid" warning. Both return false.
        /// </summary>
        private bool IsDate(string date)
        {
            try
            {
                if (string.IsNullOrEmpty(date))
                {
                    DevTips.ShowMsg("下单时间不能为空！", DevTips.MsgType.warning);
                    
                    return false;
                }
                System.DateTime chk = System.Convert.ToDateTime(date);
                return true;
            }
            catch (System.Exception)
            {
                DevTips.ShowMsg("下单时间不合法！", DevTips.MsgType.warning);
                return false;
            }
        }
        /// <summary>
        /// The argument must not be null, since Trim is called on it first. After trimming, '-',
        /// '+' and '*' are stripped and the rest must be all digits. For example, "+86-138" becomes
        /// "86138" and passes, "138 0000" fails on its inner space, and blank input becomes "",
        /// which the pattern also accepts.
        /// </summary>
        public bool IsHandset(string str_handset)
        {
            str_handset = str_handset.Trim();
            str_handset = str_handset.Replace("-", "");
            str_handset = str_handset.Replace("+", "");
            str_handset = str_handset.Replace("*", "");
            return System.Text.RegularExpressions.Regex.IsMatch(str_handset, @"^[0-9]*$");
        }

        #endregion
    }
}
