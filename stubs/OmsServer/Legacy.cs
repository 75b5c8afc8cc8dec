// 替身(stand-in)：订单中心服务的老接口（加密报文）：/common/query* 按SQL文本取数，/trade/* 退单操作与批改。
// 请求体 {"body":Base64(AES-128-CBC PKCS7，IV全0)}，密钥取本程序配置 aesKey；应答为JSON字符串，内容是 {"code":1,"msg":"","data":…} 的Base64。
// 不是SQL引擎：取 FROM（或 exec）后的表名，套用 where a='x'、a in (…)、top n，找不到的条件忽略。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        void RegisterLegacy()
        {
            foreach (string path in new[] { "/common/query", "/common/querysql", "/common/queryMetaBySQL", "/common/QuerySQLByPage" })
            {
                legacyRoutes[path] = r => LegacyReply(1, "", Dataset(new[] { Query(S(r.Json["SqlStr"])) }));
            }
            legacyRoutes["/common/queryall"] = r => LegacyReply(1, "", Dataset(S(r.Json["SqlStr"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(x => x.Trim() != "").Select(Query).ToArray()));
            legacyRoutes["/trade/RefundClose"] = r => RefundOp(r, "refundclose");
            legacyRoutes["/trade/RefundOpen"] = r => RefundOp(r, "refundopen");
            legacyRoutes["/trade/RefundDelete"] = r => RefundOp(r, "refunddelete");
            legacyRoutes["/trade/RefundFinConfirm"] = r => RefundOp(r, "refundfinconfirm");
            legacyRoutes["/trade/BatchModOrder"] = BatchModify;
            legacyRoutes["/trade/BatchModifyRefund"] = BatchModify;
        }

        static string Decrypt(string body)
        {
            using (Rijndael aes = Rijndael.Create())
            {
                aes.Key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["aesKey"] ?? "");
                aes.IV = new byte[16];
                byte[] data = Convert.FromBase64String(body);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// 老接口应答（非ASCII字符转义，客户端按本机默认编码解Base64）
        /// </summary>
        static string LegacyReply(int code, string msg, object data)
        {
            JObject o = new JObject(new JProperty("code", code), new JProperty("msg", msg), new JProperty("data", data == null ? null : JToken.FromObject(data)));
            return JsonConvert.SerializeObject(o, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
        }

        class Result
        {
            public List<string> Columns = new List<string>();
            public List<string[]> Rows = new List<string[]>();
        }

        /// <summary>
        /// fastJSON 数据集格式：{"$schema":{"Info":[表,列,类型,…]},"表":[[行],…]}
        /// </summary>
        static JObject Dataset(Result[] results)
        {
            JArray info = new JArray();
            JObject ds = new JObject(new JProperty("$schema", new JObject(new JProperty("Info", info))));
            for (int i = 0; i < results.Length; i++)
            {
                string name = i == 0 ? "Table" : "Table" + i;
                foreach (string c in results[i].Columns)
                {
                    info.Add(name);
                    info.Add(c);
                    info.Add("System.String");
                }
                ds[name] = new JArray(results[i].Rows.Select(x => new JArray(x)));
            }
            return ds;
        }

        /// <summary>
        /// 数据表：tables.json 中的表，或 settings.tableKinds 指向的单据（表头）
        /// </summary>
        List<JObject> TableRows(string name)
        {
            JProperty t = tables.Properties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (t != null)
            {
                return t.Value.Children<JObject>().ToList();
            }
            JProperty k = ((JObject)settings["tableKinds"]).Properties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (k != null)
            {
                return bills[S(k.Value)].Select(Head).ToList();
            }
            throw new Exception("对象名 '" + name + "' 无效。");
        }

        Result Query(string sql)
        {
            sql = Regex.Replace(sql.Trim(), @"\s+", " ");
            // An exec statement does not run a procedure here: the last part of the procedure name
            // is looked up as a table, and all of its rows come back with every column, whatever
            // arguments follow. SQL Server would execute the stored procedure instead.
            Match exec = Regex.Match(sql, @"^exec ([\w\.]+)", RegexOptions.IgnoreCase);
            Match from = Regex.Match(sql, @"\bfrom ([\w\.\[\]]+)", RegexOptions.IgnoreCase);
            if (!exec.Success && !from.Success)
            {
                throw new Exception("不支持的语句：" + sql);
            }
            string name = (exec.Success ? exec.Groups[1].Value : from.Groups[1].Value).Replace("[", "").Replace("]", "").Split('.').Last();
            List<JObject> rows = TableRows(name);
            Result result = new Result();
            if (exec.Success)
            {
                result.Columns = rows.SelectMany(x => x.Properties().Select(p => p.Name)).Distinct().ToList();
                result.Rows = rows.Select(x => result.Columns.Select(c => F(x, c)).ToArray()).ToList();
                return result;
            }
            int w = sql.IndexOf(" where ", StringComparison.OrdinalIgnoreCase);
            if (w >= 0)
            {
                string where = Regex.Split(sql.Substring(w + 7), @" order by ", RegexOptions.IgnoreCase)[0];
                // Each col='value' found in the where text is applied as one more filter.
                // Conditions joined by or therefore narrow the rows instead of widening them as
                // they would in SQL. A not before a condition is not applied, and conditions using
                // <>, like or range comparisons match neither pattern, so they filter nothing.
                foreach (Match m in Regex.Matches(where, @"(?:\w+\.)?(\w+) ?= ?'((?:[^']|'')*)'"))
                {
                    string col = m.Groups[1].Value, val = m.Groups[2].Value.Replace("''", "'");
                    rows = rows.Where(x => x.GetValue(col, StringComparison.OrdinalIgnoreCase) == null || F(x, col) == val).ToList();
                }
                foreach (Match m in Regex.Matches(where, @"(?:\w+\.)?(\w+) in ?\(([^)]*)\)", RegexOptions.IgnoreCase))
                {
                    string col = m.Groups[1].Value;
                    List<string> vals = Regex.Matches(m.Groups[2].Value, @"'((?:[^']|'')*)'").Cast<Match>().Select(x => x.Groups[1].Value.Replace("''", "'")).ToList();
                    rows = rows.Where(x => x.GetValue(col, StringComparison.OrdinalIgnoreCase) == null || vals.Contains(F(x, col))).ToList();
                }
            }
            Match head = Regex.Match(sql, @"^select (distinct )?(top (\d+) )?(.*?) from ", RegexOptions.IgnoreCase);
            List<string> items = Split(head.Groups[4].Value);
            if (items.Count == 1 && items[0].Trim() == "*")
            {
                result.Columns = rows.SelectMany(x => x.Properties().Select(p => p.Name)).Distinct().ToList();
                result.Rows = rows.Select(x => result.Columns.Select(c => F(x, c)).ToArray()).ToList();
            }
            else
            {
                foreach (string item in items)
                {
                    Match alias = Regex.Match(item.Trim(), @"(?:\bas |[\s\)])(\w+)$", RegexOptions.IgnoreCase);
                    Match ident = Regex.Match(item.Trim(), @"^(?:\w+\.)?(\w+)$");
                    result.Columns.Add(alias.Success ? alias.Groups[1].Value : (ident.Success ? ident.Groups[1].Value : item.Trim().Trim('\'')));
                }
                foreach (JObject x in rows)
                {
                    result.Rows.Add(items.Select((item, i) =>
                    {
                        string col = result.Columns[i];
                        if (x.GetValue(col, StringComparison.OrdinalIgnoreCase) != null)
                        {
                            return F(x, col);
                        }
                        Match inner = Regex.Match(item, @"\(\s*(?:\w+\.)?(\w+)\s*,");
                        return inner.Success ? F(x, inner.Groups[1].Value) : item.Trim().Trim('\'');
                    }).ToArray());
                }
            }
            if (head.Groups[1].Success)
            {
                result.Rows = result.Rows.GroupBy(x => string.Join("\u0001", x)).Select(g => g.First()).ToList();
            }
            if (head.Groups[3].Success)
            {
                result.Rows = result.Rows.Take(int.Parse(head.Groups[3].Value)).ToList();
            }
            return result;
        }

        /// <summary>
        /// 按括号层次外的逗号分开选择列表
        /// </summary>
        static List<string> Split(string list)
        {
            List<string> items = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < list.Length; i++)
            {
                depth += list[i] == '(' ? 1 : (list[i] == ')' ? -1 : 0);
                if (list[i] == ',' && depth == 0)
                {
                    items.Add(list.Substring(start, i - start));
                    start = i + 1;
                }
            }
            items.Add(list.Substring(start));
            return items;
        }

        /// <summary>
        /// 退单卡片的关闭、打开、删除、财务确认：AutoidUtfsDic 为 id -> 时间戳，结果为生效条数
        /// </summary>
        string RefundOp(Req r, string action)
        {
            JObject ids = r.Json["AutoidUtfsDic"] as JObject ?? new JObject();
            JObject msg = RunBatch(r, action, (JObject)actions[action],
                ids.Properties().Select(p => new JObject(new JProperty("id", p.Name), new JProperty("pubts", p.Value))).ToList());
            return LegacyReply(1, S(msg["exceptionMsg"]), new JObject(new JProperty("EffectiveCount", S(msg["successCount"])), new JProperty("EffectiveFCount", S(msg["failCount"]))));
        }

        /// <summary>
        /// 批改：UpdateStr 为 字段='值',… ；单据取自 ids 或 AutoidUtfsDic
        /// </summary>
        string BatchModify(Req r)
        {
            List<string> ids = S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Concat((r.Json["AutoidUtfsDic"] as JObject ?? new JObject()).Properties().Select(p => p.Name)).ToList();
            if (ids.Count == 0)
            {
                return LegacyReply(-1, "未指定要批改的单据", null);
            }
            foreach (JObject b in ids.Select(FindBill).Where(b => b != null))
            {
                foreach (Match m in Regex.Matches(S(r.Json["UpdateStr"]), @"(\w+)\s*=\s*'((?:[^']|'')*)'"))
                {
                    b[m.Groups[1].Value] = m.Groups[2].Value.Replace("''", "'");
                }
                b["pubts"] = NewPubts();
                OpLog(b, "批改", UserName(r), S(r.Json["UpdateStr"]));
            }
            return LegacyReply(1, "", "success");
        }
    }
}
