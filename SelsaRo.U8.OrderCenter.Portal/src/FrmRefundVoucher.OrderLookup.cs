/*
 * Looks up trade orders by the trade number typed into a text box when Return is pressed, and
 * turns the match into refund voucher data. AddCondition appends a trade-number filter to the
 * query parameters, and GetListData runs the query while the static ConstClass.refEnum is switched
 * to Refund. On exactly one match, the order's head and detail lines are fetched and
 * FilterNotRefundFinish drops refunded lines. The remaining line ids go through the static
 * PubFuncYH.refundParamsDic into PostRefundHandle, and the result tables go to
 * DsformOnEventRefundRefTradeOkHandle. With two or more matches, a modal FrmMain list opens
 * instead and is wired to that same handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmRefundVoucher : FrmVoucherBase
    {
        /// <summary>
        /// Only the Return key does anything; any exception in the lookup is caught, logged and
        /// hides the loading indicator.
        /// </summary>
        protected override void EBCtrl_eventTxtKeyDownHanleCtl(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    _loading.ShowMessage();
                    // The text edit raising the event supplies the trade number, trimmed before
                    // use.
                    var ebr = sender as DevExpress.XtraEditors.TextEdit;
                    // The ebFilters list is the same instance AddCondition appends the
                    // trade-number filter to.
                    var ebFilters = new List<Dictionary<string, object>>();
                    var ebBatchCondition = new Dictionary<string, object>();
                    var paramData = new Dictionary<string, object>();
                    var systemconditions = new List<OmsBill.SystemCondition>();
                    paramData.Add("systemConditions", systemconditions);
                    paramData.Add("ebFilterConditions", ebFilters);
                    paramData.Add("ebBatchConditions", ebBatchCondition);

                    // AddCondition returns the same paramData dictionary it receives, so tidCon
                    // and paramData are one object.
                    var tidCon = AddCondition(paramData, ebr.Text.Trim());
                    int pageRecordCount = 0;
                    // The global mode is saved and set to Refund only around the query call, then
                    // restored; the query asks for page 1 with up to 1000 rows, and
                    // pageRecordCount is filled by reference.
                    RefEnum oldRefEnum = ConstClass.refEnum;
                    ConstClass.refEnum = RefEnum.Refund;
                    DataTable ordertable = OmsBill.OmsBillData.GetListData(enumCardType.MergeList, tidCon, 1000,
                        1, ref pageRecordCount, TradeEnum.订单);

                    //还原之前的值
                    ConstClass.refEnum = oldRefEnum;
                    _loading.HideMessage();
                    // A null or empty result shows an error and stops; the loading indicator is
                    // already hidden here.
                    if (ordertable == null || ordertable.Rows.Count == 0)
                    {
                        DevTips.ShowMsg("参照的订单不存在或者已全部退", DevTips.MsgType.Error);
                        return;
                    }

                    if (ordertable != null && ordertable.Rows.Count == 1)
                    {
                        //调用退款接口,根据交易编码，查退款数据
                        string tradeOrderJson = PubFuncYH.OmsGetHeadAndBodyData(ordertable.Rows[0]["id"].ToString(), "ec_tradeorder_audit");
                        var tradeOrderDs = new DataSet();
                        tradeOrderDs = JsonHelper.GetJsonToDataSet(tradeOrderJson);
                        var tradeOrderTb = tradeOrderDs.Tables["data"];

                        //过滤退货完成的数据
                        DataTable tradeOrderDetail = FilterNotRefundFinish(tradeOrderDs.Tables["tradeOrderDetail"]);

                        var pubTs = new Dictionary<string, string>();
                        var orderIds = new List<string>();

                        var bodyIds =
                            (from DataRow dr in tradeOrderDetail.Rows
                             select dr["id"].ToString()).ToList();
                        orderIds.Add(tradeOrderTb.Rows[0]["id"].ToString());
                        // pubTs maps the head id to its pubts value and is sent with the refund
                        // request.
                        pubTs.Add(tradeOrderTb.Rows[0]["id"].ToString(), tradeOrderTb.Rows[0]["pubts"].ToString());
                        var orderIdStr = string.Join(",", orderIds.ToArray());
                        var bodyIdStr = string.Join(",", bodyIds.ToArray());
                        var p = new Dictionary<string, object>();
                        p.Add("bodyIds", bodyIdStr);
                        // refundParamsDic is static, so it is set just before PostRefundHandle and
                        // replaced by an empty dictionary right after, limiting the body ids to
                        // this one call.
                        PubFuncYH.refundParamsDic = p;
                        //退款单明细表
                        DataTable dtRefundMatchRoots = new DataTable();
                        DataTable orderDetail = new DataTable();
                        var resultjson = PubFuncYH.PostRefundHandle(orderIdStr, "refundOrderAddRef", pubTs);
                        PubFuncYH.refundParamsDic = new Dictionary<string, object>();
                        // The response is classified by substring; if it contains neither "200"
                        // nor "999", both tables stay empty and the handler below still runs.
                        if (resultjson.Contains("200"))
                        {
                            var msg = JsonConvert.DeserializeObject<ResultMsg>(resultjson);
                            // An empty data field shows the returned message and refreshes, yet
                            // execution still reaches the handler with empty tables.
                            if (string.IsNullOrEmpty(msg.data))
                            {
                                DevTips.ShowMsg(msg.message, DevTips.MsgType.Error);
                                RefreshData();
                            }
                            else
                            {
                                // The data payload is wrapped as the value of a RefundMatchRoots
                                // property so the converter yields a table of that name; the
                                // detail table is read from the same DataSet.
                                var djson = "{\"RefundMatchRoots\":" + msg.data + "}";
                                var ds = new DataSet();
                                ds = JsonHelper.GetJsonToDataSet(djson);
                                dtRefundMatchRoots = ds.Tables["RefundMatchRoots"];
                                orderDetail = ds.Tables["refundOrderDetail"];
                            }
                        }
                        else if (resultjson.Contains("999"))
                        {
                            // A "999" response shows its message and returns without calling the
                            // handler.
                            var msg = JsonConvert.DeserializeObject<ResultMsg>(resultjson);
                            DevTips.ShowMsg(msg.message, DevTips.MsgType.Error);
                            return;
                        }
                        DsformOnEventRefundRefTradeOkHandle(dtRefundMatchRoots, orderDetail);
                    }
                    else if (ordertable != null && ordertable.Rows.Count >= 2)
                    {
                        var m_HttpHelper = new HttpHelper.HttpHelper();
                        var frm_Voucher = new FrmMain(enumCardType.enumRefundRefTrade);
                        //设置退款的操作
                        ConstClass.refEnum = RefEnum.Refund;
                        // A confirmed selection in the dialog feeds the same handler used by the
                        // single-match path.
                        frm_Voucher.EventRefundRefTradeOkHandle +=
                            DsformOnEventRefundRefTradeOkHandle;

                        frm_Voucher.Text = "订单参照列表";
                        // The typed trade number is handed to the dialog for its own lookup.
                        frm_Voucher.TidRef = ebr.Text.Trim();
                        frm_Voucher.WindowState = FormWindowState.Normal;
                        frm_Voucher.FormBorderStyle = FormBorderStyle.Fixed3D;
                        // InitForm has to run before loadFrm; the window is then maximized and
                        // shown modally, blocking until closed.
                        frm_Voucher.InitForm(m_HttpHelper, enumCardType.enumRefundRefTrade, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", "", "");
                        frm_Voucher.loadFrm();
                        frm_Voucher.WindowState = FormWindowState.Maximized;
                        frm_Voucher.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, at info level; the user sees no error
                    // here.
                    Type t = MethodBase.GetCurrentMethod().DeclaringType;
                    log4net.ILog log = log4net.LogManager.GetLogger(t);
                    log.Info("回车参照：" + ex.Message);
                    _loading.HideMessage();
                }
            }
        }
        /// <summary>
        /// 交易单号参照
        /// </summary>
        /// <param name="paramData"></param>
        /// <param name="tid"></param>
        /// <returns></returns>
        private static Dictionary<string, object> AddCondition(Dictionary<string, object> paramData, string tid)
        {
            // demo1 holds the caller's existing filter list reference, or null when the key is
            // absent.
            var demo1 = new Dictionary<string, object>();
            demo1["ebFilterConditions"] = paramData.ContainsKey("ebFilterConditions")
                ? paramData["ebFilterConditions"]
                : null;

            // The filter entry pairs the cell description with value1 as the trade number and
            // value2 as null, a single value rather than a range or multi-select.
            var wareMap = new Dictionary<string, object>();
            var cellInfo = new EBFilter.CellInfo();
            cellInfo.Caption = "交易编号";
            cellInfo.EdtName = "tid";
            cellInfo.FieldName = "tid";
            cellInfo.IsEnum = false;
            cellInfo.Operator = "";
            cellInfo.MultSelect = "0";
            cellInfo.RangeInput = "0";
            cellInfo.RefType = EBFilter.CellRefType.None;
            wareMap.Add("cellInfo", cellInfo);
            wareMap.Add("value1", tid);
            wareMap.Add("value2", null);

            var conditions = new List<Dictionary<string, object>>();
            // When a list already exists, that same object is reused, so the new entry lands in
            // the caller's list; otherwise a fresh list is created.
            if (demo1["ebFilterConditions"] != null)
            {
                conditions =
                    (List<Dictionary<string, object>>)demo1["ebFilterConditions"];
            }
            conditions.Add(wareMap);
            // The list is stored back under the key whether or not the key existed.
            if (paramData.ContainsKey("ebFilterConditions"))
            {
                paramData["ebFilterConditions"] = conditions;
            }
            else
            {
                paramData.Add("ebFilterConditions", conditions);
            }

            return paramData;
        }
        /// <summary>
        /// Keeps detail rows whose cRefundState is not "1". Returns the input unchanged when that
        /// column is missing, and a new table with no columns when the input is null or empty or
        /// every row is filtered out.
        /// </summary>
        private DataTable FilterNotRefundFinish(DataTable dataTable)
        {
            DataTable dt = new DataTable();
            var editRow = new List<DataRow>();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                string fieldName = "cRefundState";
                if (dataTable.Columns.Contains(fieldName))
                {
                    foreach (DataRow dtRow in dataTable.Rows)
                    {
                        if (dtRow[fieldName] == null)
                            editRow.Add(dtRow);
                        else if (dtRow[fieldName].ToString() != "1")//退款完成
                        {
                            editRow.Add(dtRow);
                        }
                    }
                }
                else
                {
                    return dataTable;
                }
            }
            if (editRow.Count > 0)
            {
                // Kept rows are copied into a new table by the helper.
                dt = DataTableHelper.ToDataTable(editRow.ToArray());
            }
            return dt;
        }
        /// <summary>
        /// Releases designer components only when disposing, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
