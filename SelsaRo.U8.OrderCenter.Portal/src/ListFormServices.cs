/*
 * Builds the column template and the data rows for the portal's list screens. SetTemplateAndData
 * picks a template name and a row-fetch call by list type. GetTemplate parses the view reply and
 * walks its nested containers through AddControls, making one EbVoucherEntity per control and
 * turning them into a table. GetData checks the reply code and takes the "root" table out of the
 * data string. ParamsDic is static shared state read only by the log list, so it must be set
 * before that list is loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.Portal.OmsVoucher;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 列表界面服务：按列表类型取列表模板（/bill/getview 的栏目）和列表数据（/uiBind/* 等）
    /// </summary>
    public static class ListFormServices
    {
        /// <summary>
        /// 处理日志列表模板名
        /// </summary>
        public const string ErrorLogList = "ErrorLog_ListColumns";
        /// <summary>
        /// 退货行拆分列表模板名
        /// </summary>
        public const string RefundSplitLineList = "RefundSplitLine_ListColumns";

        /// <summary>
        /// 列表查询参数（日志列表的筛选条件）
        /// </summary>
        public static Dictionary<string, string> ParamsDic { get; set; }

        /// <summary>
        /// 设置列表模板和数据
        /// </summary>
        /// <param name="listType">列表类型</param>
        /// <param name="strFilter">单据id串，如 1,2 或 (1,2)</param>
        /// <param name="dtTemplate">列表模板（表体模板）</param>
        /// <param name="dtData">列表数据</param>
        /// <param name="bOnlyData">只取数据，已有模板时不再取模板</param>
        /// <param name="listNo">第几个列表（两张子表列表的上表为1，下表为2）</param>
        /// <param name="flag">附加标志</param>
        public static void SetTemplateAndData(EnumListType listType, string strFilter, ref DataTable dtTemplate, ref DataTable dtData, bool bOnlyData, int listNo, string flag = "")
        {
            // Whitespace and surrounding parentheses are stripped, so " (1,2) " becomes "1,2"; a
            // null filter becomes an empty string.
            string ids = (strFilter ?? "").Trim().TrimStart('(').TrimEnd(')');
            string templateName = string.Empty;
            // Stays null for 批量拆单, 退货行拆分 and any type the switch doesn't list, and a null json
            // later gives an empty DataTable. Unlisted types also keep an empty template name.
            string json = null;
            switch (listType)
            {
                case EnumListType.赠品调整:
                    templateName = ConstClass.TradeReplaceGiftList;
                    json = PubFuncYH.GetGiftAdjustData(ids);
                    break;
                case EnumListType.商品调整:
                    templateName = ConstClass.TradeItemAdjust;
                    json = PubFuncYH.GetProductAdjustData(ids);
                    break;
                case EnumListType.手工拆单:
                    templateName = ConstClass.TradeManualSplit;
                    json = PubFuncYH.GetSplitByHandData(ids);
                    break;
                case EnumListType.手工合并:
                    templateName = ConstClass.TradeHandMerge;
                    json = PubFuncYH.GetMergeByHandData(ids);
                    break;
                case EnumListType.批量拆单:
                    //拆分的商品由用户参照录入
                    templateName = ConstClass.TradeSplitItemList;
                    break;
                case EnumListType.出库称重:
                    templateName = ConstClass.WeightAndExpressColset;
                    json = PubFuncYH.GetQueryExpressDetail(ids);
                    break;
                case EnumListType.关联Sku:
                    templateName = ConstClass.getSimpleListName(listType);
                    json = PubFuncYH.GetTradeMatchSkuByHandData(ids);
                    break;
                case EnumListType.发货明细:
                    // 发货明细 and 退货明细 feed a screen with two grids: listNo 1 picks the order-level
                    // template and data, and any other value picks the shipment-level ones.
                    templateName = listNo == 1 ? ConstClass.TradeShipdetailOrderList : ConstClass.TradeShipdetailShipList;
                    json = listNo == 1 ? PubFuncYH.GetShipdetail_Orders(ids) : PubFuncYH.GetShipdetail_Ships(ids);
                    break;
                case EnumListType.退货明细:
                    templateName = listNo == 1 ? ConstClass.RefundShipdetailOrderList : ConstClass.RefundShipdetailShipList;
                    json = PubFuncYH.GetRefundShipdetail(ids, listNo == 1 ? ConstClass.ActionRefundShipDetailUp : ConstClass.ActionRefundShipDetailDown, listNo == 1 ? "up" : "down");
                    break;
                case EnumListType.日志:
                    templateName = ErrorLogList;
                    // An unset ParamsDic is replaced by an empty dictionary, so the query runs
                    // without filters.
                    json = PubFuncYH.GetQueryErrorLogs(ParamsDic ?? new Dictionary<string, string>());
                    break;
                case EnumListType.退货行拆分:
                    //拆分行由用户录入
                    templateName = RefundSplitLineList;
                    break;
            }
            // The template is fetched again unless bOnlyData is true and the caller already has
            // one; with bOnlyData true and a null template, it is still fetched.
            if (!bOnlyData || dtTemplate == null)
            {
                dtTemplate = GetTemplate(templateName);
            }
            // Data is always replaced, even when the template is reused.
            dtData = json == null ? new DataTable() : GetData(json);
        }

        /// <summary>
        /// 取列表模板：视图中所有容器的栏目，转为单据控件的模板（fieldname、carditemname、showit…）
        /// </summary>
        private static DataTable GetTemplate(string templateName)
        {
            List<EbVoucherEntity> entities = new List<EbVoucherEntity>();
            string ret = PubFuncYH.OmsGetViewRetrunJson(templateName);
            JObject jo = JObject.Parse(ret);
            // A reply whose data is not a JSON object is logged and its message shown; the empty
            // entity list still yields a template table named after templateName.
            if (jo["data"] is JObject)
            {
                AddControls(jo["data"]["viewApplication"]["view"]["containers"], entities);
            }
            else
            {
                Logger.LogErr("取列表模板失败 " + templateName + "：" + ret);
                DevTips.ShowMsg((string)jo["message"], DevTips.MsgType.Error);
            }
            DataTable dt = ListMapTable.ListToTable(entities);
            dt.TableName = templateName;
            return dt;
        }

        /// <summary>
        /// Depth-first walk: each container's own controls are added in order, then its nested
        /// containers, so a parent's columns come before its children's. A null token ends the
        /// recursion, and a container with no controls adds nothing.
        /// </summary>
        private static void AddControls(JToken containers, List<EbVoucherEntity> entities)
        {
            if (containers == null)
            {
                return;
            }
            foreach (JToken container in containers)
            {
                foreach (JToken control in container["controls"] ?? new JArray())
                {
                    ControlsItem itm = control.ToObject<ControlsItem>();
                    EbVoucherEntity ebEntity = new EbVoucherEntity();
                    ebEntity.fieldname = itm.cName;
                    // A non-empty cShowCaption overrides cCaption as the column header.
                    ebEntity.carditemname = string.IsNullOrEmpty(itm.cShowCaption) ? itm.cCaption : itm.cShowCaption;
                    ebEntity.showit = PubFuncVoucher.ConvertToBoolean(itm.bShowIt);
                    ebEntity.canmodify = PubFuncVoucher.ConvertToBoolean(itm.bCanModify);
                    ebEntity.fieldtype = PubFuncVoucher.ConvertToInt32(itm.iFieldType);
                    // Only a cControlType of "refer", in any letter case, marks a reference column
                    // (1); null or any other value gives 0.
                    ebEntity.refertype = (itm.cControlType ?? "").ToLower() == "refer" ? 1 : 0;
                    ebEntity.refid = itm.cRefType;
                    ebEntity.numpoint = PubFuncVoucher.ConvertToInt32(itm.iNumPoint);
                    ebEntity.width = PubFuncVoucher.ConvertToInt32(itm.iColWidth);
                    ebEntity.isenum = PubFuncVoucher.ConvertToBoolean(itm.bEnum);
                    ebEntity.enumtypestring = itm.cEnumString;
                    // Only the exact lowercase string "true" sets needsum to 1; for example,
                    // "True" or "1" gives 0.
                    ebEntity.needsum = itm.bNeedSum == "true" ? 1 : 0;
                    ebEntity.formatdata = itm.cFormatData;
                    ebEntity.Order = PubFuncVoucher.ConvertToInt32(itm.iOrder);
                    entities.Add(ebEntity);
                }
                AddControls(container["containers"], entities);
            }
        }

        /// <summary>
        /// 取列表数据：应答 {code,message,data}，data 为行数组的json串
        /// </summary>
        private static DataTable GetData(string json)
        {
            // Only code "200" counts as success. A null result or any other code is logged and
            // shown, falling back to the raw json when nothing could be parsed, and yields an
            // empty table.
            ResultMsg result = JsonConvert.DeserializeObject<ResultMsg>(json);
            if (result == null || result.code != "200")
            {
                Logger.LogErr("取列表数据失败：" + json);
                DevTips.ShowMsg(result == null ? json : result.message, DevTips.MsgType.Error);
                return new DataTable();
            }
            // data is itself a JSON string; it is converted by JsonHelper.GetJsonToDataSetFrmTwo,
            // and an empty string or a missing "root" table gives an empty DataTable.
            DataSet ds = string.IsNullOrEmpty(result.data) ? null : JsonHelper.GetJsonToDataSetFrmTwo(result.data);
            if (ds == null || !ds.Tables.Contains("root"))
            {
                return new DataTable();
            }
            return ds.Tables["root"];
        }
    }
}
