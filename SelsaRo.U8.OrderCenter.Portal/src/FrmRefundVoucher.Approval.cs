/*
 * Implements the refund voucher form's exchange-line validation, its server actions (approve,
 * unapprove, financial confirm, open, delete, close and exchange-to-return), data reload,
 * wait-dialog handling, and button and edit state driven by head fields. The validation methods
 * read body rows through Voucher and check only the first N indexes, where N is the body row count
 * minus the deleted-view count. Approve, unapprove and exchange-to-return go through
 * CommonActionHttp.PostRefundHandle and then raise EventSaveColRefresfVoucherNotPop so subscribers
 * can refresh. Financial confirm, open, delete and close clear _postErr, set postUrl, call
 * PostData and read _postResult back as a string dictionary. Shared form state includes m_autoid,
 * dtHeadData, _postErr, _postResult and _mWaitDailog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraLayout;
using System.Data;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.VoucherControl;
using SelsaRo.U8.OrderCenter.CommonCls;
using System.Xml.Schema;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 退款申请单见XML
    /// </summary>
    public partial class FrmRefundVoucher : FrmVoucherBase
    {

        #region 页面方法

        /// <summary>
        /// 换货条件检查（当前行）
        /// </summary>
        private bool ExchangeConditionCheck(int row)
        {
            // 条件1.下游来源单据是 - 苏宁售后退款单
            var isRefund = Voucher.GetHeadValue("srctype");
            // The closed flag is checked first, so a closed voucher is rejected before any
            // source-type or row checks run.
            var isClosed = Voucher.GetHeadValue("isClosed");
            if (isClosed == "1")
            {
                DevTips.ShowMsg("已关闭的退换货单,不允许换货！", DevTips.MsgType.Warn);
                return false;
            }

            // The variable holds the srctype string, not a boolean; only source type "6" adds the
            // refund-type and process-result checks, and every other source type goes straight to
            // the row checks.
            if (isRefund == "6")
            {
                // 条件2.退款类型应该是 - 换货 // 处理结果是 - 线下换新
                var refundType = Voucher.GetHeadValue("refund_type");
                var processResult = Voucher.GetHeadValue("processResult");
                // Both values must match together: for example refund_type "4" with processResult
                // "10" fails, and so does refund_type "2" with processResult "90".
                if (
                    refundType != "4"
                    || processResult != "90")
                {
                    DevTips.ShowMsg("退款类型为换货、处理结果为线下换新,才允许做换货！", DevTips.MsgType.Warn);
                    return false;
                }
            }


            // 条件3.退货标志
            string exchangeFlag = Voucher.GetBodyDataTableValue(row, "exchange_lable");  //当前行退换标志
            // Only rows flagged "th" pass here; rows flagged "hh" are the exchange lines that
            // checkIsHasExhangeLine and checkNumAndFee look for.
            if (exchangeFlag != "th")
            {
                DevTips.ShowMsg("请选择退货行做换货！", DevTips.MsgType.Warn);
                return false;
            }

            // 条件4.退款阶段为售后，退货数量大于0
            double returnQty = PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(row, "num")); //退货数量
            string returnStage = Voucher.GetBodyDataTableValue(row, "refund_phase");
            // refund_phase must equal "aftersale" exactly, and the converted quantity must be
            // strictly positive, so a quantity of 0 is rejected.
            if (returnStage != "aftersale" || returnQty <= 0)
            {
                DevTips.ShowMsg("退款阶段为售后且退货数量大于0,允许换货！", DevTips.MsgType.Warn);
                return false;
            }

            // Each failed check shows one warning and returns at once, so the user only ever sees
            // the first unmet condition.
            return true;
        }

        /// <summary>
        /// 换货执行条件
        /// </summary>
        private bool ExchangeExcuteCondition()
        {
            //1.是否已经有换货行
            if (!checkIsHasExhangeLine()) { DevTips.ShowMsg("没有换货，不能进行换货执行", DevTips.MsgType.Warn); return false; }
            //2.检查退货数量，退款申请金额
            if (!checkNumAndFee()) return false;
            // Reached only when at least one live "hh" row exists and checkNumAndFee passed;
            // checkNumAndFee shows its own warning, so none is shown here when it fails.
            return true;
        }


        /// <summary>
        /// 换货金额、退货数量检查
        /// </summary>
        /// <returns></returns>
        private bool checkNumAndFee()
        {
            /*释义：退货数量不应该大于可退数量   （NEN-2041） */
            int dtCount = Voucher.dtBodyData.Rows.Count;
            // The deleted view is subtracted from the total, and both loops below then treat
            // indexes 0 to dtCount-1 as the live rows.
            DataView dvDeleted = Voucher.GetBodyView_Deleted();
            if (dvDeleted != null && dvDeleted.Count > 0)
            {
                DataTable dtDeleted = new DataTable();
                dtDeleted = dvDeleted.ToTable();
                dtCount = dtCount - dtDeleted.Rows.Count;
            }

            for (int i = 0; i < dtCount; i++)
            {
                //退货行
                if (Voucher.GetBodyDataTableValue(i, "exchange_lable") == "th")
                {
                    // An empty quantity is written back as 0 without firing field triggers, so the
                    // comparisons below and the saved row both see 0 instead of an empty value.
                    if (string.IsNullOrEmpty(Voucher.GetBodyValue(i, "num")))
                    {
                        Voucher.SetBodyValue_NoTrigger(i, "num", 0, ref errInfo);
                    }

                    // Quantity must not exceed enableNum; for example num 3 with enableNum 2
                    // fails, and the message gives the 1-based row number i+1.
                    if (PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "num")) > PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "enableNum")))
                    {
                        DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的退货数量不应大于可退数量。", DevTips.MsgType.Warn);
                        return false;
                    }
                    // actualReturnQuantity may equal num but not exceed it, so 2 received against
                    // 2 returned passes and 3 against 2 fails.
                    if (PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "actualReturnQuantity")) > PubFuncVoucher.ConvertToDouble(Voucher.GetBodyValue(i, "num")))
                    {
                        DevTips.ShowMsg("请检查,第【" + (i + 1) + "】行的实际收货数量不应大于退货数量。", DevTips.MsgType.Warn);
                        return false;
                    }



                    // key is this return row's id, which exchange rows point at through their
                    // cTradeLineId; linkKey is this row's own cTradeLineId, which is shared by
                    // return rows that belong together.
                    string key = Voucher.GetBodyDataTableValue(i, "id");//退货行id
                    string linkKey = Voucher.GetBodyDataTableValue(i, "cTradeLineId");//关联ID
                    decimal hhLinkTotalFee;//分录id=ID的换货行总退款金额
                    hhLinkTotalFee = 0;
                    decimal thLinkTotalFee;  //退货行关联的退款总金额
                    thLinkTotalFee = 0;
                    bool isNOexchangeFlag = true;
                    // One pass sums total_fee of every "th" row sharing linkKey (row i included)
                    // and of every "hh" row whose cTradeLineId equals key; the "th" sum reads
                    // through GetBodyDataTableValue, the "hh" sum through GetBodyValue.
                    for (int j = 0; j < dtCount; j++)
                    {
                        //退货行
                        if (Voucher.GetBodyDataTableValue(j, "exchange_lable") == "th")
                        {
                            if (linkKey == Voucher.GetBodyDataTableValue(j, "cTradeLineId"))
                            {
                                thLinkTotalFee += PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyDataTableValue(j, "total_fee"));
                            }
                        }
                        //换货行
                        if (Voucher.GetBodyDataTableValue(j, "exchange_lable") == "hh")
                        {
                            if (key == Voucher.GetBodyDataTableValue(j, "cTradeLineId"))
                            {
                                isNOexchangeFlag = false;
                                hhLinkTotalFee += PubFuncVoucher.ConvertToDecimal(Voucher.GetBodyValue(j, "total_fee"));
                            }
                        }
                    }
                    // isNOexchangeFlag stays true only when no "hh" row points at this return row,
                    // and then the "hh" sum is necessarily 0, so a return row with no exchange
                    // lines is skipped without a fee check.
                    if (isNOexchangeFlag && hhLinkTotalFee == 0)
                        continue;

                    /*不允许存量  考虑以下情况：
                    1.有换货行，关联同一个退货行，换货总价不等于退款金额
                    2.无换货行、退款金额为0
                    3.有换货行、无退款金额
                    */
                    if (thLinkTotalFee != hhLinkTotalFee)
                    {
                        // The comparison is exact on decimals: for example two "th" rows on one
                        // cTradeLineId with total_fee 50 and 30 give 80, and linked "hh" rows
                        // totalling 70 trigger this warning, while 80 passes.
                        DevTips.ShowMsg("商品编码：" + Voucher.GetBodyValue(i, "product_code") + "所在的退货行的退款申请金额不等于该商品换货行汇总的金额！", DevTips.MsgType.Warn);
                        return false;
                    }
                }
            }
            // Returned only after every live "th" row has passed the quantity checks and, where
            // exchange rows exist, the fee check.
            return true;
        }



        /// <summary>
        /// 检查是否有换货行
        /// </summary>
        /// <returns></returns>
        private bool checkIsHasExhangeLine()
        {
            // Starts false, so an empty body or one with no "hh" row among the live indexes
            // returns false; the loop stops at the first "hh" row found.
            bool flag = false;
            int dtCount = Voucher.dtBodyData.Rows.Count;
            DataView dvDeleted = Voucher.GetBodyView_Deleted();
            if (dvDeleted != null && dvDeleted.Count > 0)
            {
                DataTable dtDeleted = new DataTable();
                dtDeleted = dvDeleted.ToTable();
                dtCount = dtCount - dtDeleted.Rows.Count;
            }

            for (int i = 0; i < dtCount; i++)
            {
                if (Voucher.GetBodyDataTableValue(i, "exchange_lable") == "hh")
                {
                    flag = true;
                    break;
                }

            }
            return flag;
        }
        #endregion


        #region 按钮相关事件
        /// <summary>
        /// 审核
        /// </summary>
        private void RefundApprove()
        {

            // The request carries the voucher id mapped to the head pubts timestamp read at click
            // time.
            Dictionary<string, string> dicIDs = new Dictionary<string, string>();
            dicIDs.Add(m_autoid, Voucher.GetHeadValue("pubts"));

            List<string> autoids = new List<string>();
            autoids.Add(m_autoid);

            // The list always holds exactly one id at this point, so this branch always runs and
            // the join below yields just m_autoid.
            if (autoids.Count > 0)
            {
                CommonActionHttp ca = new CommonActionHttp();
                string strAutoIds = String.Join(",", autoids.ToArray());//退款单id
                // The loading message wraps the PostRefundHandle call, and the pop-up message is
                // shown afterwards whatever the outcome.
                _loading.ShowMessage();
                ca.PostRefundHandle(strAutoIds, "RefundOrderAuditing", dicIDs, null);
                _loading.HideMessage();
                DevTips.ShowMsg(ca.GetMsgPop(), DevTips.MsgType.Info);

                // Subscribers are told the id and bill number with true here; RefundUnApprove
                // passes false for the same event.
                if (EventSaveColRefresfVoucherNotPop != null)
                {
                    EventSaveColRefresfVoucherNotPop(m_autoid, true, _billnum);
                }
            }

        }

        /// <summary>
        /// 反审核
        /// </summary>
        private void RefundUnApprove()
        {
            Dictionary<string, string> dicIDs = new Dictionary<string, string>();
            dicIDs.Add(m_autoid, Voucher.GetHeadValue("pubts"));

            List<string> autoids = new List<string>();
            autoids.Add(m_autoid);

            if (autoids.Count > 0)
            {
                string strErrorInfo = string.Empty;
                CommonActionHttp ca = new CommonActionHttp();
                string strAutoIds = String.Join(",", autoids.ToArray());//退款单id                
                _loading.ShowMessage();
                // Same request shape as RefundApprove, differing only in the action name passed to
                // PostRefundHandle.
                ca.PostRefundHandle(strAutoIds, "RefundOrderUnAuditing", dicIDs, null);
                _loading.HideMessage();
                DevTips.ShowMsg(ca.GetMsgPop(), DevTips.MsgType.Info);

                if (EventSaveColRefresfVoucherNotPop != null)
                {
                    EventSaveColRefresfVoucherNotPop(m_autoid, false, _billnum);
                }
            }
        }

        /// <summary>
        /// 退款申请单 财务审核按钮
        /// </summary>
        private void RefundFinApprove()
        {

            Dictionary<string, string> dicIDs = new Dictionary<string, string>();
            // Unlike approve and unapprove, this request uses the ufts field of the first head row
            // as its timestamp, not pubts.
            var tss = dtHeadData.Rows[0]["ufts"].ToString();
            // Both the id and the timestamp must be non-empty; otherwise no request is sent and
            // the user is asked to reopen the voucher.
            if (m_autoid != "" && tss != "")
            {
                dicIDs.Add(m_autoid, tss);

                // Cleared before the request so the messages below show only errors from this
                // call.
                _postErr = ""; //2020-06-08 先清空错误信息
                Dictionary<string, string> postreturn; //2020-06-08 设置成可以获取返回值
                String result, errmsg;


                #region 处理事件  
                /*
                请求示例
                POST /trade/RefundFinConfirm
                {
                "jsondata":"{
                    "autoid":"888888888888",
                    "ufts":"2020-03-27 09:19:59.953"
                    }
                }"
                */
                try
                {
                    // postUrl is assigned on the form before PostData; each request method in this
                    // file sets its own endpoint.
                    this.postUrl = oriUrl + "/trade/RefundFinConfirm";

                    Dictionary<string, object> Param = new Dictionary<string, object>();
                    // AddSessionKey fills Param from the id-to-timestamp map, and the serialized
                    // Param becomes the request body.
                    AddSessionKey(dicIDs, Param);
                    string json = JsonConvert.SerializeObject(Param);
                    // The result is read back from _postResult right after the call and cast to a
                    // string dictionary.
                    this.PostData(json, convertType.toDictionary, "needresult"); //2020-06-08  先清空错误信息 追加 needresult 参数 
                    postreturn = (Dictionary<string, string>)this._postResult;
                }
                catch (Exception ex)
                {
                    // Any exception in building, sending or casting shows its message and ends the
                    // method without the result handling below.
                    MessageBox.Show(ex.Message.ToString());
                    return;
                }

                // A null result means no usable reply, and the accumulated _postErr text is shown
                // instead.
                if (postreturn == null)
                {
                    MessageBox.Show(_postErr.ToString());
                }
                else
                {
                    //审核结果处理。
                    result = postreturn["EffectiveCount"].ToString(); //成功条数
                    // Both keys are read with the indexer, so the reply dictionary is expected to
                    // contain EffectiveCount and EffectiveFCount.
                    errmsg = postreturn["EffectiveFCount"].ToString();//失败条数

                    // Success means a non-empty count other than "0": "1" shows success, while "0"
                    // or "" shows failure with _postErr appended.
                    if (result != "" && result != "0")//如果成功条数 不为空 并且不等于0 则弹框提示成功
                    {
                        MessageBox.Show("单据财务审核成功!");
                    }
                    else //如果提示条数不等于0 就弹框提示失败，和所有的失败原因
                    {
                        MessageBox.Show("单据财务审核失败!" + _postErr.ToString());
                    }
                }
                #endregion



            }
            else
            {
                MessageBox.Show("单据未获取到ID或时间戳，请重新打开啊！");
            }
        }

        /// <summary>
        /// 退款申请单  关闭打开按钮
        /// </summary>
        private void RefundOpen()
        {
            Dictionary<string, string> dicIDs = new Dictionary<string, string>();
            var tss = dtHeadData.Rows[0]["ufts"].ToString();
            if (m_autoid != "" && tss != "")
            {
                dicIDs.Add(m_autoid, tss);

                _postErr = ""; //2020-06-08 先清空错误信息
                Dictionary<string, string> postreturn; //2020-06-08 设置成可以获取返回值
                String result, errmsg;


                #region 处理事件  
                /*
                请求示例
                POST /trade/RefundOpen
                {
                "jsondata":"{
                    "autoid":"888888888888",
                    "ufts":"2020-03-27 09:19:59.953"
                    }
                }"
                */   //已关闭的打开                   
                try
                {
                    // Same request flow as the financial confirm, sent to the open endpoint.
                    this.postUrl = oriUrl + "/trade/RefundOpen";

                    Dictionary<string, object> Param = new Dictionary<string, object>();
                    AddSessionKey(dicIDs, Param);
                    string json = JsonConvert.SerializeObject(Param);
                    this.PostData(json, convertType.toDictionary, "needresult"); //2020-06-08  先清空错误信息 追加 needresult 参数 
                    postreturn = (Dictionary<string, string>)this._postResult;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString());
                    return;
                }

                if (postreturn == null)
                {
                    MessageBox.Show(_postErr.ToString());
                }
                else
                {
                    //处理结果
                    result = postreturn["EffectiveCount"].ToString(); //成功条数
                    errmsg = postreturn["EffectiveFCount"].ToString();//失败条数

                    StringBuilder sb = new StringBuilder();
                    // Both counts are reported whatever they are, e.g. "1" and "0" read as one
                    // opened and none failed, followed by any _postErr text.
                    sb.Append("本次成功打开: " + result + " 条,失败: " + errmsg + " 条!\r" + _postErr.ToString());
                    MessageBox.Show(sb.ToString());                   
                }
                #endregion

            }
            else
            {
                MessageBox.Show("单据未获取到ID或时间戳，请重新打开啊！");
            }
        }

        private void RefundDelete()
        {
            // Answering No stops before any data is read or sent.
            var result = MessageBox.Show("是否确定删除", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.No) return;
            Dictionary<string, string> dicIDs = new Dictionary<string, string>();
            // This method checks for head data before reading ufts; the other request methods here
            // read Rows[0] directly.
            if (dtHeadData == null || dtHeadData.Rows.Count == 0)
            {
                return; //为空退出去
            }
            var tss = dtHeadData.Rows[0]["ufts"].ToString();
            if (m_autoid != "" && tss != "")
            {
                dicIDs.Add(m_autoid, tss);

                _postErr = ""; //2020-06-08 先清空错误信息
                Dictionary<string, string> postreturn; //2020-06-08 设置成可以获取返回值
                #region 处理事件  
                /*
                请求示例
                POST /trade/RefundDelete
                {
                "jsondata":"{
                    "autoid":"888888888888",
                    "ufts":"2020-03-27 09:19:59.953"
                    }
                }"
                */   //删除                   
                try
                {
                    // Same request flow as open and close, sent to the delete endpoint.
                    this.postUrl = oriUrl + "/trade/RefundDelete";

                    Dictionary<string, object> Param = new Dictionary<string, object>();
                    AddSessionKey(dicIDs, Param);
                    string json = JsonConvert.SerializeObject(Param);
                    this.PostData(json, convertType.toDictionary, "needresult"); //2020-06-08  先清空错误信息 追加 needresult 参数 
                    postreturn = (Dictionary<string, string>)this._postResult;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString());
                    return;
                }

                // Only a null reply is reported; a non-null reply ends the method with no message.
                if (postreturn == null)
                {
                    MessageBox.Show(_postErr.ToString());
                }
                #endregion
            }
            else
            {
                MessageBox.Show("单据未获取到ID或时间戳，请重新打开啊！");
            }          

        }

        /// <summary>
        /// 退款申请单 关闭按钮
        /// </summary>
        private bool RefundClose()
        {

            string strReason = "";
            //弹出退款原因弹框
            FrmCloseReason fr = new FrmCloseReason();
            // The reason is taken from the dialog only on OK; any other result returns false
            // without sending a request.
            if (fr.ShowDialog() == DialogResult.OK)
            {
                strReason = fr.Result;
            }
            else
            {
                return false;
            }
            var dicIDs = new Dictionary<string, string>();
            var tss = dtHeadData.Rows[0]["ufts"].ToString();
            if (m_autoid != "" && tss != "")
            {
                dicIDs.Add(m_autoid, tss);

                _postErr = ""; //2020-06-08 先清空错误信息
                Dictionary<string, string> postreturn; //2020-06-08 设置成可以获取返回值
                String result, errmsg;


                #region 处理事件  
                /*
                请求示例
                POST /trade/RefundClose
                {
                "jsondata":"{
                    "autoid":"888888888888",
                    "cReason":"ad",
                    "ufts":"2020-03-27 09:19:59.953"
                    }
                }"
                */   //关闭                   
                try
                {
                    this.postUrl = oriUrl + "/trade/RefundClose";

                    Dictionary<string, object> Param = new Dictionary<string, object>();
                    // cReason is placed in Param before AddSessionKey adds the id and timestamp,
                    // so both end up in one body.
                    Param["cReason"] = strReason;
                    AddSessionKey(dicIDs, Param);
                    string json = JsonConvert.SerializeObject(Param);
                    this.PostData(json, convertType.toDictionary, "needresult"); //2020-06-08  先清空错误信息 追加 needresult 参数 
                    postreturn = (Dictionary<string, string>)this._postResult;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString());
                    return false;
                }

                // Returning false here and on exception lets the caller tell a failed request from
                // one that got a reply.
                if (postreturn == null)
                {
                    MessageBox.Show(_postErr.ToString());
                    return false;
                }
                else
                {
                    //处理结果
                    result = postreturn["EffectiveCount"].ToString(); //成功条数
                    errmsg = postreturn["EffectiveFCount"].ToString();//失败条数

                    StringBuilder sb = new StringBuilder();
                    sb.Append("本次成功关闭: " + result + " 条,失败: " + errmsg + " 条!\r" + _postErr.ToString());
                    MessageBox.Show(sb.ToString());

                    // Returns true whenever a reply dictionary came back, even if its success
                    // count is "0".
                    return true;

                    
                }
                #endregion

            }
            else
            {
                MessageBox.Show("单据未获取到ID或时间戳，请重新打开啊！");
                return false;
            }
        }

        #endregion

        #region 页面基础功能
        /// <summary>
        /// 重新加载数据
        /// </summary>
        protected override void RefreshData()
        {
            // ProtectUnLoad runs before reloading; m_autoid is only taken from the head autoid
            // when it is still empty.
            Voucher.ProtectUnLoad();
            if (string.IsNullOrEmpty(m_autoid))
            {
                m_autoid = Voucher.GetHeadValue("autoid");//自动编码
            }
            LoadData(m_autoid);
        }



        /// <summary>
        /// 加载明细数据
        /// </summary>
        /// <param name="autoid"></param>
        public void LoadData(string autoid)
        {
            // An empty id or "0" clears head and body, and SetVoucherState then returns early
            // because there is no head row.
            if (autoid == "" || autoid == "0")
            {
                this.ClearHeadData();
                this.ClearBodyRows();
            }
            else
            {
                // ReSetData loads the voucher from the head and body tables the form already
                // holds; no new fetch happens here, and an empty head table exits before
                // SetVoucherState.
                if (dtHeadData == null || dtHeadData.Rows.Count == 0)
                {
                    return; //为空退出去
                }

                // 加载数据源 有单据列的判断
                Voucher.ReSetData(dtHeadData, dtBodyData);
            }
            //设置单据显示不读取状态

            this.SetVoucherState();
        }


        private void ColumnSet()
        {
            // This flag is set before the template dialog opens and is set back to false in
            // FrmRefundVoucher_FormClosed.
            ConstClass.IsRefundCol = true;
            FrmTemplateSet fts = new FrmTemplateSet(_billnum);

            // FrmOnEventSaveRefreshCol is subscribed before the modal dialog opens so a save
            // inside the dialog can refresh columns.
            fts.EventSaveRefreshCol += new FrmTemplateSet.SaveRefreshCol(FrmOnEventSaveRefreshCol);
            fts.ShowDialog();
        }
        #endregion

        #region 页面功能方法

        /// <summary>
        /// json解析，获取message并弹窗
        /// </summary>
        private void ResultMsg(string httpReturnStr)
        {
            // The reply is parsed first; the message type is then chosen by whether the raw text
            // contains "200" anywhere, so a "200" appearing in other text also yields Info.
            ResultMsg _resultMsg = JsonConvert.DeserializeObject<ResultMsg>(httpReturnStr);
            if (httpReturnStr.Contains("200"))
            {
                DevTips.ShowMsg(_resultMsg.message, DevTips.MsgType.Info);
            }
            else
            {
                DevTips.ShowMsg(_resultMsg.message, DevTips.MsgType.Warn);
            }
        }

        /// <summary>
        /// 统一处理控件主线程调用错误
        /// </summary>
        private void RunMethod(Action action, Control contol)
        {
            // InvalidOperationException from the invoke or the action is swallowed with no
            // message; other exceptions reach the caller.
            try
            {
                // InvokeRequired is read on this form, while the action is marshalled through the
                // control passed in; CloseWaitDailog passes the form itself.
                if (InvokeRequired)
                {
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// 关闭等待提示框
        /// </summary>
        private void CloseWaitDailog(bool isDailog = false)
        {
            try
            {
                // Runs when a forced close is requested or a dialog exists; the null check inside
                // the action covers the case where it was cleared in the meantime.
                if (isDailog || _mWaitDailog != null)
                {
                    RunMethod(() =>
                    {
                        // 另一处的关闭可能已先在界面线程上执行
                        if (_mWaitDailog == null) return;
                        // Setting DialogResult ends a modal ShowDialog started with isDailog true;
                        // the modeless path just closes. Both paths clear the field so a later
                        // ShowWaitDialog builds a new dialog.
                        if (isDailog)
                        {
                            _mWaitDailog.DialogResult = DialogResult.OK;
                            _mWaitDailog.Dispose();
                            _mWaitDailog = null;
                        }
                        else
                        {
                            _mWaitDailog.Close();
                            _mWaitDailog = null;
                        }
                    }, this);
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.Warn);
            }
        }

        /// <summary>
        /// 显示等待提示框,isDailog设置为True，则代表需要强制用户点击（弹出主进程一直等待）
        /// </summary>
        private void ShowWaitDialog(bool isDailog = false)
        {
            try
            {
                // Closing a visible dialog does not clear _mWaitDailog, so the creation block
                // below runs only when the field is already null.
                if (_mWaitDailog != null && _mWaitDailog.Visible)
                {
                    _mWaitDailog.Close();
                }
                if (_mWaitDailog == null)
                {
                    _mWaitDailog = new FrmWaitNew();
                    _mWaitDailog.StartPosition = FormStartPosition.CenterParent;//如果锁屏需要提示
                    _mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");
                    if (isDailog)
                    {
                        // ShowDialog blocks this call until the dialog is closed, for example by
                        // CloseWaitDailog(true) setting DialogResult.
                        _mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        // The modeless path returns at once so the caller can keep working while
                        // the dialog stays on top.
                        _mWaitDailog.TopLevel = true;
                        _mWaitDailog.StartPosition = FormStartPosition.CenterParent;//如果锁屏需要提示
                        _mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Warn);
            }
        }

        /// <summary>
        /// 显示等待提示框,isDailog设置为True，则代表需要强制用户点击（弹出主进程一直等待）
        /// </summary>
        private void ShowWaitDialog(int groupNo, bool isDailog = false)
        {
            try
            {
                if (_mWaitDailog != null && _mWaitDailog.Visible)
                {
                    _mWaitDailog.Close();
                }
                if (_mWaitDailog == null)
                {
                    _mWaitDailog = new FrmWaitNew();
                    _mWaitDailog.StartPosition = FormStartPosition.CenterParent;//如果锁屏需要提示
                    // Same as the overload above except for the text; for example groupNo 3 gives
                    // "第3 组数据正在处理 ...".
                    _mWaitDailog.SetFrmWaitValue("请稍候", "第" + groupNo + " 组数据正在处理 ...");
                    if (isDailog)
                    {
                        _mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        _mWaitDailog.TopLevel = true;
                        _mWaitDailog.StartPosition = FormStartPosition.CenterParent;//如果锁屏需要提示
                        _mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Warn);
            }
        }

        /// <summary>
        /// 设置退款申请单或退货单状态
        /// </summary>
        private void SetVoucherState()
        {

            // Closure wins over audit: a non-empty closer always gives EndCase; otherwise an empty
            // auditor gives Add and a filled one gives Edit.
            if (dtHeadData == null || dtHeadData.Rows.Count == 0) return;
            DataRow drHead = dtHeadData.Rows[0];

            if (string.IsNullOrEmpty(drHead["ccloser"].ToString()))  //未关闭
            {
                if (string.IsNullOrEmpty(drHead["cauditer"].ToString())) //未审核
                {
                    Voucher.SetVoucherState(EBVoucherState.Add);
                }
                else  //已审核
                {
                    Voucher.SetVoucherState(EBVoucherState.Edit);
                }
            }
            else  //已关闭
            {
                Voucher.SetVoucherState(EBVoucherState.EndCase);
            }

            //控制退款金额字段，是否可以手工修改，如果退货申请单已经生成了，则退款金额不能手工编辑【退款申请单详情过来是不存在refund_id字段的。退货申请单详情没有收货状态】
            if (string.IsNullOrEmpty(drHead["refund_id"].ToString()))
            {
                // refund_fee is editable only when the head has an empty refund_id; any value
                // there locks the field.
                Voucher.SetBodyFieldCanModify("refund_fee", true);
            }
            else
            {
                Voucher.SetBodyFieldCanModify("refund_fee", false);
            }
        }


        private void SetNotInboundBtn()//未收货
        {
            // Only the listed buttons are disabled; the exchange buttons are left to
            // exchangeBtnEnable, which sets them from the head flag.
            btnInbound.Enabled = false;                 //收货
            btnUnInbound.Enabled = false;               //反收货
            btnAgreeBackMoney.Enabled = false;          //退款经理退款
            btnApprove.Enabled = false;                 //审核
            btnGiftHandle.Enabled = false;              //赠品处理
            btnCancelSplit.Enabled = false;             //取消拆分
            btnSplitLine.Enabled = false;               //拆分
            exchangeBtnEnable();                        //执行换货
        }
        private void SetButtonEnableOnVoucherApproved()
        {

            string inbound_status = Voucher.GetHeadValue("inbound_status");

            // An empty inbound status is treated as "2", so a new voucher gets the not-received
            // button set; values other than "0", "1" and "2" leave all buttons unchanged.
            if (string.IsNullOrEmpty(inbound_status))
                inbound_status = "2";

            if (inbound_status == "2")//未收货 ""null或2
            {
                SetNotInboundBtn();
            }
            else if (inbound_status == "0")//已收货 0
            {
                // With status "0" receiving and split actions are available, while approve,
                // unreceive, refund and gift handling stay off.
                btnInbound.Enabled = true;
                btnUnInbound.Enabled = false;
                btnAgreeBackMoney.Enabled = false;
                btnApprove.Enabled = false;
                btnGiftHandle.Enabled = false;
                btnCancelSplit.Enabled = true;
                btnSplitLine.Enabled = true;
                exchangeBtnEnable();
            }
            else if (inbound_status == "1")//已退款 1
            {
                SetButtonEnableOnVoucherInbound();
            }

        }

        private void SetButtonEnableOnVoucherUnApproved()
        {
            // Each of these state methods ends with exchangeBtnEnable, so the two exchange buttons
            // always follow isExchangeGood rather than the state.
            btnUnApprove.Enabled = false;
            btnAgreeBackMoney.Enabled = false;
            btnInbound.Enabled = false;
            btnUnInbound.Enabled = false;
            btnSplitLine.Enabled = false;
            btnCancelSplit.Enabled = false;
            exchangeBtnEnable();
        }

        private void SetButtonEnableOnVoucherInbound()
        {
            // In this state only unreceive and the refund-manager refund remain enabled among the
            // listed buttons.
            btnUnApprove.Enabled = false;
            btnApprove.Enabled = false;
            btnApprove.Enabled = false;
            btnInbound.Enabled = false;
            btnGiftHandle.Enabled = false;
            btnUnInbound.Enabled = true;
            btnAgreeBackMoney.Enabled = true;
            btnCancelSplit.Enabled = false;
            btnSplitLine.Enabled = false;
            exchangeBtnEnable();

        }

        private void SetButtonEnableOnVoucherUnInbound()
        {
            // Receiving, unapprove and split actions are enabled; refund, gift handling and
            // approve are disabled.
            btnUnInbound.Enabled = false;
            btnAgreeBackMoney.Enabled = false;
            btnGiftHandle.Enabled = false;
            btnApprove.Enabled = false;
            btnInbound.Enabled = true;
            btnUnApprove.Enabled = true;
            btnCancelSplit.Enabled = true;
            btnSplitLine.Enabled = true;
            exchangeBtnEnable();
        }

        /// <summary>
        /// 换货执行按钮disable
        /// </summary>
        private void exchangeBtnEnable()
        {
            // Only "1" disables both exchange buttons; any other value, including empty, enables
            // them.
            var isExchange = Voucher.GetHeadValue("isExchangeGood");
            if (isExchange == "1")
            {
                btnExchangeExcute.Enabled = false;
                btnExecChange.Enabled = false;
            }
            else
            {
                btnExchangeExcute.Enabled = true;
                btnExecChange.Enabled = true;
            }
        }

        /// <summary>
        /// 退款按钮disable
        /// </summary>
        private void returnMoneyBtnEnable()
        {
            // Only "1" disables the refund button; any other value enables it.
            var isReturnMoney = Voucher.GetHeadValue("isSuccessReturn");
            if (isReturnMoney == "1")
            {
                btnAgreeBackMoney.Enabled = false;
            }
            else
            {
                btnAgreeBackMoney.Enabled = true;
            }

        }

        /// <summary>
        /// 退款申请单退款成功后各按钮状态 -不允许修改
        /// </summary>
        private void isClosedBtnEnable()
        {
            // Acts only when isClosed is "1"; for any other value no button is touched, so the
            // current states stay as they are.
            var isClosed = Voucher.GetHeadValue("isClosed");
            if (isClosed == "1")
            {
                btnAddLine.Enabled = false;
                btnDelLine.Enabled = false;
                btnApprove.Enabled = false;
                btnApprove.Enabled = false;
                btnCancelSplit.Enabled = false;
                btnExchangeExcute.Enabled = false;
                btnExchangeToReturn.Enabled = false;
                btnExecChange.Enabled = false;
                btnGiftHandle.Enabled = false;
                btnInbound.Enabled = false;
                btnSave.Enabled = false;
                btnUnApprove.Enabled = false;
                btnUnInbound.Enabled = false;
                btnUpdateToken.Enabled = false;
                btnAgreeBackMoney.Enabled = false;
                btnSplitLine.Enabled = false;
                // 禁止编辑数据
                this.ChangeModify();

            }

        }

        #endregion



        protected override void SetVoucherState(EBVoucherState state)
        {
            // Adds nothing of its own; the base implementation does all the work.
            base.SetVoucherState(state);
        }

        private void FrmRefundVoucher_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Resets the flag that ColumnSet sets, so it stays true only while this form is open.
            ConstClass.IsRefundCol = false;
        }

        private void btnExchangeToReturn_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The loading message is shown once for the request and again for the refresh event,
            // and hidden after each.
            _loading.ShowMessage();
            this.Focus();
            Voucher.ProtectUnLoad();//数据保护

            Dictionary<string, string> dicIDs = new Dictionary<string, string>();
            dicIDs.Add(m_autoid, Voucher.GetHeadValue("pubts"));

            CommonActionHttp ca = new CommonActionHttp();
            // Unlike RefundApprove, the id is passed directly rather than joined from a list; the
            // id-to-pubts map still goes with it.
            ca.PostRefundHandle(m_autoid, "refundExchangeToReturn", dicIDs, null);
            _loading.HideMessage();
            DevTips.ShowMsg(ca.GetMsgPop(), DevTips.MsgType.Info);
            _loading.ShowMessage();
            if (EventSaveColRefresfVoucherNotPop != null)
            {
                EventSaveColRefresfVoucherNotPop(m_autoid, true, _billnum);
            }
            // Runs after the refresh event so the exchange buttons reflect the isExchangeGood
            // value now in the head.
            exchangeBtnEnable();
            _loading.HideMessage();
        }
    }
}
