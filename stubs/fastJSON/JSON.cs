// 替身(stand-in)：fastJSON 库（不可得）。只提供本系统调用的 JSON.ToObject<T>，由 Newtonsoft.Json 反序列化；
// DataTable/DataSet 按 fastJSON 自己的数据集格式读取（见 DatasetConverter）。
using Newtonsoft.Json;

namespace fastJSON
{
    public static class JSON
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            Converters = { new DatasetConverter() }
        };

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
