/*
 * Static helpers that send SQL text to a remote service through one shared HTTP helper and return
 * the reply as a DataTable, read one account setting through that query, decide how lookup results
 * are filled, and fetch lookup data without opening the lookup window. GetDataTable is the only
 * path to the service here. The account-setting reader builds on it, so a failed query there
 * simply reads as false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using log4net;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.OmsDevRef;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 列表及单据界面的公共方法：经服务执行查询SQL、参照取数、日志
    /// </summary>
    public static class PubFuncList
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(PubFuncList));

        /// <summary>
        /// 旧版（加密）服务的连接，整个程序共用一个
        /// </summary>
        internal static readonly HttpHelper.HttpHelper helper = new HttpHelper.HttpHelper();

        /// <summary>
        /// 把SQL发给服务（/common/query）执行，返回以tableName命名的结果表；服务返回失败时记日志并返回空表
        /// </summary>
        public static DataTable GetDataTable(string ssql, string tableName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SqlStr", ssql);
            // The SQL travels under the key SqlStr with an empty second argument, and the raw
            // reply text is parsed on the next line.
            string retData = helper.post(HttpHelper.HttpHelper.URL + "/common/query", "", dic);
            JsonResult<DataTable> result = ParseTools.Parsemsg<DataTable>(retData);
            // Success needs both code 1 and an empty msg. For example, code 1 with msg "timeout"
            // still counts as failure and falls to the empty-table branch.
            DataTable dt = result.code == 1 && string.IsNullOrEmpty(result.msg) ? result.data : null;
            if (dt == null)
            {
                log.Error("获取数据表失败：" + result.msg + " ssql = " + ssql);
                // On failure callers get an empty table with no columns instead of null, so they
                // can read Rows.Count directly.
                dt = new DataTable();
            }
            // The name is applied on both the success and the failure path.
            dt.TableName = tableName;
            return dt;
        }

        /// <summary>
        /// 账套参数：订单审核是否跳过可用量检查（accinformation中eb的bPassOrderAuditCheckAvaQty）
        /// </summary>
        public static bool GetAccInformation_bPassOrderAuditCheckAvaQty()
        {
            DataTable dt = GetDataTable("select cvalue from accinformation where csysid = 'eb' and cname = 'bPassOrderAuditCheckAvaQty'", "accinformation");
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            // Only the first row counts, and the text is trimmed and lowercased. So " True " and
            // "1" give true, while "0", "yes" or an empty value give false.
            string value = dt.Rows[0]["cvalue"].ToString().Trim().ToLower();
            return value == "1" || value == "true";
        }

        /// <summary>
        /// 参照返回后是否把返回的各列按同名字段全部填入。
        /// 本地配置的参照（RefCtrlSet.xml）按配置的对应关系填，其余参照按同名字段填
        /// </summary>
        public static bool IsSimpleFillAllReturnField(string cardNum, bool bHeader, string fieldname, string refid)
        {
            // The result depends only on refid. It is false only when refid appears in the
            // configured list, and true for every other id.
            return !RefConfig.ReturnReflist().Contains(refid);
        }

        /// <summary>
        /// 不弹出参照界面，按输入值直接取参照数据（第一页）
        /// </summary>
        public static DataTable GetPopDevRefNoInterfaceData(string refid, bool bHeader, int row, string fieldname, string fieldvalue)
        {
            // RefData is static, so these values are shared with every other user of it.
            RefData.editFieldName = fieldname;
            RefData.bHeader = bHeader;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("refCode", refid);
            parameters.Add("likeValue", fieldvalue);
            // The typed value goes out as likeValue, and 20 and 1 are passed straight to GetData.
            return RefData.GetData(parameters, 20, 1);
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        public static void LogInfo(string msg)
        {
            log.Info(msg);
        }
    }
}
