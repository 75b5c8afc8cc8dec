/*
 * Parses a JSON response once in the constructor and reads two things from it: the list's column
 * controls, found under data.viewApplication.view.containers, and the default filter id, found at
 * data.viewmodel.cFilterId.
 */
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaRo.U8.OrderCenter.Portal;
namespace SelsaRo.U8.OrderCenter.Portal.OmsBill
{
    public class OmsListCloum
    {
        JObject jo;

        /// <summary>
        /// JObject.Parse throws if the string is not valid JSON or if its root is not an object.
        /// </summary>
        public OmsListCloum(string jsonStr)
        {
            jo = JObject.Parse(jsonStr);
        }

        /// <summary>
        /// 获取查询的字段的具体信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetListColums()
        {
            string controlJson = string.Empty;
            DataTable dt = new DataTable();
            JToken columns = jo["data"]["viewApplication"]["view"]["containers"];

            //与第一层同级的节点
            foreach (JToken containers in columns)
            {
                string s = containers["cGroupCode"].ToString();
                // Only containers whose group code is "Table_3" or "Tpl_ec_tradevouchlist_data"
                // are used. If both appear, the later one replaces the earlier table; if neither
                // appears, an empty DataTable is returned.
                if (containers["cGroupCode"].ToString() == "Table_3" || containers["cGroupCode"].ToString() == "Tpl_ec_tradevouchlist_data")
                {
                    controlJson = containers["controls"].ToString();
                    // The controls array is wrapped as the "controls" property of an object so
                    // that JsonHelper can produce a DataSet, whose first table is taken.
                    controlJson = "{\"controls\":" + controlJson + "}";
                    DataSet controls = JsonHelper.GetJsonToDataSet(controlJson);//需要将字符串转换成Dataset类型
                    dt = controls.Tables[0];
                }
            }         

            return dt;
        }

        /// <summary>
        /// 获取当前列表的缺省方案
        /// </summary>
        /// <returns></returns>
        public string GetGFilterId()
        {
            // A missing data or viewmodel node makes the indexing throw, because it is applied to
            // a null token.
            JToken columnsFilterId = jo["data"]["viewmodel"]["cFilterId"];
            return columnsFilterId.ToString();
        }

    }
}
