// 替身(stand-in)：订单中心服务中订单屏幕另加的接口：赠品/商品调整、手工/批量拆单、手工合单的界面数据（/uiBind/*）及其保存，
// 自动合单与取消合单，发货明细与批号、物流明细、物流轨迹、经销价，老接口导入订单或原单（/trade/Import）。都由 data/bills.json 的订单和 tables.json 的商品算出。
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        partial void RegisterOrderScreens()
        {
            routes["/uiBind/tradeGiftAdjust"] = r => Lines(r, (b, l) => F(l, "goodtype") != "1" ? null : new JObject(new JProperty("tid", F(b, "tid")), new JProperty("itemid", F(l, "id")),
                new JProperty("precode", F(l, "citemcode")), new JProperty("preid", F(l, "citemcode")), new JProperty("prename", F(l, "citemname")), new JProperty("num", F(l, "num")),
                new JProperty("recode", ""), new JProperty("reid", ""), new JProperty("rename", ""), new JProperty("renum", ""), new JProperty("irate", "1:1"), new JProperty("operation", "")));
            routes["/uiBind/tradeProductAdjust"] = r => Lines(r, (b, l) => F(l, "goodtype") == "1" ? null : new JObject(new JProperty("tid", F(b, "tid")), new JProperty("itemid", F(l, "id")),
                new JProperty("cpreid", F(l, "citemcode")), new JProperty("cprename", F(l, "citemname")), new JProperty("num", F(l, "num")),
                new JProperty("caftercode", ""), new JProperty("cafterid", ""), new JProperty("caftername", ""), new JProperty("irate", "1")));
            routes["/uiBind/tradeSplitByHand"] = r => Lines(r, (b, l) => new JObject(new JProperty("selcol", "False"), new JProperty("autoid", F(l, "id")),
                new JProperty("citemcode", F(l, "citemcode")), new JProperty("citemname", F(l, "citemname")), new JProperty("iorinum", F(l, "num")),
                new JProperty("isplitnum", "0"), new JProperty("iresnum", F(l, "num")), new JProperty("csplitkey", "1")));
            routes["/uiBind/tradeMergerByHand"] = r => Ok(Json(new JArray(Orders(r).Select(b => new JObject(new JProperty("selcol", "False"), new JProperty("autoid", F(b, "id")),
                new JProperty("tid", F(b, "tid")), new JProperty("cTradeCode", F(b, "cTradeCode")), new JProperty("cShopName", F(b, "cShopName")), new JProperty("buyer_nick", F(b, "buyer_nick")),
                new JProperty("receiver_name", F(b, "receiver_name")), new JProperty("receiver_address", F(b, "receiver_address")), new JProperty("payment", F(b, "payment")),
                new JProperty("cshiplot", F(b, "cshipcode")))))));
            routes["/uiBind/tradeExpressList"] = r => Ok(Json(new JArray(Orders(r).Where(b => F(b, "cexpresscode") != "").Select(b => new JObject(
                new[] { "tid", "cExpressCoName", "cexpresscode", "iweight", "ipackweight", "cweighter", "dweighttime", "dShipTime" }.Select(f => new JProperty(f, F(b, f))))))));
            routes["/uiBind/queryTradeOrderDetail"] = r => Lines(r, (b, l) => new JObject(new JProperty("autoid", F(l, "id")), new JProperty("parentid", F(b, "id")), new JProperty("tid", F(b, "tid")),
                new JProperty("citemid", F(l, "citemid")), new JProperty("citemcode", F(l, "citemcode")), new JProperty("citemname", F(l, "citemname")), new JProperty("iquantity", F(l, "num")),
                new JProperty("cinvcode", F(l, "citemcode")), new JProperty("cinvname", F(l, "citemname")), new JProperty("productName", F(l, "citemname")),
                new JProperty("num", F(l, "num")), new JProperty("onsale_num", F(l, "onsale_num")),
                new JProperty("cwhcode", F(l, "cWhCode") != "" ? F(l, "cWhCode") : F(b, "cWhCode")), new JProperty("cwhname", F(b, "cWhName"))));
            routes["/uiBind/queryShipDetail"] = ShipDetail;
            routes["/billoperation/getBatchInfoByCurStock"] = r => Batches(r, false);
            routes["/billoperation/getBatchInfoByBatchSKU"] = r => Batches(r, true);
            routes["/uiBind/queryTradeSkuInfo"] = r => Ok(new JArray(Orders(r).SelectMany(b => OrderLines(b)).Select(l => F(l, "citemcode")).Distinct()
                .Select(code => tables["ec_product"].Children<JObject>().FirstOrDefault(p => F(p, "citemcode") == code)).Where(p => p != null)));
            routes["/uiBind/trackQuery"] = Track;
            routes["/bill/query/dealPrice"] = DealPrice;
            routes["/billoperation/giftAdjust"] = r => Operate(r, "giftAdjust", Arg(r, "data"));
            routes["/billoperation/goodsAdjust"] = r => Operate(r, "goodsAdjust", Arg(r, "data"));
            routes["/billoperation/splitByLarge"] = r => Operate(r, "splitByLarge", new JObject(new JProperty("type", S(r.Json["action"])), new JProperty("data", Arg(r, "externalData"))));
            actionRoutes["tradeSplit"] = r => Operate(r, "tradeSplit", Arg(r, "externalData"));
            routes["/billoperation/combineByHand"] = CombineByHand;
            routes["/billoperation/combineByAuto"] = CombineByAuto;
            routes["/billoperation/cancelCombine"] = CancelCombine;
            legacyRoutes["/trade/Import"] = ImportOrders;
        }

        #region 界面数据

        /// <summary>
        /// 请求 ids 所指的订单
        /// </summary>
        List<JObject> Orders(Req r)
        {
            return S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(FindBill).Where(b => b != null).ToList();
        }

        IEnumerable<JObject> OrderLines(JObject b)
        {
            return (b["tradeOrderDetail"] ?? new JArray()).Children<JObject>();
        }

        /// <summary>
        /// 明细行所在的订单
        /// </summary>
        JObject OrderOfLine(string lineId)
        {
            return bills["ec_tradeorder"].FirstOrDefault(b => OrderLines(b).Any(l => F(l, "id") == lineId));
        }

        /// <summary>
        /// 所指订单的明细行逐行换成界面行（null 不列出），data 为行数组的JSON文本
        /// </summary>
        string Lines(Req r, Func<JObject, JObject, JObject> row)
        {
            return Ok(Json(new JArray(Orders(r).SelectMany(b => OrderLines(b).Select(l => row(b, l))).Where(x => x != null))));
        }

        /// <summary>
        /// 发货明细：ids 为订单明细行，列出各行已保存的发货明细，没有时按明细行列出一行；批次、序列号管理取自商品
        /// </summary>
        string ShipDetail(Req r)
        {
            JArray rows = new JArray();
            foreach (string lineId in S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject b = OrderOfLine(lineId);
                JObject l = b == null ? null : OrderLines(b).First(x => F(x, "id") == lineId);
                if (l == null)
                {
                    continue;
                }
                JObject p = Product(F(l, "citemcode"));
                List<JObject> saved = (b["shipDetail"] ?? new JArray()).Children<JObject>().Where(s => F(s, "bodyid") == lineId).ToList();
                foreach (JObject s in saved.Count > 0 ? saved : new List<JObject> { new JObject(new JProperty("id", lineId), new JProperty("bodyid", lineId),
                    new JProperty("citemid", F(l, "citemid")), new JProperty("citemcode", F(l, "citemcode")), new JProperty("citemname", F(l, "citemname")), new JProperty("iquantity", F(l, "num")),
                    new JProperty("cinvcode", F(l, "citemcode")), new JProperty("cinvname", F(l, "citemname")), new JProperty("cwhcode", F(b, "cWhCode")), new JProperty("cwhname", F(b, "cWhName")), new JProperty("cbatch", ""), new JProperty("cposcode", ""), new JProperty("cinvsn", "")) })
                {
                    JObject row = (JObject)s.DeepClone();
                    row["autoid"] = F(s, "id");
                    row["parentid"] = F(b, "id");
                    row["isBatchManage"] = F(p, "isBatchManage");
                    row["isSerialNoManage"] = F(p, "isSerialNoManage");
                    rows.Add(row);
                }
            }
            return Ok(Json(rows));
        }

        /// <summary>
        /// 批号：商品（partParam.productSkuId 为商品id）在仓库（wareHouseId）现存的批次，或按批号（batch）查该商品的批次；批次取自 tables.json 的 ec_batch
        /// </summary>
        string Batches(Req r, bool byBatch)
        {
            JObject part = Arg(r, "partParam") as JObject ?? new JObject();
            return Ok(new JArray((tables["ec_batch"] ?? new JArray()).Children<JObject>().Where(x => F(x, "citemid") == F(part, "productSkuId")
                && (byBatch ? F(x, "batchno") == F(part, "batch") : F(x, "cwhcode") == F(part, "wareHouseId")))));
        }

        /// <summary>
        /// 物流轨迹：由订单自己的付款、审核、称重、发货记录排出；没有快递单号或未发货时 Success 为 false
        /// </summary>
        string Track(Req r)
        {
            JObject b = FindBill(S(r.Json["ids"]));
            if (b == null)
            {
                return Fail("订单不存在", 999);
            }
            string reason = F(b, "cexpresscode") == "" ? "订单没有快递单号" : (F(b, "dShipTime") == "" ? "快递单号" + F(b, "cexpresscode") + "暂无物流轨迹" : "");
            JArray traces = new JArray();
            foreach (string[] step in new[] {
                new[] { "pay_time", "买家已付款，订单" + F(b, "tid") },
                new[] { "dBizAuditTime", "订单已审核" },
                new[] { "dweighttime", "包裹已称重，" + F(b, "ipackweight") + "kg" },
                new[] { "dShipTime", "【" + F(b, "cWhName") + "】已发货，" + F(b, "cExpressCoName") + " 运单号 " + F(b, "cexpresscode") + "，收件人 " + F(b, "receiver_name") + "（" + F(b, "receiver_city") + F(b, "receiver_district") + "）" } })
            {
                if (F(b, step[0]) != "")
                {
                    traces.Add(new JObject(new JProperty("AcceptTime", F(b, step[0])), new JProperty("AcceptStation", step[1])));
                }
            }
            return Ok(new JObject(new JProperty("trackdata", new JObject(new JProperty("Success", reason == "" ? "true" : "false"), new JProperty("Reason", reason),
                new JProperty("Traces", new JArray(traces.OrderBy(t => S(t["AcceptTime"]))))))));
        }

        /// <summary>
        /// 经销价：商品（skuId 为商品id）的单价乘数量
        /// </summary>
        string DealPrice(Req r)
        {
            JObject p = tables["ec_product"].Children<JObject>().FirstOrDefault(x => F(x, "citemid") == S(r.Json["skuId"]));
            return p == null ? Fail("商品" + S(r.Json["skuId"]) + "不存在", 999) : Ok((Num(F(p, "price")) * Num(S(r.Json["quantity"]))).ToString("0.##"));
        }

        #endregion

        #region 调整、拆单

        /// <summary>
        /// 按 actions.json 的前置条件逐张执行订单操作 action（做法见 Work），应答同 doaction
        /// </summary>
        string Operate(Req r, string action, JToken ext)
        {
            return Ok(null, Json(new JArray(RunBatch(r, action, (JObject)actions[action], Items(r, ext)))));
        }

        /// <summary>
        /// 订单屏幕的做法：gift 赠品调整、goods 商品调整、split 手工拆单、large 批量拆单；返回不能做的原因，新订单的id记入 insertIds
        /// </summary>
        string Work(JObject b, JObject def, JObject item, Req r, JArray insertIds)
        {
            JToken ext = item["ext"];
            JArray lines = b["tradeOrderDetail"] as JArray ?? new JArray();
            switch (S(def["do"]))
            {
                case "gift":
                    foreach (JObject g in (ext?["data"] ?? new JArray()).Children<JObject>())
                    {
                        JObject line = lines.Children<JObject>().FirstOrDefault(l => F(l, "id") == F(g, "itemid"));
                        if (F(g, "itemid") != "" && line == null)
                        {
                            continue;
                        }
                        if (F(g, "option") == "delete")
                        {
                            line.Remove();
                        }
                        else if (F(g, "option") == "insert")
                        {
                            JObject p = Product(F(g, "afterCode"));
                            if (p == null)
                            {
                                return "赠品" + F(g, "afterCode") + "不存在";
                            }
                            lines.Add(Row(ProductLine(p, F(g, "num"), "1"), F(b, "id")));
                        }
                        else if (F(g, "afterCode") != "")
                        {
                            JObject p = Product(F(g, "afterCode"));
                            if (p == null)
                            {
                                return "赠品" + F(g, "afterCode") + "不存在";
                            }
                            line.Merge(ProductLine(p, F(line, "num"), "1"));
                        }
                    }
                    break;
                case "goods":
                    foreach (JObject g in (ext?["data"] ?? new JArray()).Children<JObject>().Where(x => F(x, "afterCode") != ""))
                    {
                        JObject line = lines.Children<JObject>().FirstOrDefault(l => F(l, "id") == F(g, "itemid"));
                        JObject p = Product(F(g, "afterCode"));
                        if (line == null)
                        {
                            continue;
                        }
                        if (p == null)
                        {
                            return "商品" + F(g, "afterCode") + "不存在";
                        }
                        int times;
                        line.Merge(ProductLine(p, (decimal.Parse(F(line, "num")) * (int.TryParse(F(g, "times"), out times) && times > 0 ? times : 1)).ToString(), F(line, "goodtype")));
                    }
                    b["payment"] = Payment(lines);
                    break;
                case "split":
                case "large":
                    //拆出的商品：组号 -> [商品编码, 数量]；批量拆单按商品时取该商品全部数量
                    Dictionary<string, List<string[]>> groups = new Dictionary<string, List<string[]>>();
                    if (S(def["do"]) == "split")
                    {
                        foreach (JObject g in (ext?["goods"] ?? new JArray()).Children<JObject>())
                        {
                            string key = F(g, "splitGroup");
                            if (!groups.ContainsKey(key))
                            {
                                groups[key] = new List<string[]>();
                            }
                            groups[key].Add(new[] { F(g, "code"), F(g, "splitQuantity") });
                        }
                    }
                    else
                    {
                        groups[""] = (ext?["data"]?["data"] ?? new JArray()).Children<JObject>().Select(g => new[] { F(g, "code"), S(ext["type"]) == "bycount" ? F(g, "splitQuantity") : "" }).ToList();
                    }
                    JArray rest = (JArray)lines.DeepClone();
                    List<JArray> parts = new List<JArray>();
                    foreach (List<string[]> goods in groups.Values)
                    {
                        JArray part = new JArray();
                        foreach (string[] g in goods)
                        {
                            JObject line = rest.Children<JObject>().FirstOrDefault(l => F(l, "citemcode") == g[0] && decimal.Parse(F(l, "num")) > 0);
                            if (line == null)
                            {
                                continue;
                            }
                            decimal num = decimal.Parse(F(line, "num")), take = g[1] == "" ? num : Math.Min(num, decimal.Parse(g[1]));
                            JObject moved = (JObject)line.DeepClone();
                            moved.Remove("id");
                            moved["num"] = take.ToString();
                            line["num"] = (num - take).ToString();
                            decimal price;
                            if (decimal.TryParse(F(line, "price"), out price))
                            {
                                moved["payment"] = moved["total_fee"] = (price * take).ToString();
                                line["payment"] = line["total_fee"] = (price * (num - take)).ToString();
                            }
                            part.Add(moved);
                        }
                        if (part.Count > 0)
                        {
                            parts.Add(part);
                        }
                    }
                    rest = new JArray(rest.Children<JObject>().Where(l => decimal.Parse(F(l, "num")) > 0));
                    if (parts.Count == 0 || rest.Count == 0)
                    {
                        return parts.Count == 0 ? "订单" + F(b, "tid") + "没有可拆出的商品" : "订单" + F(b, "tid") + "拆分后原单必须保留商品";
                    }
                    b["tradeOrderDetail"] = rest;
                    b["payment"] = Payment(rest);
                    foreach (JArray part in parts)
                    {
                        JObject copy = NewBill(KindOf(b), Head(b), null, r);
                        copy["tradeOrderDetail"] = new JArray(part.Children<JObject>().Select(x => Row(x, F(copy, "id"))));
                        copy["payment"] = Payment(part);
                        copy["csplitfrom"] = F(b, "id");
                        OpLog(copy, S(def["name"]), UserName(r), "拆自订单 " + F(b, "cTradeCode"));
                        insertIds.Add(F(copy, "id"));
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// 订单实付：明细行金额之和
        /// </summary>
        static string Payment(JToken lines)
        {
            return lines.Children<JObject>().Sum(l => Num(F(l, "payment"))).ToString();
        }

        JObject Product(string code)
        {
            return tables["ec_product"].Children<JObject>().FirstOrDefault(p => F(p, "citemcode") == code);
        }

        /// <summary>
        /// 商品的明细字段：数量、价格、金额、类型（1 赠品，金额为0）
        /// </summary>
        static JObject ProductLine(JObject p, string num, string goodtype)
        {
            decimal price = goodtype == "1" ? 0 : decimal.Parse(F(p, "price"));
            return new JObject(new JProperty("citemid", F(p, "citemid")), new JProperty("citemcode", F(p, "citemcode")), new JProperty("product_code", F(p, "citemcode")),
                new JProperty("citemname", F(p, "citemname")), new JProperty("num", num), new JProperty("price", price.ToString()), new JProperty("payment", (price * decimal.Parse(num)).ToString()),
                new JProperty("total_fee", (price * decimal.Parse(num)).ToString()), new JProperty("iweight", F(p, "iweight")), new JProperty("barCode", F(p, "barCode")),
                new JProperty("goodtype", goodtype), new JProperty("isGift", goodtype == "1" ? "1" : "0"));
        }

        #endregion

        #region 合单

        /// <summary>
        /// 合单并入的订单：主订单id -> 并入的订单，取消合单时恢复（不放在主订单里，单据详情只有主订单自己的字段和明细）
        /// </summary>
        readonly Dictionary<string, JArray> combineSources = new Dictionary<string, JArray>();

        /// <summary>
        /// 把订单并入主订单：明细行搬到主订单（记来源），并入的订单记入 combineSources 后删除
        /// </summary>
        void Combine(JObject main, List<JObject> others, Req r)
        {
            JArray lines = main["tradeOrderDetail"] as JArray ?? new JArray();
            JArray sources = combineSources.ContainsKey(F(main, "id")) ? combineSources[F(main, "id")] : new JArray();
            foreach (JObject b in others)
            {
                foreach (JObject l in OrderLines(b))
                {
                    JObject moved = Row(l, F(main, "id"));
                    moved["fromid"] = F(b, "id");
                    lines.Add(moved);
                }
                sources.Add(b.DeepClone());
                bills[KindOf(b)].Remove(b);
            }
            main["tradeOrderDetail"] = lines;
            //合并后的订单有发货单号，取消合单按它找合并的订单
            if (F(main, "cshipcode") == "")
            {
                main["cshipcode"] = "FH" + DateTime.Now.ToString("yyMMdd") + NewId();
            }
            combineSources[F(main, "id")] = sources;
            main["payment"] = Payment(lines);
            main["pubts"] = NewPubts();
            OpLog(main, "合单", UserName(r), "并入订单 " + string.Join(",", others.Select(b => F(b, "tid"))));
        }

        /// <summary>
        /// 能否合单：存在、时间戳（送了时）未变、未发货、未挂起、未审核
        /// </summary>
        string CombineError(JObject b, string id, JObject part)
        {
            if (b == null)
            {
                return "订单" + id + "不存在或已被删除";
            }
            if (part != null && S(part[id]) != "" && S(part[id]) != F(b, "pubts"))
            {
                return "订单" + F(b, "tid") + "已被他人修改，请刷新后再操作";
            }
            if (F(b, "isHold") == "1" || F(b, "sys_Status") != "unapprove")
            {
                return "订单" + F(b, "tid") + "已审核或已挂起，不能合单";
            }
            return null;
        }

        string CombineByHand(Req r)
        {
            JObject part = Arg(r, "partParam") as JObject;
            List<string> ids = S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            string mainId = S(r.Json["id"]);
            if (!ids.Contains(mainId) || ids.Count < 2)
            {
                return Fail("请选择两张以上订单并指定主订单");
            }
            List<JObject> orders = ids.Select(FindBill).ToList();
            string error = ids.Select((id, i) => CombineError(orders[i], id, part)).FirstOrDefault(e => e != null);
            if (error == null && orders.Select(b => F(b, "cShopID")).Distinct().Count() > 1)
            {
                error = "订单不属于同一店铺，不能合单";
            }
            if (error != null)
            {
                return Fail(error);
            }
            JObject main = orders[ids.IndexOf(mainId)];
            Combine(main, orders.Where(b => b != main).ToList(), r);
            return Ok(null, "合单成功：" + ids.Count + "张订单并入订单" + F(main, "tid"));
        }

        /// <summary>
        /// 自动合单：所选订单中店铺、买家、收货人、收货地址相同的合为一张（最早的为主订单）
        /// </summary>
        string CombineByAuto(Req r)
        {
            JObject part = Arg(r, "partParam") as JObject;
            List<JObject> orders = S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => CombineError(FindBill(id), id, part) == null ? FindBill(id) : null)
                .Where(b => b != null).ToList();
            int merged = 0, groups = 0;
            foreach (List<JObject> same in orders.GroupBy(b => string.Join("|", new[] { "cShopID", "buyer_nick", "receiver_name", "receiver_mobile", "receiver_address" }.Select(f => F(b, f))))
                .Select(g => g.OrderBy(b => F(b, "created")).ToList()).Where(g => g.Count > 1))
            {
                Combine(same[0], same.Skip(1).ToList(), r);
                merged += same.Count;
                groups++;
            }
            return Ok(null, merged == 0 ? "所选订单中没有可合并的订单" : "自动合单完成：" + merged + "张订单合并为" + groups + "张");
        }

        /// <summary>
        /// 取消合单：并入的订单恢复，搬来的明细行移回
        /// </summary>
        string CancelCombine(Req r)
        {
            JObject part = Arg(r, "partParam") as JObject;
            int restored = 0;
            List<string> errors = new List<string>();
            foreach (string id in S(r.Json["ids"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject main = FindBill(id);
                string error = CombineError(main, id, part);
                if (error == null && !combineSources.ContainsKey(id))
                {
                    error = "订单" + F(main, "tid") + "不是合并的订单";
                }
                if (error != null)
                {
                    errors.Add(error);
                    continue;
                }
                foreach (JObject b in combineSources[id].Children<JObject>())
                {
                    b["pubts"] = NewPubts();
                    bills[KindOf(main)].Add(b);
                    OpLog(b, "取消合单", UserName(r), "自订单 " + F(main, "tid") + " 恢复");
                    restored++;
                }
                main["tradeOrderDetail"] = new JArray(OrderLines(main).Where(l => F(l, "fromid") == ""));
                main["payment"] = Payment(main["tradeOrderDetail"]);
                main["cshipcode"] = "";
                combineSources.Remove(id);
                main["pubts"] = NewPubts();
                OpLog(main, "取消合单", UserName(r), "");
            }
            return Ok(null, "取消合单完成：恢复" + restored + "张订单" + (errors.Count > 0 ? "；" + string.Join("；", errors) : ""));
        }

        #endregion

        /// <summary>
        /// 导入（老接口）：Data 为Excel第一个工作表的行，同一平台单号的行合为一张单据。列都是原单导入模板（settings.sourceImport：标题 -> 字段）的列时为原单，
        /// 初始值同下载的原单；否则为订单，列名为订单列表或明细的字段名或标题，初始值同新增的订单。店铺按名称、商品按存货编码（没有时按商品编码）对应
        /// </summary>
        string ImportOrders(Req r)
        {
            JArray rows = ParseOrNull(S(r.Json["Data"])) as JArray ?? new JArray();
            Dictionary<string, string> head = new Dictionary<string, string>(), body = new Dictionary<string, string>();
            foreach (JArray c in columns["trade_list"].Children<JArray>())
            {
                head[S(c[1])] = head[S(c[0])] = S(c[0]);
            }
            foreach (JArray c in columns["trade_body"].Children<JArray>())
            {
                body[S(c[1])] = body[S(c[0])] = S(c[0]);
            }
            JToken tpl = settings["sourceImport"];
            bool source = rows.Children<JObject>().SelectMany(x => x.Properties()).All(p => tpl["head"][p.Name] != null || tpl["body"][p.Name] != null);
            string kind = source ? "ec_tradevouch" : "ec_tradeorder";
            if (source)
            {
                head = tpl["head"].ToObject<Dictionary<string, string>>();
                body = tpl["body"].ToObject<Dictionary<string, string>>();
            }
            List<string> errors = new List<string>();
            int n = 0;
            foreach (IGrouping<string, JObject> order in rows.Children<JObject>().GroupBy(x => S(x["tid"] ?? x["平台单号"])))
            {
                if (order.Key == "" || bills[kind].Any(b => F(b, "tid") == order.Key))
                {
                    errors.Add(order.Key == "" ? "有行没有平台单号" : "平台单号" + order.Key + "已存在");
                    continue;
                }
                JObject fields = new JObject();
                JArray lines = new JArray();
                foreach (JObject x in order)
                {
                    JObject line = new JObject();
                    foreach (JProperty p in x.Properties().Where(p => S(p.Value) != ""))
                    {
                        if (body.ContainsKey(p.Name))
                        {
                            line[body[p.Name]] = S(p.Value);
                        }
                        else if (head.ContainsKey(p.Name))
                        {
                            fields[head[p.Name]] = S(p.Value);
                        }
                    }
                    string code = F(line, "citemcode") != "" ? F(line, "citemcode") : F(line, "product_code");
                    JObject product = Product(code);
                    if (product == null)
                    {
                        errors.Add("平台单号" + order.Key + "的商品" + code + "不存在");
                        lines = null;
                        break;
                    }
                    JObject full = ProductLine(product, F(line, "num") == "" ? "1" : F(line, "num"), F(line, "goodtype") == "" ? "0" : F(line, "goodtype"));
                    full.Merge(line);
                    lines.Add(full);
                }
                JObject shop = tables["ec_shop"].Children<JObject>().FirstOrDefault(x => F(x, "shop_name") == F(fields, "cShopName"));
                if (lines != null && shop == null)
                {
                    errors.Add("平台单号" + order.Key + "的店铺" + F(fields, "cShopName") + "不存在");
                }
                if (lines == null || shop == null)
                {
                    continue;
                }
                fields["cShopID"] = F(shop, "shop_id");
                if (F(fields, "payment") == "")
                {
                    fields["payment"] = Payment(lines);
                }
                fields[S(Kind(kind)["body"])] = lines;
                JObject b = NewBill(kind, fields, source ? settings["downloadInit"][kind] : actions["tradeaddone"]["set"], r);
                OpLog(b, "导入", UserName(r), "");
                n++;
            }
            return errors.Count > 0 ? LegacyReply(-1, string.Join("；", errors) + (n > 0 ? "；其余导入" + n + "张" : ""), null) : LegacyReply(1, "", "导入" + n + "张" + (source ? "原单" : "订单"));
        }
    }
}
