// 替身(stand-in)：订单中心服务（OMS，不可得）。门户登录后经 HttpHelper 调用的服务端：
// 只监听 127.0.0.1，启动时读入 data 目录下的用户、菜单、单据栏目、单据等数据文件，
// 每个应答都由这些数据和请求算出（列表过滤分页、单据详情、按操作改单据状态、保存单据）。不重建真实服务的业务规则。
//   mono OmsServer.exe [port] [data目录]      （默认 8090，data 目录默认在 exe 旁）
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    /// <summary>
    /// 一次请求
    /// </summary>
    public class Req
    {
        public string Path;
        public string Method;
        public NameValueCollection Query;
        public string Body;
        public JToken Json;
        public JObject User;
        public HttpListenerResponse Response;
        //客户端的连接（地址:端口）
        public string Client;
    }

    public partial class Server
    {
        delegate string Handler(Req r);

        readonly string dataDir;
        readonly string baseUrl;
        readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Handler> legacyRoutes = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
        //doaction 中按 action 名自带处理的操作（各屏幕的文件登记）
        readonly Dictionary<string, Handler> actionRoutes = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
        readonly object locker = new object();

        JObject users, views, columns, cardtypes, actions, settings, tables, refs;
        JArray menus;
        //单据：kind -> 单据列表
        readonly Dictionary<string, List<JObject>> bills = new Dictionary<string, List<JObject>>();
        List<JObject> logs;
        //连接 -> 该连接上最近一次带的令牌；最近一次带的令牌
        readonly Dictionary<string, string> connTokens = new Dictionary<string, string>();
        string lastToken = "";
        //样例日期平移的天数
        int dateShift;
        int seq = 90000;
        DateTime lastTs = DateTime.MinValue;

        public Server(string dataDir, string baseUrl)
        {
            this.dataDir = dataDir;
            this.baseUrl = baseUrl;
            users = Load("users.json");
            menus = (JArray)Read("menus.json");
            views = Load("views.json");
            columns = Load("columns.json");
            cardtypes = Load("cardtypes.json");
            actions = Load("actions.json");
            settings = Load("settings.json");
            tables = Load("tables.json");
            refs = Load("refs.json");
            //单据：每种单据的 rows 各自并入该种的 defaults
            foreach (JProperty p in Load("bills.json").Properties())
            {
                bills[p.Name] = p.Value["rows"].Children<JObject>().Select(row =>
                {
                    JObject b = (JObject)p.Value["defaults"].DeepClone();
                    b.Merge(row);
                    return b;
                }).ToList();
            }
            logs = Load("logs.json")["logs"].Children<JObject>().ToList();
            ShiftSampleDates();
            RegisterUsers();
            RegisterBills();
            RegisterActions();
            RegisterLegacy();
            RegisterOrderScreens();
            RegisterRefundScreens();
            RegisterDeviceScreens();
        }

        //订单、退货/原单、称重/验货/打印/首页各屏幕另加的接口，写在各自的文件里
        partial void RegisterOrderScreens();
        partial void RegisterRefundScreens();
        partial void RegisterDeviceScreens();

        /// <summary>
        /// 读数据文件，{web} 换成本服务地址
        /// </summary>
        JObject Load(string file)
        {
            return (JObject)Read(file);
        }

        JToken Read(string file)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(dataDir, file)).Replace("{web}", baseUrl));
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string dir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            string url = "http://127.0.0.1:" + port;
            Server server = new Server(Path.GetFullPath(dir), url);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Console.WriteLine("OmsServer listening on " + url + "/  (data: " + server.dataDir + ")");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => server.Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            Req r = new Req();
            r.Method = ctx.Request.HttpMethod;
            r.Query = ctx.Request.QueryString;
            r.Response = ctx.Response;
            r.Client = ctx.Request.RemoteEndPoint.ToString();
            //客户端有时拼出双斜杠（/uiBind//queryShipDetail）
            r.Path = "/" + string.Join("/", ctx.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            string reply;
            bool legacy = false;
            try
            {
                using (StreamReader sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    r.Body = sr.ReadToEnd();
                }
                r.Json = ParseOrNull(r.Body);
                //老接口：{"body":"<Base64(AES)>"}
                JObject jo = r.Json as JObject;
                if (jo != null && jo.Count == 1 && jo["body"] != null && jo["body"].Type == JTokenType.String)
                {
                    legacy = true;
                    r.Body = Decrypt((string)jo["body"]);
                    r.Json = ParseOrNull(r.Body);
                }
                Console.WriteLine(r.Method + " " + r.Path + (legacy ? " [legacy] " : " ") + Short(r.Body));
                lock (locker)
                {
                    reply = Dispatch(r, legacy);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("  error: " + ex);
                reply = legacy ? LegacyReply(-1, ex.Message, null) : Fail(ex.Message, 999);
            }
            if (reply == null)
            {
                return;
            }
            if (legacy)
            {
                //应答是JSON字符串字面量，内容为明文应答的Base64（未加密）
                reply = JsonConvert.SerializeObject(Convert.ToBase64String(Encoding.UTF8.GetBytes(reply)));
            }
            try
            {
                Write(ctx.Response, reply, "application/json; charset=utf-8", false);
            }
            catch (Exception ex)
            {
                //客户端已断开
                Console.WriteLine("  error: " + ex.Message);
            }
        }

        string Dispatch(Req r, bool legacy)
        {
            Handler h;
            if (legacy)
            {
                //老接口的请求不带令牌：取同一连接上次带的令牌（新连接取最近一次的令牌），新单据记到该会话的用户和组织
                string last;
                r.Query = new NameValueCollection { { "token", connTokens.TryGetValue(r.Client, out last) ? last : lastToken } };
                r.User = sessions.ContainsKey(r.Query["token"]) ? sessions[r.Query["token"]] : null;
                return legacyRoutes.TryGetValue(r.Path, out h) ? h(r) : LegacyReply(-1, "服务替身未提供接口 " + r.Path, null);
            }
            if (routes.TryGetValue(r.Path, out h))
            {
                string token = r.Query["token"];
                if (token != null && sessions.ContainsKey(token))
                {
                    r.User = sessions[token];
                    connTokens[r.Client] = lastToken = token;
                }
                if (r.User == null && !publicPaths.Contains(r.Path))
                {
                    return Fail("登录已失效，请重新登录", 401);
                }
                return h(r);
            }
            if (r.Method == "GET")
            {
                string pageToken = r.Query["token"];
                r.User = pageToken != null && sessions.ContainsKey(pageToken) ? sessions[pageToken] : null;
                return WebPage(r);
            }
            return Fail("服务替身未提供接口 " + r.Path, 404);
        }

        static void Write(HttpListenerResponse resp, string text, string contentType, bool gzip)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (gzip)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (System.IO.Compression.GZipStream gz = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress))
                    {
                        gz.Write(bytes, 0, bytes.Length);
                    }
                    bytes = ms.ToArray();
                }
                resp.AddHeader("Content-Encoding", "gzip");
            }
            resp.ContentType = contentType;
            resp.ContentLength64 = bytes.Length;
            resp.OutputStream.Write(bytes, 0, bytes.Length);
            resp.OutputStream.Close();
        }

        /// <summary>
        /// 菜单里的网页入口（omsWebUrl 指回本服务）：一张说明页；参数值为暂存的键（writeCachePatam）时列出暂存的参数
        /// </summary>
        string WebPage(Req r)
        {
            string cached;
            string html = "<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(r.Path) + "</title></head><body><h3>订单中心网页（服务替身）</h3><p>"
                + WebUtility.HtmlEncode(r.Path) + "</p><p>用户：" + WebUtility.HtmlEncode(r.User == null ? "（令牌无效）" : UserName(r)) + "</p><p>"
                + WebUtility.HtmlEncode(string.Join("&", r.Query.AllKeys.Where(k => k != "token" && k != "yht_access_token").Select(k => k + "=" + (webCache.TryGetValue(r.Query[k] ?? "", out cached) ? cached : r.Query[k])))) + "</p></body></html>";
            Write(r.Response, html, "text/html; charset=utf-8", false);
            return null;
        }

        #region 报文

        static JToken ParseOrNull(string text)
        {
            try
            {
                return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static string Short(string s)
        {
            s = s ?? "";
            return s.Length > 300 ? s.Substring(0, 300) + "..." : s;
        }

        static string Json(object o)
        {
            return JsonConvert.SerializeObject(o, Formatting.None);
        }

        /// <summary>
        /// OMS 应答：{"code":200,"message":..,"data":..}
        /// </summary>
        static string Ok(object data, string message = "操作成功")
        {
            return Json(new JObject(new JProperty("code", 200), new JProperty("message", message), new JProperty("data", data == null ? null : JToken.FromObject(data))));
        }

        static string Fail(string message, int code = 500)
        {
            return Json(new JObject(new JProperty("code", code), new JProperty("message", message), new JProperty("data", null)));
        }

        /// <summary>
        /// 请求体中的字段，可能是对象也可能是JSON字符串
        /// </summary>
        static JToken Arg(Req r, string name)
        {
            JToken t = r.Json is JObject ? r.Json[name] : null;
            if (t != null && t.Type == JTokenType.String)
            {
                JToken inner = ParseOrNull((string)t);
                if (inner is JContainer)
                {
                    return inner;
                }
            }
            return t;
        }

        static string S(JToken t)
        {
            return t == null || t.Type == JTokenType.Null ? "" : (t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None));
        }

        static string F(JObject b, string field)
        {
            return b == null ? "" : S(b.GetValue(field, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region 单据存取

        JObject FindBill(string id)
        {
            foreach (List<JObject> list in bills.Values)
            {
                JObject b = list.FirstOrDefault(x => F(x, "id") == id);
                if (b != null)
                {
                    return b;
                }
            }
            return null;
        }

        /// <summary>
        /// 样例单据与日志的日期整天平移，最晚的下单日落在服务启动当天（列表按默认的最近日期打开即有单据）；
        /// yyyy-MM-dd 开头的值及单号前缀后的 yyyyMMdd 一并平移
        /// </summary>
        void ShiftSampleDates()
        {
            DateTime d, last = DateTime.MinValue;
            List<JObject> all = bills.Values.SelectMany(x => x).ToList();
            foreach (JObject b in all)
            {
                if (IsDate(F(b, "created"), out d) && d > last)
                {
                    last = d;
                }
            }
            dateShift = last == DateTime.MinValue ? 0 : (DateTime.Today - last).Days;
            ShiftDates(all.Concat(logs));
            foreach (KeyValuePair<string, List<JObject>> kind in bills)
            {
                string field = S(Kind(kind.Key)["codeField"]), prefix = S(Kind(kind.Key)["codePrefix"]);
                foreach (JObject b in kind.Value.Where(b => field != "" && F(b, field).StartsWith(prefix) && F(b, field).Length >= prefix.Length + 8))
                {
                    string code = F(b, field);
                    if (DateTime.TryParseExact(code.Substring(prefix.Length, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    {
                        b[field] = prefix + d.AddDays(dateShift).ToString("yyyyMMdd") + code.Substring(prefix.Length + 8);
                    }
                }
            }
        }

        /// <summary>
        /// yyyy-MM-dd 开头的值平移 dateShift 天（下载的样例也用）
        /// </summary>
        void ShiftDates(IEnumerable<JObject> tokens)
        {
            DateTime d;
            foreach (JValue v in tokens.SelectMany(b => b.Descendants()).OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                if (IsDate((string)v, out d))
                {
                    v.Value = d.AddDays(dateShift).ToString("yyyy-MM-dd") + ((string)v).Substring(10);
                }
            }
        }

        static bool IsDate(string s, out DateTime d)
        {
            d = DateTime.MinValue;
            return s.Length >= 10 && DateTime.TryParseExact(s.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        string KindOf(JObject b)
        {
            return bills.First(p => p.Value.Contains(b)).Key;
        }

        JObject Kind(string kind)
        {
            return (JObject)settings["kinds"][kind] ?? new JObject();
        }

        string NewId()
        {
            return (++seq).ToString();
        }

        /// <summary>
        /// 时间戳：每次修改都不同
        /// </summary>
        string NewPubts()
        {
            DateTime now = DateTime.Now;
            lastTs = now > lastTs ? now : lastTs.AddMilliseconds(1);
            return lastTs.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        string UserName(Req r)
        {
            return r.User == null ? "" : F(r.User, "name");
        }

        /// <summary>
        /// 记一条操作日志到单据的日志表体
        /// </summary>
        void OpLog(JObject b, string action, string user, string memo)
        {
            string key = S(Kind(KindOf(b))["log"]);
            if (key == "")
            {
                return;
            }
            JArray log = b[key] as JArray;
            if (log == null)
            {
                b[key] = log = new JArray();
            }
            log.Add(new JObject(new JProperty("id", NewId()), new JProperty("parentid", F(b, "id")), new JProperty("cuser", user),
                new JProperty("action", action), new JProperty("dtime", Now()), new JProperty("cmemo", memo)));
        }

        /// <summary>
        /// 单据表头（只含简单字段），列表行用
        /// </summary>
        static JObject Head(JObject b)
        {
            return new JObject(b.Properties().Where(p => !(p.Value is JContainer)).Select(p => new JProperty(p)));
        }

        /// <summary>
        /// where：字段 -> 值或值数组；值以"!"开头表示不等于其后的值
        /// </summary>
        static bool Match(JObject b, JToken where)
        {
            if (where == null)
            {
                return true;
            }
            foreach (JProperty p in ((JObject)where).Properties())
            {
                string v = F(b, p.Name);
                IEnumerable<string> want = p.Value is JArray ? p.Value.Select(S) : new[] { S(p.Value) };
                if (!want.Any(w => w.StartsWith("!") ? v != w.Substring(1) : v == w))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
