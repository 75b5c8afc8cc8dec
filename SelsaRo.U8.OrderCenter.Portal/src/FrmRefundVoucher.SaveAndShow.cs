/*
 * Loads a refund voucher into the voucher control and checks it before saving. It also sets which
 * head and body fields can be edited and which toolbar buttons show or work, and passes the
 * voucher's JSON to save handlers. ShowVouch reads the templates and data, changes canmodify flags
 * in the template tables based on the head's srctype, audit state and match flags, passes
 * everything to the control, and ends with permission-based button states. SaveCheck holds the
 * pre-save validation rules. SaveVoucher and SaveJson serialize the control's data and raise the
 * save events. Editability is shared state: each helper overwrites the canmodify column of
 * template rows, so a later call wins over an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 退款单维护
    /// </summary>
    public partial class FrmRefundVoucher : FrmVoucherBase
    {
        /// <summary>
        /// 退款单特殊情况下，修改部分字段可编辑。
        /// </summary>
        /// <param name="strFieldName">字段名称</param>
        /// <param name="bCanModify">是否可编辑</param>
        private void changeModifySpecField(string strFieldName, bool bCanModify)
        {
            // The filter text is built by string concatenation, so the field name is inserted into
            // the filter exactly as given. When several template rows share the name, only the
            // first one is changed. When no row matches, nothing happens.
            if (this.dtHeadTemplate.Select("fieldname='" + strFieldName + "'") != null && this.dtHeadTemplate.Select("fieldname='" + strFieldName + "'").Length > 0)
            {
                DataRow dr = this.dtHeadTemplate.Select("fieldname='" + strFieldName + "'")[0];
                // Only the template row changes here. The effect appears once the control renders
                // from this template, which in ShowVouch happens later in Voucher.ShowVoucher.
                dr["canmodify"] = bCanModify;
            }
        }

        #region Override from EB_VoucherBase
        /// <summary>
        /// Writes the rows returned by a multi-line reference lookup into body lines, starting at
        /// the given row. The first returned row fills that row. Each later row appends a new line,
        /// or the loop stops after the first row when bOnlyFirstLine is set. For example, three
        /// returned rows with bOnlyFirstLine false fill the given row and add two new lines. Values
        /// are written without triggering field events.
        /// </summary>
        protected override void FillBodyAfterReferMultiLine(Int32 row, String fieldname, DataTable dtReturn, Dictionary<String, String> returFields, Boolean bOnlyFirstLine)
        {
            try
            {
                // iReferRow moves to each newly added line. The original row index is still used
                // at the end to write back the referenced field.
                Int32 iReferRow = row;

                // Holds the value of the referenced field taken from the first returned row. It
                // stays empty if that field has no mapping column in the result.
                String sReferField = "";

                if (dtReturn == null)//没命中--清空，明细参照处理，只清除参照字段，其他不变
                {
                    // On a miss, only the mapped template fields of the current row are blanked.
                    // Other cells on the line keep their values.
                    foreach (String sTempletField in returFields.Keys)
                    {
                        Voucher.SetBodyValue_NoTrigger(iReferRow, sTempletField, "", ref errInfo);//清空赋值
                    }
                }
                else//命中处理
                {
                    for (Int32 i = 0; i <= dtReturn.Rows.Count - 1; i++)
                    {
                        if (i > 0)
                        {
                            if (bOnlyFirstLine)
                            {
                                break;
                            }
                            else
                            {
                                // New lines get the same post-add processing as manually added
                                // lines before any values are written into them.
                                iReferRow = Voucher.AddLine();
                                ProcessAfterAddLine(iReferRow);
                            }
                        }
                        foreach (String sTempletField in returFields.Keys)
                        {
                            //field名应该是模板的field名,而回写表的列名应该是returnFields Map的Value名
                            //主表list[0]对应表体DataRow[row]
                            if (!dtReturn.Columns.Contains(returFields[sTempletField]))
                                continue;
                            // Only the first returned row supplies the value of the field the user
                            // referenced from.
                            if (i == 0 && sTempletField == fieldname)
                                sReferField = dtReturn.Rows[i][returFields[fieldname].ToString()].ToString();

                            // A returned citemid value is written into the citemoid body field,
                            // not into a field named citemid.
                            if (sTempletField == "citemid")
                            {
                                Voucher.SetBodyValue_NoTrigger(iReferRow, "citemoid", dtReturn.Rows[i][returFields[sTempletField].ToString()], ref errInfo);
                            }
                            else
                            {
                                Voucher.SetBodyValue_NoTrigger(iReferRow, sTempletField, dtReturn.Rows[i][returFields[sTempletField].ToString()], ref errInfo);
                            }
                        }
                    }

                    // Runs after all lines are filled, so the referenced field on the original row
                    // ends up with the first row's value. If dtReturn has no rows or the field has
                    // no usable mapping, it is set to an empty string.
                    Voucher.SetBodyValue_NoTrigger(row, fieldname, sReferField, ref errInfo);//参照赋值
                }
            }
            catch (Exception ex2)
            {
                // Failures are logged with message and stack trace and then passed on to the
                // caller.
                Logger.LogErr("ERR: e2.Message = " + ex2.Message + " e2.StackTrace = " + ex2.StackTrace);
                throw ex2;
            }
        }

        /// <summary>
        /// 保存前检验数据
        /// </summary>
        /// <returns></returns>
        protected override bool SaveCheck()
        {
            // The head checks run first and stop at the first failure. Each failure shows a tip
            // and returns false, so save is refused.
            if (Voucher.GetHeadValue("cshopcode") == "" || Voucher.GetHeadValue("cshopname") == "")
            {
                ShowInformation("店铺不能为空");
                return false;
            }
            if (Voucher.GetHeadValue("tid") == "")
            {
                ShowInformation("交易编号不能为空。");
                return false;
            }

            // An empty body is rejected before any line-level checks run.
            if (Voucher.GetRowsCount() == 0)
            {
                ShowInformation("退款单表体不能为空。");
                return false;
            }
            else
            {
                // This check applies only to vouchers whose docstatus is "1". It looks at the
                // distinct ship codes of the platform trade for this shop and trade id.
                if (Voucher.GetHeadValue("docstatus") == "1")
                {
                    // Empty codes are turned into '' and sorted first. So row 0 is empty only when
                    // some trade line has no ship code.
                    string strSql = "select distinct isnull(cShipCode,'') as cShipCode from EB_Trade where cshopid = '" + SqlEscape(Voucher.GetHeadValue("cshopid")) + "' and tid = '" + SqlEscape(Voucher.GetHeadValue("tid")) + "' order by cShipCode;";
                    DataTable dtTemp = PubFuncList.GetDataTable(strSql, "t");
                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        // For example, the distinct codes '' and 'SF1' give two rows with an empty
                        // first row. That means part of the trade has shipped and part has not,
                        // and save is refused. A single '' row or only non-empty codes pass.
                        if (string.IsNullOrEmpty(dtTemp.Rows[0]["cShipCode"].ToString()) && dtTemp.Rows.Count > 1)
                        {
                            ShowInformation("对应的电商订单中有已经发货的，只能继续发货。");
                            return false;
                        }
                    }
                }
                // Counts body lines in store warehouses (iTrueCount) and in other warehouses
                // (iFalseCount). It also collects the store lines' item codes and the one store
                // warehouse allowed.
                Int32 iFalseCount = 0;
                Int32 iTrueCount = 0;
                string strItemCode = "";
                string strWhCode = "";
                //订单存在自提和直销，会影响到核销码的问题--增加 判断
                for (int i = 0; i < Voucher.GetRowsCount(); i++)
                {
                    // Lines without a warehouse and lines whose bexchangeflag is "1" are left out
                    // of the store and direct-sale checks.
                    if (Voucher.GetBodyValue(i, "cWhCode") != "" && Voucher.GetBodyDataTableValue(i, "bexchangeflag") != "1")
                    {
                        string strColumn = "select bShop from WareHouse where cwhcode = '" + SqlEscape(Voucher.GetBodyValue(i, "cWhCode")) + "'";
                        DataTable dtPlatform = PubFuncList.GetDataTable(strColumn, "t");
                        if (dtPlatform != null && dtPlatform.Rows.Count > 0)
                        {
                            string strShop = dtPlatform.Rows[0]["bShop"].ToString();
                            // bShop is accepted as either "1" or a case-insensitive "true",
                            // covering both numeric and boolean text forms of the column.
                            if (strShop == "1" || strShop.ToLower() == "true")
                            {
                                // The first store warehouse seen becomes the reference. Any later
                                // store line with a different warehouse stops the save at once.
                                if (strWhCode == "")
                                {
                                    strWhCode = Voucher.GetBodyValue(i, "cWhCode");
                                }
                                else
                                {
                                    if (strWhCode != Voucher.GetBodyValue(i, "cWhCode"))
                                    {
                                        ShowInformation("自提订单的发货仓库必须为同一个门店仓，请拆分订单或修改发货仓库。");
                                        return false;
                                    }
                                }
                                // Item codes are joined with trailing spaces so they can be listed
                                // in the mixed-order message below.
                                strItemCode += Voucher.GetBodyValue(i, "cItemCode") + " ";
                                iTrueCount += 1;
                            }
                            else
                            {
                                iFalseCount += 1;
                            }

                        }
                    }
                }

                // A voucher may be all store pickup or all direct sale, but not both. For example,
                // two store lines and one other line give counts 2 and 1, and save is refused.
                if (iTrueCount > 0 && iFalseCount > 0)
                {
                    ShowInformation(strItemCode + "商品为门店自提，一张订单中不允许同时直销与自提，请拆分订单或修改发货仓库。");
                    return false;
                }

                // The per-line amount checks run only after the warehouse rules pass. They also
                // stop at the first failing line.
                for (int i = 0; i < Voucher.GetRowsCount(); i++)
                {
                    // A line with both refund quantity and refund amount equal to zero is refused.
                    // One of them being non-zero is enough to pass.
                    if (PubFuncVoucher.ConvertToDecimal( Voucher.GetBodyValue(i, "refund_num")) == 0 && PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "refund_fee")) ==0)
                    {
                        ShowInformation("退款金额与退货数量不能同时为空。");
                        return false;
                    }


                    // Exchange lines (bexchangeflag "1") are exempt. For other lines, a refund
                    // quantity above the returnable quantity is refused, for example refund_num 3
                    // against num 2.
                    if (Voucher.GetBodyDataTableValue(i, "bexchangeflag") != "1" && PubFuncVoucher.ConvertToDecimal( Voucher.GetBodyValue(i, "refund_num")) > PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "num")))
                    {
                        ShowInformation("退货数量不能大于可退货数量。");
                        return false;
                    }
                    // Still only for non-exchange lines: an amount above payment is refused unless
                    // the item is mapped to the discount_fee fee key, which gets the extra test
                    // below.
                    if (Voucher.GetBodyDataTableValue(i, "bexchangeflag") != "1" && PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "refund_fee")) > PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "payment")))
                    {
                        //优惠种类允许多余退货
                        string strMeth = "select 1 from EB_Item i inner join EB_FeeItemMapping m on m.cItemID=i.OID where m.cFeeKey='discount_fee' and m.cItemCode='" + SqlEscape(Voucher.GetBodyValue(i, "citemcode")) + "'";
                        DataTable dt = PubFuncList.GetDataTable(strMeth, "t");

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // For discount items, any positive excess is refused, and a negative
                            // amount passes only if its magnitude is within payment's. For
                            // example, payment -10 with refund_fee -5 passes: -5 > -10, it is not
                            // positive, and 5 ≤ 10.
                            if (PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "refund_fee")) > 0 || Math.Abs(PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "refund_fee"))) > Math.Abs(PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(i, "payment"))))
                            {
                                ShowInformation("退款金额不能大于可退款金额。");
                                return false;
                            }
                        }
                        else
                        {
                            ShowInformation("退款金额不能大于可退款金额。");
                            return false;
                        }
                    }
                }
                // Reached only when every head, warehouse and line check has passed.
                return true;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value becomes an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// All SaveCheck failures are shown through this helper as a tips-type message.
        /// </summary>
        private void ShowInformation(string text)
        {
            DevTips.ShowMsg(text, DevTips.MsgType.tips);
        }
        #endregion

        #region Save & Approve & Modify & Refresh()
        /// <summary>
        /// 保存退款单
        /// </summary>
        protected override bool SaveVoucher()
        {
            // Any exception in the save path is shown in a message box and reported as a failed
            // save. It is not passed up to the caller.
            try
            {
                // Takes focus to the form before the control's data is read for serialization.
                base.Focus();
                Voucher.ProtectUnLoad();
                // If the match check fails, no JSON is built and no event is raised.
                if (!SaveMatchCheck()) return false;
                string jsonSave = Voucher.GetDataSaveJson(true);

                if (EventMatchRefundOrderHandle != null)
                {
                    // While the match handler runs, ConstClass.refundModifySavePubts maps this
                    // voucher's id to its head pubts value. It is replaced with an empty
                    // dictionary when the handler returns.
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    // Dictionary.Add throws on a null key. A null m_autoid therefore goes to the
                    // catch below, and the save returns false.
                    dic.Add(m_autoid, Voucher.GetHeadValue("pubts"));
                    ConstClass.refundModifySavePubts = dic;
                    EventMatchRefundOrderHandle(jsonSave);
                    ConstClass.refundModifySavePubts = new Dictionary<string, string>();
                }
                /***********修改关联生成相关单据为单据列表模式*******/
                if (EventSaveColRefresfVoucherNotPop != null)
                {
                    // isAuditing is read again from the head just before the list refresh event,
                    // so the handler gets the current audit state rather than the one from load.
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

        //重复下载用，保存json
        public bool SaveJson()
        {
            try
            {
                base.Focus();
                Voucher.ProtectUnLoad();
                if (!SaveMatchCheck()) return false;
                string jsonSave = Voucher.GetDataSaveJson(true);

                if (EventMatchRefundOrderHandle != null)
                {
                    EventMatchRefundOrderHandle(jsonSave);
                }

                // Runs only when the match check passed and the handler, if any, did not throw.
                RedundRefreshData();

                return true;
            }
            catch (Exception ex)
            {
                // Errors here are shown as an info-type tip and reported as false instead of being
                // thrown.
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.info);
                return false;
            }
        }

        /// <summary>
        /// 显示基础资料
        /// </summary>
        protected override void ShowVouch()
        {
            // The steps below follow a fixed order. Templates and data are loaded, the head
            // template is adjusted, then both are passed to the control. After that the canmodify
            // flags are changed by srctype, audit state and match flags, the control renders, and
            // permission-based button states are applied last.
            try
            {
                //读取模板
                GetTemplateData();

                // In add mode, referenced head and body tables are used only when both have rows.
                // Otherwise a blank head row is built.
                if (bAdd)
                {
                    // Fresh tables are created on every add. This is what lets AddLineDataHead add
                    // its columns without clashing with earlier ones.
                    dtHeadData = new DataTable();
                    dtBodyData = new DataTable();
                    if (dtHeadRef != null && dtbodyRef != null)
                    {
                        if (dtHeadRef.Rows.Count > 0 && dtbodyRef.Rows.Count > 0)
                        {
                            dtHeadData = dtHeadRef;
                            dtBodyData = dtbodyRef;
                        }
                        else
                        {
                            AddLineDataHead();
                        }
                    }
                    else
                    {
                        AddLineDataHead();
                    }
                }
                else
                {
                    // In edit mode, head and body come back as one JSON document. The head table
                    // in it is named "data".
                    var strJson = PubFuncYH.OmsGetHeadAndBodyData(m_autoid, _billnum);
                    DataSet ds = new DataSet();
                    ds = JsonHelper.GetJsonToDataSet(strJson);
                    dtHeadData = ds.Tables["data"];
                    // The body table name depends on the bill number. A bill number not listed
                    // here leaves dtBodyData as it was before this call.
                    if (_billnum == "ec_refundsource")
                    {
                        dtBodyData = ds.Tables["refundSourceDetail"];
                    }
                    else if (_billnum == "ec_refundorder")
                    {
                        dtBodyData = ds.Tables["refundOrderDetail"];
                    }
                    else if (_billnum == "ec_tmrefundorder")
                    {
                        dtBodyData = ds.Tables["refundOrderDetail"];
                    }
                    else if (_billnum == "ec_refundorderJD")
                    {
                        dtBodyData = ds.Tables["refundOrderDetail"];
                        // The JD refund bill also hides several toolbar buttons before the voucher
                        // is shown.
                        setRefundJDBtn();
                    }
                   
                }
              
                
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After GetDataTable");

                //模型方案
                GetModelTemplateData();

                if (!bAdd)
                {
                    // In edit mode the head template is replaced by the table returned from
                    // setRefundTypeUpdate, which receives the loaded head data.
                    dtHeadTemplate = setRefundTypeUpdate(dtHeadTemplate, dtHeadData);
                }
                else
                {
                    //GT22800销售电商订单，客户财务审核不通过，驳回后客户资料不允许修改
                    if (dtHeadRef != null && dtbodyRef != null)
                    {
                        // This is the same condition as the add-mode data choice above. The
                        // refund_type lock applies only when referenced head and body data were
                        // used.
                        if (dtHeadRef.Rows.Count > 0 && dtbodyRef.Rows.Count > 0)
                        {
                            dtHeadTemplate = setRefundTypeUpdateForRef(dtHeadTemplate, dtHeadData);
                        }
                    }
                }
                //以下两个方法必须调用的--start
                Voucher.SetVoucherTemplateInfo(dtTemplateSummary, dtHeadTemplate, dtBodyTemplate, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherTemplateInfo");

                Voucher.SetVoucherDataInfo(dtHeadData, dtBodyData, dtModelHeadTemplate, dtModelBodyTemplate);
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After EBCtrl.SetVoucherDataInfo");
                //以下两个方法必须调用的--End

                //编辑后一起退货的修改srctype为4，可以编辑售后范围
                if (dtHeadData.Columns.Contains("srctype"))
                {
                    // Each srctype value gets its own body-template editability helper: 5, 4 and 1
                    // here, and 3 further down.
                    if (Voucher.GetHeadValue("srctype") == "5")
                    {
                        ChangeModifyScrtypeRef();
                        if (!checkIsHasExhangeLine())
                        {
                            exchangeBtnEnable();
                        }
                    }
                }

                //编辑后一起的换货都修改srctype为4，可以编辑售后范围
                if (dtHeadData.Columns.Contains("srctype"))
                {
                    if (Voucher.GetHeadValue("srctype") == "4")
                    {
                        ChangExhangeRefund();
                        if (!checkIsHasExhangeLine())
                        {
                            exchangeBtnEnable();
                        }
                    }
                }

                //匹配过来的退款单“商品编码”不可编辑
                if (dtHeadData.Columns.Contains("srctype"))
                {
                    if (Voucher.GetHeadValue("srctype") == "1")
                    {
                        ChangeModifyScrtypeMatch();
                    }
                }

                // Called for every voucher, after the srctype-specific calls above.
                exchangeBtnEnable();

                //20210323 审核后全部可编辑
                isAuditing = PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadValue("isAuditing"));
                SetBtnEnable();

                if (dtHeadData.Columns.Contains("srctype"))
                {
                    if (Voucher.GetHeadValue("srctype") == "3")
                    {
                        // For srctype 3 the gift-handling button is disabled after SetBtnEnable
                        // has run, so this setting is the one that stays.
                        ChangeModifyScrtypeAdd();
                        btnGiftHandle.Enabled = false;
                    }
                }

                // Runs after the srctype helpers, so on an audited voucher its blanket settings
                // replace their body-field flags.
                if (isAuditing)
                {
                    ChangeModify();
                }


                //20200529 换货换货人工创建的按钮显示问题
                if (dtHeadData.Columns.Contains("isExchangeGood"))
                {
                    if (PubFuncVoucher.ConvertToBoolean(Voucher.GetHeadValue("isExchangeGood")))
                    {
                        exchangeBtnEnable();
                    }
                }

                //已匹配的不可编辑客户
                if ((dtHeadData.Columns.Contains("saleoutcode") && dtHeadData.Select("isnull(saleoutcode,'')<>''") != null && dtHeadData.Select("isnull(saleoutcode,'')<>''").Length>0)
                     || (dtHeadData.Columns.Contains("bsalerpt") && dtHeadData.Select("bsalerpt='1'") != null && dtHeadData.Select("bsalerpt='1'").Length>0)
                     || (dtHeadData.Columns.Contains("isBlend") && dtHeadData.Select("isBlend='1'") != null && dtHeadData.Select("isBlend='1'").Length>0))
                {
                    // These writes go to this.dtHeadTemplate, the table passed to
                    // SetVoucherTemplateInfo above. They come after ChangeModify, so they decide
                    // the final flag for these three fields.
                    changeModifySpecField("customer_name", false);
                    changeModifySpecField("department_name", false);
                    changeModifySpecField("salesman_name", false);
                }
                else
                {
                    changeModifySpecField("customer_name",true);
                    changeModifySpecField("department_name",true);
                    changeModifySpecField("salesman_name", true);
                }

                //gt27582 跳过质检的退款单转入库单仍然可以修改
                string inbound_status = Voucher.GetHeadValue("inbound_status");
                // Any value other than "0", including an empty one, locks the actual return
                // quantity field in the body template.
                if (inbound_status != "0")
                {
                    ChangExhangeRefundinbound_status();
                }
                

                returnMoneyBtnEnable();
                isClosedBtnEnable();
                // Renders the voucher from the templates and data as changed above. Editability
                // changes made after this point are not part of this call.
                Voucher.ShowVoucher();//对应Voucher.SetVoucherCreate()
                PubFuncList.LogInfo("FrmVoucher ShowVoucher After  EBCtrl.ShowVoucher");
                PubFuncList.LogInfo("FrmVoucher ShowVoucher End");
                // Runs last, so permission-based visibility, the save button state and the browse
                // state override the button states set earlier.
                setbtnState();//加权控制
            }
            catch (Exception ex)
            {
                // Load errors are shown and swallowed, which can leave the control partly set up.
                PubFuncVoucher.MsgBox(ex.Message);
            }
        }
        #endregion
        #region 设置按钮状态
        /// <summary>
        /// 设置按钮状态 //没审核不可以入库
        /// </summary>
        private void setbtnState()
        {
            // Admins skip every permission check, so their buttons keep whatever state ShowVouch
            // set.
            if (PubFuncYH.bAdmin)
                return;

            #region 设置售后主动退的按钮状态
            // Only the ec_refundorder and ec_refundorderJD bill numbers get permission-based
            // button states. Other bill numbers are left unchanged.
            if (_billnum == "ec_refundorder")
            {

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrder.审核.ToString()))
                {
                    btnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                }
                else
                {
                    btnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrder.弃审.ToString()))
                {
                    btnUnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnUnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrder.模拟入库.ToString()))
                {
                    btnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrder.模拟弃入库.ToString()))
                {
                    btnUnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnUnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrder.列表模式设置.ToString()))
                {
                    btnColSet.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnColSet.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                // Without save permission the button is disabled and the whole voucher is switched
                // to browse state, so no field can be edited regardless of its template flag.
                if (!PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrder.保存.ToString()))
                {
                    btnSave.Enabled = false;
                    Voucher.SetVoucherState(EBVoucherState.BrowseState);
                }
                else
                {
                    btnSave.Enabled = true;
                }
            }
            #endregion
            #region 设置京东售后主动退的按钮状态
            // Same rules as above, but checked against the JD refund permission enum.
            if (_billnum == "ec_refundorderJD")
            {

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrderJD.审核.ToString()))
                {
                    btnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

                }
                else
                {
                    btnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrderJD.弃审.ToString()))
                {
                    btnUnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnUnApprove.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrderJD.模拟入库.ToString()))
                {
                    btnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrderJD.模拟弃入库.ToString()))
                {
                    btnUnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnUnInbound.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrderJD.列表模式设置.ToString()))
                {
                    btnColSet.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    btnColSet.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }

                if (!PubFuncYH.authCodeList.Contains(CommonCls.Enum.EnumRefundOrderJD.保存.ToString()))
                {
                    btnSave.Enabled = false;
                    Voucher.SetVoucherState(EBVoucherState.BrowseState);
                }
                else
                {
                    btnSave.Enabled = true;
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// 新增模式下增加头部数据
        /// </summary>
        private void AddLineDataHead()
        {
            // Precondition: dtHeadData is a new table without these columns.
            // DataColumnCollection.Add throws if a column name already exists.
            dtHeadData.Columns.Add("srctype", typeof(string));
            dtHeadData.Columns.Add("code", typeof(string));
            dtHeadData.Columns.Add("created", typeof(string));
            dtHeadData.Columns.Add("newAddTradePerson", typeof(string));
            dtHeadData.Columns.Add("newAddTradeTime", typeof(string));
            dtHeadData.Columns.Add("cTradeLineId", typeof(string));
            dtHeadData.Columns.Add("refund_phase", typeof(string));
            DataRow dr = dtHeadData.NewRow();
            dtHeadData.Rows.Add(dr);
            // Marks a manually created voucher as srctype 3. ShowVouch uses that value to open
            // product fields and disable the gift button.
            dtHeadData.Rows[0]["srctype"] = 3;
            dtHeadData.Rows[0]["refund_phase"] = "aftersale";
            //退货开始时间
            created = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            dtHeadData.Rows[0]["created"] = created;
            // Takes its own DateTime.Now reading, so it can differ slightly from created.
            dtHeadData.Rows[0]["newAddTradeTime"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        }

        /// <summary>
        /// 获取订单单号
        /// </summary>
        private string GetNewTradeCode()
        {
            string strTradeCode = "";
            //生成新的订单号
            string strValue = "";
            // Asks the service for a new trade code. The data text is used only when the response
            // code is "200".
            string result = PubFuncYH.PostTradesingleadd("gettradecode", "");
            ResultMsg rt = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMsg>(result);
            if (rt.code == "200")
            {
                strValue = rt.data;
            }
            if (!string.IsNullOrEmpty(strValue))
                strValue = strValue.Remove(0, 6);
            strTradeCode = strValue;
            return strTradeCode;
        }


        private void SetBtnEnable()
        {
            // Chooses the approved or unapproved button set from isAuditing, which the caller must
            // have set beforehand.
            if (isAuditing)
            {
                SetButtonEnableOnVoucherApproved();
            }
            else
            {
                SetButtonEnableOnVoucherUnApproved();
            }
        }

        /// <summary>
        /// 添加按钮权限控制
        /// </summary>
        private void setBtnEnablebyAuth()
        {
            List<string> authCodes = PubFuncYH.authCodeList;
            bool isAdmin = PubFuncYH.bAdmin;
            // Admins return early with all buttons left as they were.
            if (isAdmin) return;//管理员全显示

            // Each button is enabled exactly when its permission code is in the list. Add line,
            // delete line, save and gift handling share one code.
            btnAddLine.Enabled = authCodes.Contains("ECRefundDeal0220");//新增
            btnDelLine.Enabled = authCodes.Contains("ECRefundDeal0220");//删除
            btnSave.Enabled = authCodes.Contains("ECRefundDeal0220");//保存
            btnApprove.Enabled = authCodes.Contains("ECRefundDeal012");//审核
            btnUnApprove.Enabled = authCodes.Contains("ECRefundDeal013");//弃审
            btnExecChange.Enabled = authCodes.Contains("ECRefundDeal010");//同意退货_执行更换
            btnInbound.Enabled = authCodes.Contains("ECRefundDeal014");//入库处理
            btnUnInbound.Enabled = authCodes.Contains("ECRefundDeal015");//弃审入库单处理
            btnAgreeBackMoney.Enabled = authCodes.Contains("ECRefundDeal004");//同意退款处理
            btnUpdateToken.Enabled = authCodes.Contains("ECRefundDeal0120");//更新token
            btnGiftHandle.Enabled = authCodes.Contains("ECRefundDeal0220");//赠品处理
            btnColSet.Enabled = authCodes.Contains("ECRefundDeal017");//列表模式设置
        }

      
        #region 控制修改区域

        /// <summary>
        /// Applied to audited vouchers. Head fields become editable only when their name contains
        /// customitem_define, case-insensitively. Body fields follow the same rule plus the exact
        /// name actualReturnQuantity. Every other field is locked.
        /// </summary>
        private void ChangeModify()
        {
            foreach (DataRow dr in Voucher.dtHeadTemplate.Rows)
            {
                if (dr["fieldname"] != null && dr["fieldname"].ToString().ToLower().Contains("customitem_define"))
                {
                    dr["canmodify"] = true;
                }
                else
                {
                    dr["canmodify"] = false;
                }
            }
            //表体控制是否可以编辑

            foreach (DataRow dr in Voucher.dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null && (dr["fieldname"].ToString() == "actualReturnQuantity" ||dr["fieldname"].ToString().ToLower().Contains("customitem_define")))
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
        /// 是否执行执行下发的过程（退款）
        /// </summary>
        private void ChangeModifyScrtypeRef()
        {

            // For srctype 5 the total amount is opened and payment, product code, SKU and goods
            // type are locked. Fields not named here keep their current flag.
            foreach (DataRow dr in Voucher.dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "total_fee")
                {
                    dr["canmodify"] = true;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "payment")
                {
                    dr["canmodify"] = false;
                }


                //商品编码和商品SKU不可编辑
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_code")
                {
                    dr["canmodify"] = false;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_skucode")
                {
                    dr["canmodify"] = false;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "goodtype")
                {
                    dr["canmodify"] = false;
                }
            }

        }

        /// <summary>
        /// 是否执行执行匹配退货退款过来的（退款）
        /// </summary>
        private void ChangeModifyScrtypeMatch()
        {

            // For srctype 1 (matched refunds), product code, SKU, goods type and payment are
            // locked. Nothing is opened.
            foreach (DataRow dr in Voucher.dtBodyTemplate.Rows)
            {
                //商品编码和商品SKU不可编辑
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_code")
                {
                    dr["canmodify"] = false;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_skucode")
                {
                    dr["canmodify"] = false;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "goodtype")
                {
                    dr["canmodify"] = false;
                }
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "payment")
                {
                    dr["canmodify"] = false;
                }
            }

        }


        /// <summary>
        /// 是否执行执行换货人工补发的
        /// </summary>
        private void ChangeModifyScrtypeAdd()
        {

            // For srctype 3 (manually created), product code, SKU, enableNum, total amount and the
            // gift flag are opened. Refund phase is locked.
            foreach (DataRow dr in Voucher.dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_code")
                {
                    dr["canmodify"] = true;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_skucode")
                {
                    dr["canmodify"] = true;
                }
                //20191127放开退货数量
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "enableNum")
                {
                    dr["canmodify"] = true;
                }
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "total_fee")
                {
                    dr["canmodify"] = true;
                }

                //2020-03-04 新增默认为换货
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "refund_phase")
                {
                    dr["canmodify"] = false;
                }

                //20200228 添加可编辑
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "isGift")
                {
                    dr["canmodify"] = true;
                }
            }

        }




        /// <summary>
        /// 是否执行执行换货退回系统生成（生成过10不可编辑）
        /// </summary>
        private void ChangExhangeRefund()
        {

            // For srctype 4, total amount, product code, SKU, goods type and the gift flag are
            // opened, and payment is locked.
            foreach (DataRow dr in Voucher.dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "total_fee")
                {
                    dr["canmodify"] = true;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "payment")
                {
                    dr["canmodify"] = false;
                }


                //商品编码和商品SKU可编辑
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_code")
                {
                    dr["canmodify"] = true;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "product_skucode")
                {
                    dr["canmodify"] = true;
                }

                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "goodtype")
                {
                    dr["canmodify"] = true;
                }

                //20200228 添加可编辑
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "isGift")
                {
                    dr["canmodify"] = true;
                }
            }

        }


        /// <summary>
        /// 是否执行执行关联匹配退货退换过来的（退款）
        /// </summary>
        private void ChangeModifyScrtypeRefExchange()
        {
            // The loop runs over the body row count minus the rows seen as deleted. Only that many
            // leading rows are checked.
            int iCount = Voucher.dtBodyData.Rows.Count;
            DataView dvBodyDataDeleted = Voucher.GetBodyView_Deleted();
            if (dvBodyDataDeleted != null && dvBodyDataDeleted.Count > 0)
            {
                DataTable dataTable = new DataTable();
                dataTable = dvBodyDataDeleted.ToTable();
                iCount -= dataTable.Rows.Count;
            }
            for (int i = 0; i < iCount; i++)
            {
                //20191113增加退货判断
                if (Voucher.GetBodyDataTableValue(i, "exchange_lable") == "th")
                {
                    Voucher.SetBodyFieldCanModify(i, "product_code", false);
                    Voucher.SetBodyFieldCanModify(i, "product_skucode", false);
                    Voucher.SetBodyFieldCanModify(i, "goodtype", false);
                }
            }

        }

        /// <summary>
        /// 入库状态非0时，实际退货数量不可编辑
        /// </summary>
        private void ChangExhangeRefundinbound_status()
        {

            // Locks actualReturnQuantity for every body line through the template.
            foreach (DataRow dr in Voucher.dtBodyTemplate.Rows)
            {
                if (dr["fieldname"] != null && dr["fieldname"].ToString() == "actualReturnQuantity")
                {
                    dr["canmodify"] = false;
                }
            }

        }

        //京东售后主动退
        private void setRefundJDBtn()
        {
            // Hides add-line, split, cancel-split, agree-refund and token-update buttons for the
            // JD bill.
            btnAddLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            btnCancelSplit.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            btnSplitLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            btnCancelSplit.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            btnAgreeBackMoney.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            btnUpdateToken.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        /// <summary>
        /// GT22800销售电商订单，客户财务审核不通过，驳回后客户资料不允许修改
        /// </summary>
        /// <param name="dtHeadTemplate"></param>
        /// <param name="dthead"></param>
        /// <returns></returns>
        private DataTable setRefundTypeUpdateForRef(DataTable dtHeadTemplate, DataTable dthead)
        {
           
            // The returned table is the same instance that was passed in, with changes made in
            // place.
            if ((dthead != null) && dthead.Rows.Count > 0)
            {
                if (dthead.Columns.Contains("refund_type") && dthead.Columns.Contains("refund_phase"))
                {
                    // Locks refund_type only when the first head row's refund_phase is "onsale".
                    // Other phases leave the template unchanged.
                    if (dthead.Rows[0]["refund_phase"].ToString() == "onsale" && dthead.Rows.Count > 0 && dthead.Rows[0]["refund_type"] != null)
                    {
                        foreach (DataRow dr in dtHeadTemplate.Rows)
                        {
                            if (dr["fieldname"] != null && dr["fieldname"].ToString() == "refund_type")
                            {
                                dr["canmodify"] = false;
                            }
                        }
                    }
                }
            }
            return dtHeadTemplate;
        }
        #endregion
    }
}
