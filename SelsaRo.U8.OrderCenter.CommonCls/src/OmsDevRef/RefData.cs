/*
 * Fetches lookup column metadata and paged lookup data from the order service. Callers set the
 * static context properties before opening a lookup, and GetPage copies them into every data
 * request. Post unwraps the JSON root and throws on a non-200 code. When isSplitByGood is set and
 * skurefdata is present, product SKU lookups are answered from skurefdata without a service call.
 * Because the context is static, only one lookup context exists at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.OmsDevRef
{
    /// <summary>
    /// 参照数据：经订单中心服务取参照的栏目（/bill/ref/getRefMeta）与数据（/bill/ref/getRefData）。
    /// 静态属性是界面打开参照前设置的上下文，随每次取数一并发送
    /// </summary>
    public static class RefData
    {
        /// <summary>
        /// 店铺（多个用逗号隔开）
        /// </summary>
        public static string shopIds { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public static string deptId { get; set; }
        /// <summary>
        /// 仓库、存货、批号（序列号参照用）
        /// </summary>
        public static string warehouse { get; set; }
        public static string citemId { get; set; }
        public static string sBachNo { get; set; }
        /// <summary>
        /// 调用参照的字段及是否表头
        /// </summary>
        public static string editFieldName { get; set; }
        public static bool bHeader { get; set; }
        /// <summary>
        /// 附加条件（json）
        /// </summary>
        public static string condition { get; set; }
        /// <summary>
        /// 按商品拆单时，商品参照只取所选订单的商品（skurefdata）
        /// </summary>
        public static bool isSplitByGood { get; set; }
        public static SkuRefData skurefdata { get; set; }

        /// <summary>
        /// 取一页参照数据
        /// </summary>
        /// <param name="parameters">refCode、key、billnum、likeValue</param>
        public static DataTable GetData(Dictionary<string, string> parameters, int pageSize, int pageIndex)
        {
            // Takes only recordList and discards the count; throws if the response has no
            // recordList.
            return GetPage(parameters, pageSize, pageIndex)["recordList"].ToObject<DataTable>();
        }

        /// <summary>
        /// 取一页参照数据及分页信息：DataTable（含选择列selcol）、PagInfo；树形参照只返回treeData
        /// </summary>
        public static Dictionary<string, object> GetDataAndPageInfo(Dictionary<string, string> parameters, int pageSize, int pageIndex)
        {
            JToken data = GetPage(parameters, pageSize, pageIndex);
            Dictionary<string, object> result = new Dictionary<string, object>();
            // Tree lookups return early with only the treeData key, so callers must check for it
            // before reading DataTable or PagInfo.
            if (data["treeData"] != null)
            {
                result.Add("treeData", data["treeData"]);
                return result;
            }
            DataTable dt = data["recordList"].ToObject<DataTable>();
            // Adds an empty boolean column for row selection, matching the selcol row that
            // GetSourceData puts first.
            dt.Columns.Add("selcol", typeof(bool));
            Page page = new Page();
            // The explicit cast throws if recordCount is missing or null.
            page.recordCount = (int)data["recordCount"];
            result.Add("DataTable", dt);
            result.Add("PagInfo", page);
            return result;
        }

        /// <summary>
        /// 取参照栏目：refColumnsTB（cFieldName、cItemName、cName、cCaption、cShowCaption、iOrder、iColWidth、bShowIt、bEnum、cEnumString），首行为选择列
        /// </summary>
        public static Dictionary<string, object> GetSourceData(string refId)
        {
            Dictionary<string, object> post = new Dictionary<string, object>();
            post.Add("refCode", refId);
            // The data token itself is the column list.
            DataTable columns = Post("/bill/ref/getRefMeta", post).ToObject<DataTable>();
            DataRow selcol = columns.NewRow();
            selcol["cFieldName"] = "selcol";
            selcol["cItemName"] = "selcol";
            selcol["cCaption"] = "选择";
            selcol["iOrder"] = 0;
            selcol["iColWidth"] = 0;
            selcol["bShowIt"] = true;
            selcol["bEnum"] = false;
            // InsertAt 0 puts the selection column first, with order 0 and width 0.
            columns.Rows.InsertAt(selcol, 0);
            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add("refColumnsTB", columns);
            return result;
        }

        private static JToken GetPage(Dictionary<string, string> parameters, int pageSize, int pageIndex)
        {
            // refCode is read only when splitting by goods with skurefdata set. In that case
            // paging arguments are ignored and all rows come back as one page; for example, 12
            // SKUs give recordCount 12.
            if (isSplitByGood && skurefdata != null && parameters["refCode"].Contains("productskuref"))
            {
                // skurefdata.data must serialize to a JSON array.
                JArray rows = JArray.FromObject(skurefdata.data);
                return new JObject(new JProperty("recordList", rows), new JProperty("recordCount", rows.Count));
            }
            Dictionary<string, object> post = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> item in parameters)
            {
                post.Add(item.Key, item.Value);
            }
            // Dictionary.Add throws if parameters already contains any of these keys.
            post.Add("pageSize", pageSize);
            post.Add("pageIndex", pageIndex);
            post.Add("editFieldName", editFieldName);
            post.Add("bHeader", bHeader);
            post.Add("shopIds", shopIds);
            post.Add("deptId", deptId);
            post.Add("warehouse", warehouse);
            post.Add("citemId", citemId);
            post.Add("sBachNo", sBachNo);
            if (!string.IsNullOrEmpty(condition))
            {
                // condition must be valid JSON. It is sent as a parsed object rather than a
                // string, and omitted when empty.
                post.Add("condition", JToken.Parse(condition));
            }
            return Post("/bill/ref/getRefData", post);
        }

        /// <summary>
        /// 调用服务，code不为200时以message报错，返回data
        /// </summary>
        private static JToken Post(string method, Dictionary<string, object> post)
        {
            // Appends terminalType=1 to every method path; the reply must be a JSON object with a
            // root member.
            JToken root = JObject.Parse(HttpHelper.HttpHelper.OMSPost(method + "?terminalType=1", post))["root"];
            // The code is compared as text, so a numeric 200 also passes after string conversion.
            if ((string)root["code"] != "200")
            {
                throw new Exception((string)root["message"]);
            }
            // Returns only data; message is read only on failure.
            return root["data"];
        }
    }
}
