// 替身(stand-in)：订单中心服务的单据操作（/billoperation/*）、下载与日志（/switch/*、/uiBind/queryErrorLogs）。
// 操作表 data/actions.json：操作 -> 名称、前置条件 pre [字段, 允许值, 提示]、要改的字段 set、做法 do（remove/copy/merge/batch/add/weight；订单屏幕的 gift/goods/split/large 见 Orders.cs）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        //首页各项数所数的下单时间范围（天），同门户 waitDoTime 默认的 3 个月
        const int IndexDays = 90;
        //会话（令牌）切换到的组织
        readonly Dictionary<string, string> sessionOrgs = new Dictionary<string, string>();
        //网页的暂存参数（writeCachePatam）
        readonly Dictionary<string, string> webCache = new Dictionary<string, string>();

        void RegisterActions()
        {
            routes["/billoperation/doaction"] = DoAction;
            routes["/billoperation/lockOrder"] = r => Lock(r, true);
            routes["/billoperation/unLockOrder"] = r => Lock(r, false);
            routes["/billoperation/checkLockStauts"] = CheckLock;
            routes["/billoperation/unLockAllOrder"] = UnLockAll;
            routes["/billoperation/checkRepeatOrder"] = CheckRepeat;
            routes["/billoperation/getExamOrder"] = ExamOrder;
            routes["/billoperation/waybillaction"] = WaybillAction;
            routes["/switch/download"] = r => Download(r, "trades");
            routes["/switch/downloadrefund"] = r => Download(r, "refunds");
            routes["/switch/deleteLog"] = DeleteLog;
            routes["/uiBind/queryErrorLogs"] = QueryErrorLogs;
        }

        string DoAction(Req r)
        {
            string action = S(r.Json["action"]);
            JToken ext = Arg(r, "externalData");
            Handler own;
            if (actionRoutes.TryGetValue(action, out own))
            {
                return own(r);
            }
            switch (action)
            {
                case "getSysOption":
                    JToken option = settings["sysOptions"].SelectToken(S(ext["groupCode"]) + "." + S(ext["fieldname"]));
                    return option == null ? Fail("系统参数" + S(ext["fieldname"]) + "不存在") : Ok(S(option));
                case "getIndexData":
                    //各项数：首页所开列表的单据范围（卡片类型条件加方案条件），限当前组织（curOrg）和列表打开时的下单时间范围：
                    //送来的时间（ids）往前 IndexDays 天的零点到当天末（门户 waitDoTime 默认 3 个月，一月按 30 天）
                    DateTime sent;
                    if (!DateTime.TryParse(S(r.Json["ids"]), out sent))
                    {
                        sent = DateTime.Now;
                    }
                    string org = S(ext?["curOrg"]) != "" ? S(ext["curOrg"]) : CurOrg(r);
                    JObject counts = new JObject();
                    foreach (JProperty p in ((JObject)settings["indexCounts"]).Properties())
                    {
                        //卡片类型名，或直接写出的 {kind, where}；没有单据的种类数为0
                        JObject card = p.Value as JObject ?? (JObject)cardtypes[S(p.Value)];
                        IEnumerable<JObject> rows = (bills.ContainsKey(S(card["kind"])) ? bills[S(card["kind"])] : new List<JObject>()).Where(b => Match(b, card["where"]) && F(b, "orgId") == org);
                        counts[p.Name] = Where(rows, "created", sent.Date.AddDays(-IndexDays).ToString("yyyy-MM-dd 00:00:00"), sent.ToString("yyyy-MM-dd 23:59:59"), true).Count().ToString();
                    }
                    return Ok(Json(counts));
                case "writeCachePatam":
                    //首页 WMS 各项打开网页前暂存查询参数：键 -> 参数JSON文本
                    foreach (JProperty p in ((JObject)ext).Properties())
                    {
                        webCache[p.Name] = S(p.Value);
                    }
                    return Ok(null);
                case "gettradecode":
                    return Ok(NewCode("ec_tradeorder"));
                case "getTradeOperation":
                case "refundOrderOperationQuery":
                    JObject bill = FindBill(S(r.Json["id"]));
                    return bill == null ? Fail("单据不存在", 999) : Ok(Json(bill[S(Kind(KindOf(bill))["log"])] ?? new JArray()));
                case "getshopexpressinfo":
                    return ShopExpress(FindBill(S(r.Json["ids"])));
                case "ordertradeexam":
                    return Exam(r);
                case "saveshipdetail":
                    return SaveShipDetail(r, ext);
                case "tradeprintstatus":
                    return PrintStatus(r);
                case "querybillcurrentstock":
                    return Stock(ext);
                case "refundOrderAddRef":
                    return RefundAddRef(r, ext);
                case "resolutionService":
                    return Address(S(r.Json["ids"]));
            }
            JObject def = actions[action] as JObject;
            if (def == null && r.Json["path"] != null && r.Json["ids"] == null)
            {
                //原因列表：GetTradeHoldReason 及 GetTradeReasonList（action 为客户、path 为原因类别）
                return Ok(Json(new JArray((settings["reasons"][S(r.Json["path"])] ?? new JArray()).Select(x => new JObject(new JProperty("reason", x))))));
            }
            if (def == null)
            {
                return Fail("服务替身未提供操作 " + action);
            }
            List<JObject> items = new List<JObject>();
            if (action == "ordertradeweight")
            {
                //称重：每个包裹一行，parentid 为订单
                foreach (JObject w in ext.Children<JObject>())
                {
                    JObject e = new JObject(new JProperty("ipackweight", w["iweight"]), new JProperty("dweighttime", w["dweighttime"]));
                    items.Add(new JObject(new JProperty("id", F(w, "parentid")), new JProperty("pubts", F(w, "pubts")), new JProperty("ext", e),
                        new JProperty("repeat", (bool?)w["isRepeatWeight"] == true)));
                }
            }
            else
            {
                JObject part = Arg(r, "partParam") as JObject;
                //退单保存不带 ids，单据取 partParam 的键（id -> 时间戳）
                string ids = S(r.Json["ids"] ?? r.Json["id"]);
                foreach (string id in (ids != "" || part == null ? ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : part.Properties().Select(p => p.Name)))
                {
                    items.Add(new JObject(new JProperty("id", id), new JProperty("pubts", part == null ? null : part[id]), new JProperty("ext", ext)));
                }
            }
            return Ok(null, Json(new JArray(RunBatch(r, action, def, items))));
        }

        /// <summary>
        /// 参照订单生成退换货单：ids 为订单，externalData.bodyIds 为勾选的订单明细；
        /// data 为草稿数组（订单表头加退换货明细 refundOrderDetail，可退数量为购买数量减去已退数量），不保存，卡片保存时才生成退换货单
        /// </summary>
        string RefundAddRef(Req r, JToken ext)
        {
            JObject def = (JObject)actions["refundOrderAddRef"];
            JObject part = Arg(r, "partParam") as JObject;
            List<string> lineIds = S(ext == null ? null : ext["bodyIds"]).Split(',').ToList();
            JArray drafts = new JArray();
            foreach (string id in S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject b = FindBill(id);
                string error = b == null ? "订单" + id + "不存在或已被删除" : Check(b, def, new JObject(new JProperty("pubts", part == null ? null : part[id])));
                if (error != null)
                {
                    return Fail(error, 999);
                }
                JObject draft = Head(b);
                draft.Remove("id");
                draft.Remove("pubts");
                draft["oribillid"] = draft[S(def["link"])] = id;
                draft["oribillpubts"] = F(b, "pubts");
                draft["shop_id"] = F(b, "cShopID");
                RefundCustomer(draft, b);
                draft["created"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                MergeInto(draft, def["init"]);
                foreach (JProperty body in ((JObject)def["body"]).Properties())
                {
                    draft[S(body.Value)] = new JArray((b[body.Name] ?? new JArray()).Children<JObject>().Where(x => lineIds.Contains(F(x, "id"))).Select(x =>
                    {
                        decimal left = Num(F(x, "num")) - Num(F(x, "onsale_num")) - Num(F(x, "aftersale_num"));
                        decimal fee = Num(F(x, "num")) == 0 ? 0 : Num(F(x, "payment")) * left / Num(F(x, "num"));
                        return new JObject(new JProperty(S(def["lineLink"]), F(x, "id")), new JProperty("product_code", F(x, "citemcode")), new JProperty("product_name", F(x, "citemname")),
                            new JProperty("citemID", F(x, "citemid")), new JProperty("refund_phase", S(def["init"]["refund_phase"])), new JProperty("enableNum", left.ToString("0.##")),
                            new JProperty("num", left.ToString("0.##")), new JProperty("actualReturnQuantity", "0"), new JProperty("payment", fee.ToString("0.##")),
                            new JProperty("total_fee", fee.ToString("0.##")), new JProperty("goodtype", F(x, "goodtype")), new JProperty("isGift", F(x, "isGift") == "1" ? "true" : "false"),
                            new JProperty("Warehouse_code", S(def["init"]["cWhCode"])), new JProperty("Warehouse_name", S(def["init"]["cWhName"])), new JProperty("iWarehouseId", S(def["init"]["cWhCode"])));
                    }).Where(x => Num(F(x, "enableNum")) > 0));
                    draft["refund_fee"] = draft[S(body.Value)].Sum(x => Num(F((JObject)x, "total_fee"))).ToString("0.##");
                }
                if (draft[S(def["body"].First.First)].HasValues)
                {
                    drafts.Add(draft);
                }
            }
            return drafts.Count == 0 ? Ok(null, "勾选的商品已无可退数量") : Ok(Json(drafts));
        }

        static decimal Num(string v)
        {
            decimal x;
            return decimal.TryParse(v, out x) ? x : 0;
        }

        /// <summary>
        /// 逐张执行的单据：ids 的每个 id 带上它在 partParam 中的时间戳和 ext
        /// </summary>
        List<JObject> Items(Req r, JToken ext)
        {
            JObject part = Arg(r, "partParam") as JObject ?? new JObject();
            return S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => new JObject(new JProperty("id", id), new JProperty("pubts", part[id]), new JProperty("ext", ext))).ToList();
        }

        /// <summary>
        /// 逐张执行操作，返回 MsgModelList 形式的结果（应答的 message 为结果数组的JSON文本）
        /// </summary>
        JObject RunBatch(Req r, string action, JObject def, List<JObject> items)
        {
            string name = S(def["name"]);
            List<string> errors = new List<string>();
            JObject sucIdAndPubts = new JObject();
            JArray insertIds = new JArray();
            if (S(def["do"]) == "add")
            {
                JObject b = NewBill(S(def["to"]), Arg(r, "externalData") as JObject, def["set"], r);
                //卡片表体（body）改存为单据的表体
                foreach (JProperty body in ((JObject)def["body"] ?? new JObject()).Properties().Where(p => b[p.Name] != null))
                {
                    b[S(body.Value)] = b[body.Name];
                    b.Remove(body.Name);
                }
                OpLog(b, name, UserName(r), "");
                insertIds.Add(F(b, "id"));
                sucIdAndPubts[F(b, "id")] = F(b, "pubts");
                items.Clear();
            }
            foreach (JObject item in items)
            {
                string id = F(item, "id");
                JObject b = FindBill(id);
                string error = b == null ? "单据" + id + "不存在或已被删除" : Check(b, def, item) ?? Work(b, def, item, r, insertIds);
                if (error != null)
                {
                    errors.Add(error);
                    logs.Add(new JObject(new JProperty("id", NewId()), new JProperty("billid", id), new JProperty("tid", F(b, "tid")),
                        new JProperty("action", name), new JProperty("cuser", UserName(r)), new JProperty("errmsg", error), new JProperty("dtime", Now())));
                    continue;
                }
                JToken ext = item["ext"];
                switch (S(def["do"]))
                {
                    case "remove":
                        bills[KindOf(b)].Remove(b);
                        sucIdAndPubts[id] = "";
                        continue;
                    case "copy":
                        JObject copy = NewBill(S(def["to"]), Head(b), def["init"], r);
                        foreach (JProperty body in ((JObject)def["body"] ?? new JObject()).Properties())
                        {
                            //新单的表体行用新 id；lineLink 字段记来源行 id
                            copy[S(body.Value)] = new JArray((b[body.Name] ?? new JArray()).Children<JObject>().Select(x =>
                            {
                                JObject row = Row(x, F(copy, "id"));
                                row["id"] = NewId();
                                if (S(def["lineLink"]) != "")
                                {
                                    row[S(def["lineLink"])] = F(x, "id");
                                }
                                return row;
                            }));
                        }
                        copy[S(def["link"])] = id;
                        //back：原单记下新单的字段（原单字段 -> 新单字段），如退换货单号
                        foreach (JProperty p in ((JObject)def["back"] ?? new JObject()).Properties())
                        {
                            b[p.Name] = F(copy, S(p.Value));
                        }
                        OpLog(copy, name, UserName(r), "来源单据 " + F(b, "tid"));
                        insertIds.Add(F(copy, "id"));
                        break;
                    case "merge":
                        MergeInto(b, ext);
                        break;
                    case "batch":
                        //批量修改：head 改表头，body 改每行表体，addressInfo（JSON文本）选了省市时改收货地址
                        MergeInto(b, ext?["head"]);
                        foreach (JObject line in (b[S(Kind(KindOf(b))["body"])] ?? new JArray()).Children<JObject>())
                        {
                            MergeInto(line, ext?["body"]);
                        }
                        JObject addr = ParseOrNull(S(ext?["addressInfo"])) as JObject;
                        if (addr != null && F(addr, "stateName") != "" && F(addr, "cityName") != "")
                        {
                            b["receiver_state"] = F(addr, "stateName");
                            b["receiver_city"] = F(addr, "cityName");
                            b["receiver_district"] = F(addr, "districtName");
                            b["receiver_address"] = F(addr, "town") + F(addr, "addressDetail");
                        }
                        break;
                    case "weight":
                        b["iweight"] = (b[S(Kind(KindOf(b))["body"])] ?? new JArray()).Sum(x => (decimal?)x["num"] * (decimal?)x["iweight"] ?? 0).ToString("0.###");
                        break;
                }
                Set(b, def["set"], ext, r);
                //弃审、解挂重审勾了清除发货状态：发货单号和发货单打印状态清空
                if (S((ext as JObject)?["bClearShipStatus"]) == "1")
                {
                    b["cshipcode"] = "";
                    b["cShipPrintStatus"] = "0";
                }
                b["pubts"] = NewPubts();
                OpLog(b, name, UserName(r), S((ext as JObject)?["cUnApproveReason"]));
                sucIdAndPubts[id] = F(b, "pubts");
            }
            JObject msg = new JObject(
                new JProperty("code", errors.Count == 0 ? "200" : "999"),
                new JProperty("actionName", name),
                new JProperty("isShowMsg", true),
                new JProperty("isExcuteAction", sucIdAndPubts.Count > 0),
                new JProperty("failCount", errors.Count.ToString()),
                new JProperty("successCount", sucIdAndPubts.Count.ToString()),
                new JProperty("sucIdAndPubts", sucIdAndPubts),
                new JProperty("externalMap", new JObject(new JProperty("insertIds", insertIds))),
                new JProperty("exceptionMsg", string.Join("\r\n", errors)));
            return msg;
        }

        /// <summary>
        /// 时间戳与前置条件；不满足时返回提示
        /// </summary>
        string Check(JObject b, JObject def, JObject item)
        {
            string code = F(b, "tid") != "" ? F(b, "tid") : F(b, "id");
            if (S(item["pubts"]) != "" && S(item["pubts"]) != F(b, "pubts"))
            {
                return "单据" + code + "已被他人修改，请刷新后再操作";
            }
            if (item["repeat"] != null && !(bool)item["repeat"] && F(b, "cweighter") != "")
            {
                return "单据" + code + "已称重，未勾选重复称重";
            }
            foreach (JArray pre in (def["pre"] ?? new JArray()).Children<JArray>())
            {
                if (!Match(b, new JObject(new JProperty(S(pre[0]), pre[1]))))
                {
                    return "单据" + code + "：" + S(pre[2]);
                }
            }
            return null;
        }

        /// <summary>
        /// 改字段：$user 操作员，$now 当前时间，$ext 附加数据（$ext.键 取其中一项，$ext 取全部值）
        /// </summary>
        void Set(JObject b, JToken set, JToken ext, Req r)
        {
            foreach (JProperty p in ((JObject)set ?? new JObject()).Properties())
            {
                string v = S(p.Value);
                if (v == "$user")
                {
                    v = UserName(r);
                }
                else if (v == "$now")
                {
                    v = Now();
                }
                else if (v.StartsWith("$ext"))
                {
                    v = v.StartsWith("$ext.") ? S(ext?[v.Substring(5)]) : string.Join("；", (ext as JObject ?? new JObject()).Properties().Select(x => S(x.Value)).Where(x => x != ""));
                }
                b[p.Name] = v;
            }
        }

        /// <summary>
        /// 并入修改：简单字段覆盖表头，数组整张替换同名表体，嵌套对象展开并入（id、pubts 不改）
        /// </summary>
        void MergeInto(JObject b, JToken ext)
        {
            foreach (JProperty p in (ext as JObject ?? new JObject()).Properties().ToList())
            {
                if (p.Name == "id" || p.Name == "pubts")
                {
                    continue;
                }
                if (p.Value is JObject)
                {
                    MergeInto(b, p.Value);
                }
                else if (p.Value is JArray)
                {
                    b[p.Name] = new JArray(p.Value.Children<JObject>().Select(x => Row(x, F(b, "id"))));
                }
                else
                {
                    b[p.Name] = S(p.Value);
                }
            }
        }

        /// <summary>
        /// 表体行：补 id，parentid 指向表头
        /// </summary>
        JObject Row(JObject x, string parentId)
        {
            JObject row = (JObject)x.DeepClone();
            if (F(row, "id") == "")
            {
                row["id"] = NewId();
            }
            row["parentid"] = parentId;
            return row;
        }

        /// <summary>
        /// 新单据：并入给定字段，补 id、时间戳、单号、创建时间，再按 init 设初始状态
        /// </summary>
        JObject NewBill(string kind, JObject fields, JToken init, Req r)
        {
            JObject b = new JObject();
            MergeInto(b, fields);
            b["id"] = NewId();
            foreach (JArray body in b.Properties().Select(p => p.Value).OfType<JArray>())
            {
                foreach (JObject row in body.Children<JObject>())
                {
                    row["parentid"] = b["id"];
                }
            }
            string codeField = S(Kind(kind)["codeField"]);
            if (codeField != "" && (F(b, codeField) == "" || bills[kind].Any(x => F(x, codeField) == F(b, codeField))))
            {
                b[codeField] = NewCode(kind);
            }
            if (F(b, "created") == "")
            {
                b["created"] = Now();
            }
            if (F(b, "orgId") == "")
            {
                b["orgId"] = CurOrg(r);
            }
            //店铺默认值（settings.shopDefaults）：没有时取该店铺已有单据的值
            JObject same = bills[kind].FirstOrDefault(x => F(x, "cShopID") == F(b, "cShopID"));
            foreach (string field in (settings["shopDefaults"]?[kind] ?? new JArray()).Select(S).Where(f => same != null && F(b, f) == ""))
            {
                b[field] = F(same, field);
            }
            Set(b, init, null, r);
            b["pubts"] = NewPubts();
            bills[kind].Add(b);
            return b;
        }

        /// <summary>
        /// 会话的当前组织：切换过的组织，否则登录用户的组织
        /// </summary>
        string CurOrg(Req r)
        {
            string org;
            return sessionOrgs.TryGetValue(r.Query["token"] ?? "", out org) ? org : F(r.User, "orgId");
        }

        /// <summary>
        /// 新单号：前缀 + 日期 + 流水
        /// </summary>
        string NewCode(string kind)
        {
            return S(Kind(kind)["codePrefix"]) + DateTime.Now.ToString("yyyyMMdd") + (++seq).ToString();
        }

        /// <summary>
        /// 现存量：按存货、仓库汇总 usp_getvouchstock 表，message 为结果数组的JSON文本
        /// </summary>
        string Stock(JToken models)
        {
            JArray result = new JArray();
            foreach (JObject m in (models ?? new JArray()).Children<JObject>())
            {
                List<JObject> rows = tables["usp_getvouchstock"].Children<JObject>().Where(x => F(x, "citemid") == F(m, "citemId")
                    && (F(m, "whId") == "" || F(x, "cwhcode") == F(m, "whId"))).ToList();
                decimal current = rows.Sum(x => (decimal)x["iquantity"]), available = rows.Sum(x => (decimal)x["iavailable"]);
                result.Add(new JObject(new JProperty("id", F(m, "id")), new JProperty("citemId", F(m, "citemId")), new JProperty("whId", F(m, "whId")), new JProperty("whcode", F(m, "whcode")),
                    new JProperty("currentqty", current.ToString()), new JProperty("availableqty", available.ToString()),
                    new JProperty("ecavailableqty", available.ToString()), new JProperty("preecqty", (current - available).ToString())));
            }
            return Ok(null, Json(result));
        }

        /// <summary>
        /// 地址识别：从文本中认出 hr_ct007 里的省、市、区，手机号，姓名，其余为详细地址；message 为识别结果的JSON文本
        /// </summary>
        string Address(string text)
        {
            List<JObject> regions = tables["hr_ct007"].Children<JObject>().ToList();
            Func<string, JObject> find = parent => regions.Where(x => F(x, "cpcodeid") == parent)
                .FirstOrDefault(x => text.Contains(F(x, "vdescription")) || text.Contains(F(x, "vdescription").TrimEnd('省', '市', '区')));
            JObject province = find(""), city = province == null ? null : find(F(province, "ccodeid")), district = city == null ? null : find(F(city, "ccodeid"));
            if (province == null)
            {
                return Ok(null, "未能识别地址：" + text);
            }
            string mobile = System.Text.RegularExpressions.Regex.Match(text, @"1\d{10}").Value;
            List<string> parts = text.Split(new[] { ' ', ',', '，', ';', '；', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string name = parts.FirstOrDefault(x => System.Text.RegularExpressions.Regex.IsMatch(x, @"^[\u4e00-\u9fa5]{2,4}$") && !regions.Any(g => x.Contains(F(g, "vdescription").TrimEnd('省', '市', '区'))));
            string address = string.Join("", parts.Where(x => x != name && !(mobile != "" && x.Contains(mobile))));
            foreach (JObject g in new[] { province, city, district }.Where(g => g != null))
            {
                string n = F(g, "vdescription"), shortName = n.TrimEnd('省', '市', '区');
                int at = address.IndexOf(n) >= 0 ? address.IndexOf(n) + n.Length : (address.IndexOf(shortName) >= 0 ? address.IndexOf(shortName) + shortName.Length : 0);
                address = address.Substring(at);
            }
            return Ok(null, Json(new JObject(new JProperty("name", name ?? ""), new JProperty("mobile", mobile), new JProperty("telephone", ""),
                new JProperty("province", F(province, "vdescription")), new JProperty("provinceId", F(province, "ccodeid")),
                new JProperty("city", F(city, "vdescription")), new JProperty("cityId", F(city, "ccodeid")),
                new JProperty("district", F(district, "vdescription")), new JProperty("districtId", F(district, "ccodeid")),
                new JProperty("town", ""), new JProperty("townId", ""), new JProperty("detailAddress", address), new JProperty("postalcode", ""))));
        }

        #region 锁定

        string Lock(Req r, bool doLock)
        {
            JArray ok = new JArray(), failed = new JArray();
            foreach (string id in S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject b = FindBill(id);
                if (b == null || (F(b, "clockerId") != "" && F(b, "clockerId") != F(r.User, "userId")))
                {
                    failed.Add(id);
                    continue;
                }
                b["clockerId"] = doLock ? F(r.User, "userId") : "";
                b["clocker"] = doLock ? UserName(r) : "";
                ok.Add(id);
            }
            return Json(new JObject(new JProperty("code", 200), new JProperty("message", (doLock ? "锁定" : "解锁") + ok.Count + "张，失败" + failed.Count + "张"),
                new JProperty("successSet", ok), new JProperty("failSet", failed)));
        }

        /// <summary>
        /// 是否被别人锁定：应答为 true/false 文本
        /// </summary>
        string CheckLock(Req r)
        {
            return S(r.Json["ids"]).Split(',').Select(FindBill).Any(b => b != null && F(b, "clockerId") != "" && F(b, "clockerId") != F(r.User, "userId")) ? "true" : "false";
        }

        string UnLockAll(Req r)
        {
            int n = 0;
            foreach (JObject b in bills.Values.SelectMany(x => x).Where(b => F(b, "clockerId") == F(r.User, "userId")))
            {
                b["clockerId"] = "";
                b["clocker"] = "";
                n++;
            }
            return Ok(null, "解锁" + n + "张单据");
        }

        #endregion

        #region 称重、验货、打印

        /// <summary>
        /// 批量称重时两个包裹的商品是否相同：应答为 true/false 文本
        /// </summary>
        string CheckRepeat(Req r)
        {
            Func<string, string> goods = code =>
            {
                JObject b = bills["ec_tradeorder"].FirstOrDefault(x => F(x, "cexpressListCode") == code);
                return b == null ? null : string.Join(";", (b["tradeOrderDetail"] ?? new JArray()).Select(x => F((JObject)x, "citemcode") + "*" + F((JObject)x, "num")).OrderBy(x => x));
            };
            string last = goods(S(r.Json["lastExpressCode"])), cur = goods(S(r.Json["expressCode"]));
            return last != null && last == cur ? "true" : "false";
        }

        /// <summary>
        /// 扫描验货：当前组织的订单中单号、订单号、快递单号、发货单号对应的订单id数组
        /// </summary>
        string ExamOrder(Req r)
        {
            string code = S(r.Json["id"]);
            return Json(new JArray(bills["ec_tradeorder"].Where(b => code != "" && F(b, "orgId") == CurOrg(r) && new[] { "id", "tid", "cTradeCode", "cexpresscode", "cshipcode" }.Any(f => F(b, f) == code)).Select(b => F(b, "id"))));
        }

        string Exam(Req r)
        {
            JArray failed = new JArray();
            foreach (JObject d in Arg(r, "data").Children<JObject>())
            {
                JObject b = FindBill(F(d, "id"));
                string error = b == null || F(b, "orgId") != CurOrg(r) ? "订单不存在" : (F(d, "pubts") != F(b, "pubts") ? "订单已被他人修改，请重新扫描" : (F(b, "dinspectstatus") == "1" ? "订单已验货" : null));
                if (error != null)
                {
                    failed.Add(new JObject(new JProperty("code", "999"), new JProperty("actionName", "验货"), new JProperty("externalMap", new JObject(new JProperty("id", F(d, "id")), new JProperty("msg", error)))));
                    continue;
                }
                b["dinspectstatus"] = "1";
                b["cinspector"] = UserName(r);
                b["dinspecttime"] = Now();
                b["pubts"] = NewPubts();
                OpLog(b, "验货", UserName(r), "");
            }
            return failed.Count == 0 ? Ok(null, "验货成功") : Fail(Json(failed));
        }

        /// <summary>
        /// 保存发货明细：externalData 为发货明细行（数组），或单据控件的保存json（表体表名 -> 行）；按行的订单明细（bodyid）换掉该明细原有的发货明细
        /// </summary>
        string SaveShipDetail(Req r, JToken ext)
        {
            JArray rows = ext as JArray ?? (ext as JObject ?? new JObject()).Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault() ?? new JArray();
            foreach (IGrouping<string, JObject> line in rows.Children<JObject>().GroupBy(x => F(x, "bodyid")))
            {
                JObject b = OrderOfLine(line.Key);
                if (b == null)
                {
                    return Fail("订单明细" + line.Key + "不存在", 999);
                }
                b["shipDetail"] = new JArray((b["shipDetail"] ?? new JArray()).Children<JObject>().Where(x => F(x, "bodyid") != line.Key).Concat(line.Select(x => Row(x, F(b, "id")))));
                b["pubts"] = NewPubts();
                OpLog(b, "发货明细修改", UserName(r), "");
            }
            return Ok(null, "修改完成");
        }

        /// <summary>
        /// 店铺电子面单配置：订单的店铺和快递公司
        /// </summary>
        string ShopExpress(JObject b)
        {
            JObject shop = b == null ? null : tables["ec_shop"].Children<JObject>().FirstOrDefault(s => F(s, "shop_id") == F(b, "cShopID"));
            JObject express = b == null ? null : tables["ec_express"].Children<JObject>().FirstOrDefault(s => F(s, "id") == F(b, "cExpressCoID"));
            if (shop == null || express == null)
            {
                return Ok("", "根据订单店铺和发货物流网点信息未匹配到获取电子面单接口配置！");
            }
            return Ok(Json(new JObject(
                new JProperty("shopId", F(shop, "shop_id")), new JProperty("shopcode", F(shop, "shop_code")), new JProperty("shopName", F(shop, "shop_name")),
                new JProperty("platId", F(shop, "plat")), new JProperty("waybillType", F(shop, "waybillType")), new JProperty("logisticSource", F(shop, "waybillType")),
                new JProperty("expressId", F(express, "id")), new JProperty("cpCode", F(express, "cpCode")), new JProperty("expressName", F(express, "name")),
                new JProperty("expressnextcode", F(express, "prefix")), new JProperty("isPrintDelivery", "1"), new JProperty("isPrintShipping", "1"), new JProperty("isPrintPicking", "1"))));
        }

        /// <summary>
        /// 电子面单：模板查询（waybilltplquery、SFZLtplquery）、模板同步（waybilltplpull）、取号打印（waybillget）
        /// </summary>
        string WaybillAction(Req r)
        {
            string action = S(r.Json["action"]);
            JObject ext = Arg(r, "externalData") as JObject ?? new JObject();
            switch (action)
            {
                case "waybilltplquery":
                    JArray tpls = new JArray(settings["templates"].Children<JObject>().Where(t => F(t, "templateType") == S(r.Json["data"])));
                    return Ok(new JObject(new JProperty("Result", "true"), new JProperty("isCancel", "false"), new JProperty("data", tpls)));
                case "SFZLtplquery":
                    return Ok(new JObject(new JProperty("Result", "true"), new JProperty("isCancel", "false"), new JProperty("data", settings["sfOptions"][S(r.Json["data"])] ?? new JArray())));
                case "waybilltplpull":
                    string pulled = "已同步标准模板" + settings["templates"].Count() + "个";
                    return Ok(pulled, pulled);
                case "waybillget":
                    string type = S(ext["printType"]);
                    JArray docs = new JArray();
                    JObject outParams = new JObject();
                    foreach (string id in S(ext["orderIds"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        JObject b = FindBill(id);
                        if (b == null)
                        {
                            docs.Add(new JObject(new JProperty("errorID", id), new JProperty("msg", "订单不存在")));
                            continue;
                        }
                        if (type == "0" && F(b, "cexpresscode") == "")
                        {
                            JObject express = tables["ec_express"].Children<JObject>().FirstOrDefault(s => F(s, "id") == F(b, "cExpressCoID"));
                            b["cexpresscode"] = F(express, "prefix") + (++seq).ToString("0000000000");
                            b["pubts"] = NewPubts();
                        }
                        string doc = type == "0" ? F(b, "cexpresscode") : F(b, "tid") + "_" + type;
                        outParams[F(b, "cshipcode") != "" ? F(b, "cshipcode") : id] = outParams.Count + 1;
                        //追加打印：每张订单按 additionalInfo 里的包裹数各出一张
                        int packs = S(ext["isAdditionalPrint"]) == "1" ? Math.Max(1, (int)Num(S(ext["additionalInfo"]?[id]))) : 1;
                        for (int k = 1; k <= packs; k++)
                            docs.Add(new JObject(new JProperty("documentID", packs > 1 ? doc + "-" + k : doc), new JProperty("contents", new JArray(new JObject(
                                new JProperty("templateURL", S(settings["templates"].Children<JObject>().FirstOrDefault(t => F(t, "templateType") == type)?["templateUrl"])),
                                new JProperty("data", new JObject(new JProperty("waybillCode", F(b, "cexpresscode")), new JProperty("cpCode", S(ext["cpCode"])),
                                    new JProperty("recipient", new JObject(new JProperty("name", F(b, "receiver_name")), new JProperty("mobile", F(b, "receiver_mobile")),
                                        new JProperty("address", new JObject(new JProperty("province", F(b, "receiver_state")), new JProperty("city", F(b, "receiver_city")),
                                            new JProperty("district", F(b, "receiver_district")), new JProperty("detail", F(b, "receiver_address")))))),
                                    new JProperty("items", b["tradeOrderDetail"] ?? new JArray()))))))));
                    }
                    return Ok(new JObject(new JProperty("Result", "true"), new JProperty("isCancel", "false"), new JProperty("data", Json(docs)), new JProperty("outParams", outParams)));
            }
            return Fail("服务替身未提供面单操作 " + action);
        }

        /// <summary>
        /// 打印状态：ids 为打印的单据号（快递单号或订单号），path 1 快递单、2 发货单、3 拣货单
        /// </summary>
        string PrintStatus(Req r)
        {
            string field = new Dictionary<string, string> { { "1", "cExcoPrintStatus" }, { "2", "cShipPrintStatus" }, { "3", "cPickPrintStatus" } }[S(r.Json["path"])];
            int n = 0;
            foreach (string code in S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (JObject b in bills["ec_tradeorder"].Where(x => F(x, "cexpresscode") == code || F(x, "tid") == code || F(x, "id") == code))
                {
                    b[field] = "1";
                    b["pubts"] = NewPubts();
                    n++;
                }
            }
            return Ok(null, "更新打印状态" + n + "张");
        }

        #endregion

        #region 下载、日志

        /// <summary>
        /// 从平台下载：data/download/店铺.json 中该店铺时间段内（或指定单号）的原单/退单，已有则更新，没有则新增；样例日期同单据样例平移
        /// </summary>
        string Download(Req r, string what)
        {
            string shop = S(r.Json["shopId"]);
            string file = Path.Combine(dataDir, "download", shop + ".json");
            JObject source = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            string kind = what == "trades" ? "ec_tradevouch" : S(settings["refundDownloadKinds"][S(r.Json["downloadType"])] ?? "ec_refundsource");
            string key = what == "trades" ? "tid" : "refund_id";
            string[] codes = (S(r.Json["tid"]) + "," + S(r.Json["RefundId"]) + "," + S(r.Json["disputeId"]) + "," + S(r.Json["serviceId"]))
                .Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            //京东售后可按交易编号（orderId）下载
            string[] orders = S(r.Json["orderId"]).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string start = S(r.Json["startTime"]) + S(r.Json["applyTimeBegin"]), end = S(r.Json["endTime"]) + S(r.Json["applyTimeEnd"]);
            int inserted = 0, updated = 0;
            ShiftDates(new[] { source });
            //没有 kind 的行为普通原单/退款单
            foreach (JObject t in (source[what] ?? new JArray()).Children<JObject>().Where(t => S(t["kind"] ?? (what == "trades" ? "ec_tradevouch" : "ec_refundsource")) == kind))
            {
                bool wanted = codes.Length > 0 || orders.Length > 0 ? codes.Contains(F(t, key)) || orders.Contains(F(t, "tid"))
                    : string.CompareOrdinal(F(t, "created"), start) >= 0 && string.CompareOrdinal(F(t, "created"), end) <= 0
                      && (S(r.Json["buyerNick"]) == "" || F(t, "buyer_nick") == S(r.Json["buyerNick"]))
                      && (S(r.Json["sysStatus"]) == "" || PlatStatus(S(r.Json["sysStatus"])).Contains(F(t, what == "trades" ? "status" : "refund_status")) || !PlatStatus(S(r.Json["sysStatus"])).Any());
                if (!wanted)
                {
                    continue;
                }
                JObject fields = (JObject)t.DeepClone();
                fields.Remove("kind");
                fields["cShopID"] = shop;
                JObject old = bills[kind].FirstOrDefault(b => F(b, key) == F(t, key) && F(b, "cShopID") == shop);
                if (old == null)
                {
                    OpLog(NewBill(kind, fields, settings["downloadInit"][kind], r), "下载", UserName(r), "");
                    inserted++;
                }
                else
                {
                    MergeInto(old, fields);
                    old["pubts"] = NewPubts();
                    OpLog(old, "下载更新", UserName(r), "");
                    updated++;
                }
            }
            return Ok("插入-" + inserted + "-条-更新-" + updated + "-条");
        }

        /// <summary>
        /// 下载界面的状态编码对应的平台状态（settings.downloadStatus）；空数组为全部，未登记的编码即平台状态本身
        /// </summary>
        IEnumerable<string> PlatStatus(string code)
        {
            JToken map = settings["downloadStatus"]?[code];
            return map == null ? new[] { code } : map.Select(S);
        }

        string QueryErrorLogs(Req r)
        {
            JObject p = Arg(r, "externalData") as JObject ?? new JObject();
            string begin = S(p["beginDate"]), end = S(p["endDate"]);
            IEnumerable<JObject> rows = logs.Where(l => (begin == "" || string.CompareOrdinal(F(l, "dtime"), begin) >= 0) && (end == "" || string.CompareOrdinal(F(l, "dtime"), end) <= 0));
            foreach (JProperty f in p.Properties().Where(x => x.Name != "beginDate" && x.Name != "endDate" && S(x.Value) != ""))
            {
                rows = rows.Where(l => F(l, f.Name).Contains(S(f.Value)));
            }
            return Ok(Json(new JArray(rows.OrderByDescending(l => F(l, "dtime")))));
        }

        string DeleteLog(Req r)
        {
            string begin = S(r.Json["beginDate"]), end = S(r.Json["endDate"]);
            int n = logs.RemoveAll(l => (begin == "" || string.CompareOrdinal(F(l, "dtime"), begin) >= 0) && (end == "" || string.CompareOrdinal(F(l, "dtime"), end) <= 0));
            return Ok(null, "success，删除日志" + n + "条");
        }

        #endregion
    }
}
