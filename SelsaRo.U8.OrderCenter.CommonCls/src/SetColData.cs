/*
 * Parses a service JSON reply once in the constructor and turns arrays of column-setting objects
 * into DataTables with one row per object. GetHeadColSet reads the array under data. GetBodyCloSet
 * walks the nested containers under data.viewApplication.view and builds one table per requested
 * group code. Both go through the same ToTable conversion.
 */
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 栏目设置数据：把服务返回的栏目json转为栏目表，每个栏目一行，列为栏目属性（cName、cShowCaption、iOrder、bShowIt…），值均为文本
    /// </summary>
    public class SetColData
    {
        JObject jo;

        public SetColData(string jsonStr)
        {
            // JObject.Parse throws on text that is not a JSON object, so a bad reply fails here at
            // construction.
            jo = JObject.Parse(jsonStr);
        }

        /// <summary>
        /// 分组栏目（/omsbillmeta/omsgroup 返回，data为栏目数组）
        /// </summary>
        public DataTable GetHeadColSet()
        {
            // A missing data key yields null, which ToTable turns into an empty table.
            return ToTable(jo["data"]);
        }

        /// <summary>
        /// 另一分组返回的栏目，表结构同上
        /// </summary>
        public DataTable GetHeadColSet(string jsonStr)
        {
            return new SetColData(jsonStr).GetHeadColSet();
        }

        /// <summary>
        /// 单据视图（/bill/getview 返回）中cGroupCode在groupNames内的容器，每个生成一张以分组编码命名的栏目表
        /// </summary>
        public DataSet GetBodyCloSet(List<string> groupNames)
        {
            DataSet ds = new DataSet();
            // Each step of this path must be present in the reply.
            AddGroups(jo["data"]["viewApplication"]["view"]["containers"], groupNames, ds);
            return ds;
        }

        private static void AddGroups(JToken containers, List<string> groupNames, DataSet ds)
        {
            foreach (JToken container in containers)
            {
                string groupCode = (string)container["cGroupCode"];
                // A group code that has already been added is skipped. When the same code appears
                // twice, the first container met in depth-first order wins.
                if (groupCode != null && groupNames.Contains(groupCode) && !ds.Tables.Contains(groupCode))
                {
                    DataTable dt = ToTable(container["controls"]);
                    dt.TableName = groupCode;
                    ds.Tables.Add(dt);
                }
                // Child containers are searched whether or not the parent matched, so requested
                // groups can sit at any depth.
                if (container["containers"] != null)
                {
                    AddGroups(container["containers"], groupNames, ds);
                }
            }
        }

        private static DataTable ToTable(JToken controls)
        {
            DataTable dt = new DataTable();
            if (controls == null)
            {
                return dt;
            }
            // This first pass collects the union of property names, so a key that appears only in
            // a later control still gets a column. Every column is a string column, and each
            // element must be a JSON object for the cast.
            foreach (JObject control in controls)
            {
                foreach (JProperty p in control.Properties())
                {
                    if (!dt.Columns.Contains(p.Name))
                    {
                        dt.Columns.Add(p.Name);
                    }
                }
            }
            foreach (JObject control in controls)
            {
                DataRow dr = dt.NewRow();
                foreach (JProperty p in control.Properties())
                {
                    // Strings are copied as is, and a JSON null leaves the cell DBNull. Anything
                    // else is stored as compact JSON text: 3 becomes "3", true becomes "true", and
                    // {"a":1} stays {"a":1}.
                    if (p.Value.Type == JTokenType.String)
                        dr[p.Name] = (string)p.Value;
                    else if (p.Value.Type != JTokenType.Null)
                        dr[p.Name] = p.Value.ToString(Formatting.None);
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
