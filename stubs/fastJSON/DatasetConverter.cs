// 替身(stand-in)：fastJSON 库（不可得）的数据集格式读取。格式：
// {"$schema":{"Info":["表名","列名","列类型(如System.String)", ...每列三项]},"表名":[[行1各列值],[行2各列值], ...], ...}
// DataTable 与 DataSet 同一格式，DataTable 取其中的一张表。
using System;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fastJSON
{
    internal class DatasetConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DataTable) || objectType == typeof(DataSet);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JObject jo = JObject.Load(reader);
            DataSet ds = new DataSet();
            // This reads only the compact schema with an Info list. fastJSON can also write
            // "$schema" as an XML schema string, and this cast throws on that.
            JArray info = (JArray)jo["$schema"]["Info"];
            for (int i = 0; i + 2 < info.Count; i += 3)
            {
                string tableName = (string)info[i];
                if (!ds.Tables.Contains(tableName))
                {
                    ds.Tables.Add(tableName);
                }
                ds.Tables[tableName].Columns.Add((string)info[i + 1], Type.GetType((string)info[i + 2]) ?? typeof(string));
            }
            foreach (DataTable dt in ds.Tables)
            {
                JArray rows = jo[dt.TableName] as JArray;
                if (rows == null)
                {
                    continue;
                }
                foreach (JArray row in rows)
                {
                    DataRow dr = dt.NewRow();
                    for (int c = 0; c < dt.Columns.Count && c < row.Count; c++)
                    {
                        dr[c] = row[c].Type == JTokenType.Null ? DBNull.Value : row[c].ToObject(dt.Columns[c].DataType);
                    }
                    dt.Rows.Add(dr);
                }
            }
            if (objectType == typeof(DataSet))
            {
                return ds;
            }
            if (ds.Tables.Count == 0)
            {
                return new DataTable();
            }
            DataTable table = ds.Tables[0];
            ds.Tables.Remove(table);
            return table;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
