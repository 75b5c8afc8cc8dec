// 替身(stand-in)：订单中心服务的单据视图（栏目）、列表、单据详情、栏目设置、参照、过滤方案接口，
// 栏目来自 data/views.json、data/columns.json，单据来自 data/bills.json。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        //用户的栏目设置：userId|控件id -> 栏目
        readonly Dictionary<string, JObject> colOverrides = new Dictionary<string, JObject>();

        void RegisterBills()
        {
            routes["/bill/getview"] = GetView;
            routes["/bill/getviewandmodel"] = GetView;
            routes["/bill/list"] = List;
            routes["/report/list"] = List;
            routes["/bill/vouchdetail"] = VouchDetail;
            routes["/omsbillmeta/omsgroup"] = OmsGroup;
            routes["/omsbillmeta/groupset"] = GroupSet;
            routes["/omsbillmeta/restoreUserSet"] = RestoreUserSet;
            routes["/omsbillmeta/getcolset"] = GetColSet;
            routes["/bill/ref/getRefMeta"] = RefMeta;
            routes["/bill/ref/getRefData"] = RefRows;
            routes["/bill/query/region"] = Region;
            routes["/client/getInitFilterInfo"] = FilterInfo;
        }

        #region 视图

        JObject ViewOf(string billnum)
        {
            JObject v = views[billnum] as JObject;
            if (v != null && v["like"] != null)
            {
                JObject merged = (JObject)views[S(v["like"])].DeepClone();
                merged.Merge(v);
                return merged;
            }
            return v;
        }

        string GetView(Req r)
        {
            string billnum = S(r.Json["billnum"]).Trim();
            JObject v = ViewOf(billnum);
            if (v == null)
            {
                return Fail("单据[" + billnum + "]没有视图");
            }
            int billId = 100 + views.Properties().ToList().FindIndex(p => p.Name == billnum);
            int group = billId * 100;
            JArray containers = Containers(v["containers"], billnum, r.User, ref group);
            JArray entities = new JArray();
            foreach (JObject e in (v["entities"] ?? new JArray()).Children<JObject>())
            {
                JArray fields = new JArray();
                foreach (JToken cols in e["cols"])
                {
                    foreach (JObject c in Controls(S(cols), billnum, S(cols), r.User, billId))
                    {
                        fields.Add(new JObject(new JProperty("cItemName", c["cName"]), new JProperty("cTplGroupName", S(cols)),
                            c.Properties().Where(p => p.Name != "cName" && p.Name != "cItemName" && p.Name != "id")));
                    }
                }
                entities.Add(new JObject(new JProperty("cDataSourceName", e["cDataSourceName"]), new JProperty("cCode", e["cCode"]), new JProperty("fields", fields)));
            }
            return Ok(new JObject(
                new JProperty("viewApplication", new JObject(new JProperty("cBillNo", billnum), new JProperty("billid", billId.ToString()),
                    new JProperty("view", new JObject(new JProperty("containers", containers))))),
                new JProperty("viewmodel", new JObject(new JProperty("cBillNo", billnum), new JProperty("iBillId", billId.ToString()),
                    new JProperty("cFilterId", S(v["filterId"])), new JProperty("entities", entities)))));
        }

        /// <summary>
        /// 展开容器：cols 换成完整的控件（栏目）列表，缺的编码、名称、分组号补齐
        /// </summary>
        JArray Containers(JToken defs, string billnum, JObject user, ref int group)
        {
            JArray result = new JArray();
            foreach (JObject d in (defs ?? new JArray()).Children<JObject>())
            {
                int id = ++group;
                JObject c = new JObject(d.Properties().Where(p => p.Name != "cols" && p.Name != "containers").Select(p => new JProperty(p)));
                string code = S(d["cGroupCode"]);
                c["cCode"] = c["cCode"] ?? code;
                c["cName"] = c["cName"] ?? code;
                c["groupId"] = id;
                c["parentId"] = 0;
                c["iOrder"] = result.Count + 1;
                if (d["cols"] != null)
                {
                    c["controls"] = Controls(S(d["cols"]), billnum, code, user, id);
                }
                if (d["containers"] != null)
                {
                    c["containers"] = Containers(d["containers"], billnum, user, ref group);
                }
                result.Add(c);
            }
            return result;
        }

        /// <summary>
        /// 栏目定义 [字段, 标题, 宽度, {enum,type,ref,ret,hide,edit,sum}] 展开为控件，叠加用户的栏目设置；
        /// enum 为枚举名或枚举对象，ret 为参照带回的字段（栏目 -> 参照列）
        /// </summary>
        JArray Controls(string colsName, string billnum, string group, JObject user, int groupId)
        {
            List<JObject> list = new List<JObject>();
            int order = 0;
            foreach (JArray def in columns[colsName].Children<JArray>())
            {
                JObject opt = def.Count > 3 ? (JObject)def[3] : new JObject();
                string name = S(def[0]);
                order += 10;
                JObject c = new JObject(
                    new JProperty("id", billnum + "." + group + "." + name),
                    new JProperty("cName", name),
                    new JProperty("cFieldName", name),
                    new JProperty("cItemName", name),
                    new JProperty("cCaption", S(def[1])),
                    new JProperty("cShowCaption", S(def[1])),
                    new JProperty("iOrder", order.ToString()),
                    new JProperty("iColWidth", S(def[2])),
                    //是否显示：True/False（栏目设置窗体按此文本勾选）
                    new JProperty("bShowIt", opt["hide"] == null ? "True" : "False"),
                    new JProperty("bHidden", "false"),
                    new JProperty("bMustSelect", "false"),
                    new JProperty("bNeedSum", opt["sum"] == null ? "false" : "true"),
                    new JProperty("cSubId", "EC"),
                    new JProperty("bEnum", opt["enum"] == null ? "false" : "true"),
                    new JProperty("cEnumString", opt["enum"] == null ? S(opt["ret"]) : (opt["enum"] as JObject ?? columns["enums"][S(opt["enum"])]).ToString(Newtonsoft.Json.Formatting.None)),
                    new JProperty("cControlType", opt["type"] == null ? (opt["enum"] == null ? "Input" : "cmbox") : S(opt["type"])),
                    new JProperty("cRefType", S(opt["ref"])),
                    //retid：表头参照的 字段 -> 参照列（参照控件按此取值字段）
                    new JProperty("cRefRetId", opt["retid"] == null ? null : S(opt["retid"])),
                    new JProperty("bCanModify", opt["edit"] == null ? "false" : "true"),
                    new JProperty("iMaxLength", "200"),
                    new JProperty("iTabIndex", order.ToString()),
                    new JProperty("iFieldType", "1"),
                    new JProperty("bIsNull", "true"),
                    new JProperty("iBillTplGroupId", groupId.ToString()));
                JObject set;
                if (user != null && colOverrides.TryGetValue(F(user, "userId") + "|" + S(c["id"]), out set))
                {
                    foreach (string key in new[] { "cShowCaption", "iOrder", "iColWidth", "bShowIt" })
                    {
                        if (F(set, key) != "")
                        {
                            //是否显示按位存：客户端送 1/0 或 true/false，取回时为 True/False
                            c[key] = key == "bShowIt" ? (F(set, key) == "1" || F(set, key).ToLower() == "true" ? "True" : "False") : F(set, key);
                        }
                    }
                }
                list.Add(c);
            }
            return new JArray(list.OrderBy(c => int.Parse(S(c["iOrder"]), CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// 视图中编码为 group 的容器的栏目
        /// </summary>
        JArray GroupControls(Req r, string billnum, string group)
        {
            JObject v = ViewOf(billnum.Trim());
            if (v == null)
            {
                return new JArray();
            }
            int g = 0;
            JToken c = Containers(v["containers"], billnum.Trim(), r.User, ref g).SelectTokens("..controls").FirstOrDefault(t => S(t.Parent.Parent["cGroupCode"]) == group);
            return c == null ? new JArray() : (JArray)c;
        }

        string OmsGroup(Req r)
        {
            return Ok(GroupControls(r, S(r.Json["billno"]), S(r.Json["group"])));
        }

        string GroupSet(Req r)
        {
            foreach (JObject col in r.Json.Children<JObject>())
            {
                colOverrides[F(r.User, "userId") + "|" + F(col, "id")] = col;
            }
            return Ok(null, "保存成功");
        }

        string RestoreUserSet(Req r)
        {
            string prefix = F(r.User, "userId") + "|" + S(r.Json["billno"]).Trim() + "." + S(r.Json["group"]) + ".";
            foreach (string key in colOverrides.Keys.Where(k => k.StartsWith(prefix)).ToList())
            {
                colOverrides.Remove(key);
            }
            return Ok(null, "恢复成功");
        }

        string GetColSet(Req r)
        {
            string billnum = S(r.Json["billno"]).Trim();
            JObject v = ViewOf(billnum);
            if (v == null)
            {
                return Fail("单据[" + billnum + "]没有视图");
            }
            int g = 0;
            JObject data = new JObject();
            foreach (JToken controls in Containers(v["containers"], billnum, r.User, ref g).SelectTokens("..controls"))
            {
                data[S(controls.Parent.Parent["cGroupCode"])] = controls;
            }
            return Ok(data);
        }

        #endregion

        #region 列表、详情

        /// <summary>
        /// 单据列表：当前组织的单据按卡片类型、过滤条件、批量条件、系统条件过滤后分页
        /// </summary>
        string List(Req r)
        {
            string billnum = S(r.Json["billnum"]).Trim();
            JToken ext = r.Json["externalData"];
            JObject card = ext == null ? null : cardtypes[S(ext["ebCardType"])] as JObject;
            JObject view = ViewOf(billnum);
            string kind = view != null ? S(view["kind"]) : S(card?["kind"]);
            if (kind == "" || !bills.ContainsKey(kind))
            {
                return Fail("单据[" + billnum + "]不存在");
            }
            string org = CurOrg(r);
            IEnumerable<JObject> rows = bills[kind].Where(b => Match(b, card?["where"]) && F(b, "orgId") == org);
            if (ext != null)
            {
                foreach (JObject cond in (ext["ebFilterConditions"] ?? new JArray()).Children<JObject>())
                {
                    JToken cell = cond["cellInfo"];
                    rows = Where(rows, S(cell?["FieldName"]), S(cond["value1"]), S(cond["value2"]), S(cell?["RangeInput"]) == "1");
                }
                foreach (JProperty batch in (ext["ebBatchConditions"] as JObject ?? new JObject()).Properties())
                {
                    List<string> values = batch.Value is JArray ? batch.Value.Select(S).ToList()
                        : S(batch.Value).Split(new[] { ',', '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    rows = rows.Where(b => values.Count == 0 || values.Contains(F(b, batch.Name)));
                }
            }
            foreach (JObject vo in (r.Json.SelectToken("condition.commonVOs") ?? new JArray()).Children<JObject>())
            {
                if (S(vo["itemName"]) != "schemeName")
                {
                    rows = Where(rows, S(vo["itemName"]), S(vo["value1"]), S(vo["value2"]), S(vo["value2"]) != "");
                }
            }
            List<JObject> all = rows.OrderByDescending(b => F(b, "created")).ToList();
            int size = Math.Max(1, (int?)r.Json.SelectToken("page.pageSize") ?? 20);
            int index = Math.Max(1, (int?)r.Json.SelectToken("page.pageIndex") ?? 1);
            JArray page = new JArray(all.Skip((index - 1) * size).Take(size).Select(Head));
            return Ok(new JObject(new JProperty("pageIndex", index), new JProperty("pageSize", size),
                new JProperty("recordCount", all.Count), new JProperty("recordList", page)), "查询成功");
        }

        /// <summary>
        /// 一个条件：字段不在单据上时按空值比较（同首页数的条件）；范围输入比较上下限，否则逗号分隔的任一值相等或包含
        /// </summary>
        static IEnumerable<JObject> Where(IEnumerable<JObject> rows, string field, string v1, string v2, bool range)
        {
            if (field == "" || (v1 == "" && v2 == ""))
            {
                return rows;
            }
            if (range)
            {
                if (v2.Length == 10)
                {
                    v2 += " 23:59:59";
                }
                return rows.Where(b => (v1 == "" || Compare(F(b, field), v1) >= 0) && (v2 == "" || Compare(F(b, field), v2) <= 0));
            }
            string[] values = v1.Split(',');
            return rows.Where(b => values.Any(v => F(b, field) == v || F(b, field).IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0));
        }

        static int Compare(string a, string b)
        {
            decimal x, y;
            if (decimal.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out x) && decimal.TryParse(b, NumberStyles.Any, CultureInfo.InvariantCulture, out y))
            {
                return x.CompareTo(y);
            }
            return string.CompareOrdinal(a, b);
        }

        /// <summary>
        /// 单据详情：表头字段加各表体（明细、日志……）；限当前组织的单据
        /// </summary>
        string VouchDetail(Req r)
        {
            string id = S(r.Json["id"]);
            JObject b = id != "" ? FindBill(id) : bills.Values.SelectMany(x => x).FirstOrDefault(x => F(x, "cshipcode") == S(r.Json["cshipcode"]) && F(x, "orgId") == CurOrg(r));
            if (b == null || F(b, "orgId") != CurOrg(r))
            {
                return Fail("单据不存在或已被删除", 999);
            }
            return Ok(b.DeepClone());
        }

        #endregion

        #region 参照、地区、过滤方案

        JObject RefDef(string code)
        {
            JObject def = refs[code] as JObject;
            if (def == null)
            {
                throw new Exception("参照[" + code + "]不存在");
            }
            return def;
        }

        string RefMeta(Req r)
        {
            int order = 0;
            JArray cols = new JArray(RefDef(S(r.Json["refCode"]))["columns"].Children<JArray>().Select(c => new JObject(
                new JProperty("cFieldName", c[0]), new JProperty("cItemName", c[0]), new JProperty("cName", c[0]),
                new JProperty("cCaption", c[1]), new JProperty("cShowCaption", c[1]), new JProperty("iOrder", ++order),
                new JProperty("iColWidth", (int)c[2]), new JProperty("bShowIt", true), new JProperty("bEnum", false), new JProperty("cEnumString", ""))));
            return Ok(cols);
        }

        /// <summary>
        /// 参照数据：参照所指的表按模糊值、店铺、仓库、存货、批号过滤后分页
        /// </summary>
        string RefRows(Req r)
        {
            string table = S(RefDef(S(r.Json["refCode"]))["table"]);
            IEnumerable<JObject> rows = tables[table].Children<JObject>();
            string like = S(r.Json["likeValue"]);
            if (like != "")
            {
                rows = rows.Where(x => x.Properties().Any(p => S(p.Value).IndexOf(like, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            foreach (string[] ctx in new[] { new[] { "shopIds", "shop_id" }, new[] { "warehouse", "cwhcode" }, new[] { "citemId", "citemid" }, new[] { "sBachNo", "cbatch" } })
            {
                string[] values = S(r.Json[ctx[0]]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                //店铺参照本身列出全部店铺，不按当前店铺过滤
                if (values.Length > 0 && !(table == "ec_shop" && ctx[0] == "shopIds"))
                {
                    rows = rows.Where(x => x[ctx[1]] == null || values.Contains(F(x, ctx[1])));
                }
            }
            List<JObject> all = rows.ToList();
            int size = Math.Max(1, (int?)r.Json["pageSize"] ?? 1000);
            int index = Math.Max(1, (int?)r.Json["pageIndex"] ?? 1);
            return Ok(new JObject(new JProperty("recordCount", all.Count), new JProperty("recordList", new JArray(all.Skip((index - 1) * size).Take(size)))));
        }

        /// <summary>
        /// 省市区：取 hr_ct007 表中上级编码为 parentCode（一级为空）的行
        /// </summary>
        string Region(Req r)
        {
            string parent = S(r.Json["parentCode"]);
            JArray data = new JArray(tables["hr_ct007"].Children<JObject>().Where(x => F(x, "cpcodeid") == parent).Select(x => new JObject(
                new JProperty("id", F(x, "ccodeid")), new JProperty("code", F(x, "ccodeid")), new JProperty("name", F(x, "vdescription")), new JProperty("level", S(r.Json["level"])))));
            return Ok(data);
        }

        /// <summary>
        /// 过滤方案（GET，应答须 gzip）：视图的过滤方案编号对应的条件项
        /// </summary>
        string FilterInfo(Req r)
        {
            JObject v = ViewOf((r.Query["billnum"] ?? "").Trim());
            string filterId = r.Query["filterId"] ?? "";
            if (filterId == "" && v != null)
            {
                filterId = S(v["filterId"]);
            }
            JToken items = settings["filters"][filterId] ?? settings["filters"]["default"];
            string reply = Ok(new JArray(new JObject(new JProperty("filterId", filterId),
                new JProperty("data", new JObject(new JProperty("CommonModel", items), new JProperty("AllFilterModel", items))))));
            Write(r.Response, reply, "application/json; charset=utf-8", true);
            return null;
        }

        #endregion
    }
}
