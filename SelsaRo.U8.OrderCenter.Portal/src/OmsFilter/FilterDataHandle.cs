/*
 * Parses a filter template JSON into a JObject and pulls DataTables out of it. GetFilterData and
 * GetSoulutionComData both walk the direct children of "data", looking for a child whose own
 * "data" holds an AllFilterModel or CommonModel node. Each hit is wrapped as {"controls": ...} and
 * passed through JsonHelper, and the first table of the result is taken. GetEnumArryData applies
 * the same wrapping to a JSON fragment passed in by the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;

namespace SelsaRo.U8.OrderCenter.Portal.OmsFilter
{
    public class FilterDataHandle
    {
        JObject jo;
        private string _jsonTemplate;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="jsonTemplate">模板json字符串</param>

        public FilterDataHandle(string jsonTemplate)
        {
            _jsonTemplate = jsonTemplate;
            Init();
        }

        /// <summary>
        /// Rebuilds jo from the stored template string. The constructor calls it, and calling it
        /// again discards the current JObject and reparses the template.
        /// </summary>
        public void Init()
        {
            jo = JObject.Parse(_jsonTemplate);
        }


        /// <summary>
        /// 获取筛选列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetFilterData()
        {
            string controlJson = string.Empty;
            DataTable controlData = new DataTable();
            JToken token = jo["data"];
            foreach (JToken itemBlock in token)
            {
                //与第一层同级的节点
                if (itemBlock.ToString().Contains("data") && itemBlock["data"] != null)
                {
                    // When several blocks carry AllFilterModel, the last one processed supplies
                    // the table; with none, an empty DataTable is returned.
                    if (itemBlock["data"].ToString().Contains("AllFilterModel") && itemBlock["data"]["AllFilterModel"] != null)
                    {                  
                        controlJson = itemBlock["data"]["AllFilterModel"].ToString();
                        // Wrapping the value as the "controls" property gives JsonHelper an object
                        // root; for example [{"a":1}] becomes {"controls":[{"a":1}]}, a DataSet
                        // whose first table holds one row.
                        controlJson = "{\"controls\":" + controlJson + "}";
                        DataSet control = JsonHelper.GetJsonToDataSet(controlJson);//需要将字符串转换成Dataset类型
                        controlData = control.Tables[0];
                        
                    }
                }             
            }

            return controlData;
        }

        /// <summary>
        /// 获取下拉框所需数据
        /// 成功信息、失败原因、退款方式、退款表头状态、退款状态等信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetSoulutionComData()
        {
            string controlJson = string.Empty;
            DataTable controlData = new DataTable();
            JToken token = jo["data"];
            foreach (JToken itemBlock in token)
            {
                //与第一层同级的节点
                if (itemBlock.ToString().Contains("data") && itemBlock["data"] != null)
                {
                    // Uses the same scan as GetFilterData but for the CommonModel node, and again
                    // the last matching block wins.
                    if (itemBlock["data"].ToString().Contains("CommonModel") && itemBlock["data"]["CommonModel"] != null)
                    {
                        controlJson = itemBlock["data"]["CommonModel"].ToString();
                        controlJson = "{\"controls\":" + controlJson + "}";
                        DataSet control = JsonHelper.GetJsonToDataSet(controlJson);//需要将字符串转换成Dataset类型
                        controlData = control.Tables[0];

                    }
                }
            }

            return controlData;
        }

        /// <summary>
        /// 获取状态的枚举值筛选条件数据
        /// </summary>
        /// <param name="jsonStr">枚举值筛选条件对应的json字符串</param>
        public static DataTable GetEnumArryData(string jsonStr)
        {
            DataTable tableEnums = new DataTable();
            // The fragment is expected to be a bare JSON value such as an array; it is wrapped
            // under "controls" the same way as in the instance methods.
            jsonStr = "{\"controls\":" + jsonStr + "}";
            DataSet enums = JsonHelper.GetJsonToDataSet(jsonStr);//需要将字符串转换成Dataset类型
            tableEnums = enums.Tables[0];
            return tableEnums;
        }
    }
}
