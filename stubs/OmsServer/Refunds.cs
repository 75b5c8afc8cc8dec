// 替身(stand-in)：订单中心服务中退款原单、退换货单屏幕另用的操作：
// 转换退换货单先返回草稿（原单表头加退换货明细），卡片确认后以 refundModifySave 保存为新的退换货单；退换货单自身的保存（含行拆分）并入原单据。
// 列表上的转换（退款、京东、天猫原单）生成的新单表体同样改为退换货明细行；入库、取消入库连同表体行的入库标记。
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        partial void RegisterRefundScreens()
        {
            actionRoutes["refundmatch"] = RefundMatchDraft;
            actionRoutes["refundModifySave"] = RefundSave;
            foreach (string action in new[] { "agreemoney", "agreegoods", "refusegoods", "refusemoney" })
            {
                actionRoutes[action] = r => RefundReply(r, S(r.Json["action"]));
            }
            actionRoutes["refundBatchUpdateWarehouse"] = RefundWarehouse;
            actionRoutes["RefundOrderBatchAddByTid"] = RefundAddByTid;
            //退换货单卡片另用的操作：取店铺平台类型、回写退货物流、同意退款规则、取订单赠品
            actionRoutes["refundgetplattype"] = RefundPlatType;
            actionRoutes["refundconfirmbackmoney"] = RefundBackLogistics;
            actionRoutes["refundagreemoneyrule"] = r => RefundReply(r, "refundagreemoneyrule");
            actionRoutes["refundGetGifts"] = RefundGifts;
            //行拆分保存；确认入库、取消入库连同表体行的入库标记
            actionRoutes["refundSplitLineSave"] = RefundSave;
            actionRoutes["refundConfirmInbound"] = r => RefundInbound(r, "1");
            actionRoutes["refundUnInbound"] = r => RefundInbound(r, "0");
            foreach (string action in new[] { "refundMatchingByAuto", "sourcematch", "convert" })
            {
                actionRoutes[action] = RefundConvert;
            }
            //自动登记明细：上表为所选退换货单的退货明细，下表为一行退货明细的登记明细；保存经 refundModifySave（见 RefundSave）
            actionRoutes["refundShipDetail"] = r => Ok(Json(new JArray(S(r.Json["ids"]).Split(',').Select(FindBill).Where(b => b != null)
                .SelectMany(b => (b["refundOrderDetail"] ?? new JArray()).Children<JObject>().Select(l => Row(l, F(b, "id")))))));
            actionRoutes["refundShipDetailDown"] = RefundShipLines;
            //退换货明细行带行拆分标记（isSplit）与拆分前的仓库（iWarehouseIdDefault），行拆分、取消行拆分读写它们
            foreach (JObject line in bills.Values.SelectMany(x => x).SelectMany(b => (b["refundOrderDetail"] ?? new JArray()).Children<JObject>()))
            {
                line["isSplit"] = line["isSplit"] ?? "0";
                line["iWarehouseIdDefault"] = line["iWarehouseIdDefault"] ?? line["iWarehouseId"];
            }
            //样例原单记下以它为来源（cSourceId）的退换货单的单号（单号已随样例日期平移）
            foreach (JObject order in bills.Values.SelectMany(x => x).Where(x => F(x, "cSourceId") != "" && F(x, "refundCode") != "" && FindBill(F(x, "cSourceId")) != null))
            {
                FindBill(F(order, "cSourceId"))["refundCode"] = F(order, "refundCode");
            }
        }

        /// <summary>
        /// 确认入库、取消入库：按操作表改单据（京东售后原单上为预约取件确认、撤销，操作表中名字后加 JD），
        /// 成功的单据表体行（externalData.bodyIds，未给时全部）的 isInbound 随之改
        /// </summary>
        string RefundInbound(Req r, string inbound)
        {
            string action = S(r.Json["action"]);
            JObject first = FindBill(S(r.Json["ids"]).Split(',')[0]);
            action += first != null && KindOf(first) == "ec_refundsourceJD" ? "JD" : "";
            JToken ext = Arg(r, "externalData");
            string[] lineIds = S((ext as JObject ?? new JObject())["bodyIds"]).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            JObject msg = RunBatch(r, action, (JObject)actions[action], Items(r, ext));
            foreach (JObject b in ((JObject)msg["sucIdAndPubts"]).Properties().Select(p => FindBill(p.Name)).Where(b => b != null))
            {
                foreach (JObject row in (b[S(Kind(KindOf(b))["body"])] ?? new JArray()).Children<JObject>().Where(x => lineIds.Length == 0 || lineIds.Contains(F(x, "id"))))
                {
                    row["isInbound"] = inbound;
                }
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 批量修改仓库：externalData.iWarehouseId 为仓库编码（WareHouse 表），表头与表体的仓库都改为它
        /// </summary>
        string RefundWarehouse(Req r)
        {
            JObject ext = Arg(r, "externalData") as JObject ?? new JObject();
            JObject wh = tables["WareHouse"].Children<JObject>().FirstOrDefault(x => F(x, "cwhcode") == S(ext["iWarehouseId"]));
            if (wh == null)
            {
                return Ok(null, "仓库编码" + S(ext["iWarehouseId"]) + "不存在");
            }
            JObject set = new JObject(new JProperty("cWhCode", F(wh, "cwhcode")), new JProperty("cWhName", F(wh, "cwhname")));
            JObject msg = RunBatch(r, "refundBatchUpdateWarehouse", (JObject)actions["refundBatchUpdateWarehouse"], Items(r, set));
            foreach (JObject b in ((JObject)msg["sucIdAndPubts"]).Properties().Select(p => FindBill(p.Name)).Where(b => b != null))
            {
                foreach (JObject row in (b[S(Kind(KindOf(b))["body"])] ?? new JArray()).Children<JObject>())
                {
                    row["cWhCode"] = row["iWarehouseId"] = row["Warehouse_code"] = F(wh, "cwhcode");
                    row["Warehouse_name"] = F(wh, "cwhname");
                }
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 批量生成退货入库单：ids 为交易编号，每个订单生成一张退换货单，表体为订单明细（退货数量、退款金额取购买数量、实付，
        /// 商品名称、退款阶段、仓库取自新单）；店铺名称、客户取自订单
        /// </summary>
        string RefundAddByTid(Req r)
        {
            JObject def = (JObject)actions["RefundOrderBatchAddByTid"];
            List<JObject> items = S(r.Json["ids"]).Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Select(tid =>
            {
                JObject trade = bills["ec_tradeorder"].FirstOrDefault(b => F(b, "tid") == tid);
                return new JObject(new JProperty("id", trade == null ? tid : F(trade, "id")));
            }).ToList();
            if (items.Count == 0)
            {
                return Ok(null, "请输入交易编号");
            }
            JObject msg = RunBatch(r, "RefundOrderBatchAddByTid", def, items);
            foreach (JObject order in msg["externalMap"]["insertIds"].Select(S).Select(FindBill))
            {
                foreach (JObject row in (order[S(def["body"]["tradeOrderDetail"])] ?? new JArray()).Children<JObject>())
                {
                    row["refund_num"] = row["enableNum"] = F(row, "num");
                    row["actualReturnQuantity"] = row["isInbound"] = "0";
                    row["refund_fee"] = F(row, "payment");
                    row["cWhCode"] = row["iWarehouseId"] = row["Warehouse_code"] = F(order, "cWhCode");
                    row["Warehouse_name"] = F(order, "cWhName");
                    row["product_name"] = F(row, "citemname");
                    row["refund_phase"] = F(order, "refund_phase");
                }
                RefundCustomer(order, FindBill(F(order, S(def["link"]))));
                order["refund_fee"] = (order[S(def["body"]["tradeOrderDetail"])] ?? new JArray()).Sum(x => (decimal?)x["payment"] ?? 0).ToString("0.##");
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 同意退款、同意退货、拒绝退货、拒绝退款、退款规则：应答 message 为结果文字（成功张数或各单失败原因）
        /// </summary>
        string RefundReply(Req r, string action)
        {
            JObject msg = RunBatch(r, action, (JObject)actions[action], Items(r, Arg(r, "externalData")));
            //退款成功的单据：操作日志记下退款金额
            foreach (JObject b in ((JObject)msg["sucIdAndPubts"]).Properties().Select(p => FindBill(p.Name)).Where(b => b != null && S(actions[action]["set"]?["refund_status"]) == "SUCCESS"))
            {
                ((JArray)b[S(Kind(KindOf(b))["log"])]).Last["cmemo"] = "退款金额" + F(b, "refund_fee");
            }
            return S(msg["failCount"]) == "0" ? Ok(null, S(msg["actionName"]) + S(msg["successCount"]) + "张成功") : Fail(S(msg["exceptionMsg"]), 999);
        }

        /// <summary>
        /// 转换退换货单：一张原单，满足条件时 data 为草稿（原单表头，表体 refundOrderDetail），否则 message 为原因
        /// </summary>
        string RefundMatchDraft(Req r)
        {
            JObject def = (JObject)actions["refundmatch"];
            string id = S(r.Json["ids"]);
            JObject part = Arg(r, "partParam") as JObject;
            JObject b = FindBill(id);
            string error = b == null ? "单据" + id + "不存在或已被删除" : Check(b, def, new JObject(new JProperty("pubts", part == null ? null : part[id])));
            if (error != null)
            {
                return Ok(null, error);
            }
            JObject draft = Head(b);
            draft.Remove("id");
            draft.Remove("pubts");
            RefundCustomer(draft, bills["ec_tradeorder"].FirstOrDefault(x => F(x, "tid") == F(b, "tid")));
            foreach (JProperty body in ((JObject)def["body"]).Properties())
            {
                draft[S(body.Value)] = new JArray((b[body.Name] ?? new JArray()).Children<JObject>().Select(x =>
                {
                    JObject row = (JObject)x.DeepClone();
                    row.Remove("id");
                    row.Remove("parentid");
                    return RefundLine(row, b);
                }));
            }
            return Ok(Json(draft));
        }

        /// <summary>
        /// 原单明细行改为退换货明细行，卡片与列表要的：商品编码名称、退货数量（原单的退货数量）、退款金额、可退数量（购买数量）、
        /// 退款阶段、实收数量、入库标记、换货标记、赠品、仓库、服务商
        /// </summary>
        JObject RefundLine(JObject row, JObject source)
        {
            row["product_code"] = F(row, "citemcode");
            row["product_name"] = F(row, "citemname");
            row["total_fee"] = F(row, "refund_fee");
            row["enableNum"] = F(row, "num");
            row["num"] = F(row, "refund_num") == "" ? F(row, "num") : F(row, "refund_num");
            row["refund_phase"] = F(source, "refund_phase");
            row["actualReturnQuantity"] = row["isInbound"] = "0";
            row["exchange_lable"] = "";
            row["isGift"] = F(row, "goodtype") == "1" ? "true" : "false";
            row["iWarehouseId"] = row["iWarehouseIdDefault"] = row["Warehouse_code"] = F(row, "cWhCode");
            row["isSplit"] = "0";
            row["Warehouse_name"] = F(tables["WareHouse"].Children<JObject>().FirstOrDefault(w => F(w, "cwhcode") == F(row, "cWhCode")), "cwhname");
            row["provider"] = row["provider_Code"] = "";
            return row;
        }

        /// <summary>
        /// 卡片要的表头：店铺名称，部门、客户（取自订单，没有订单时取自店铺）
        /// </summary>
        void RefundCustomer(JObject refund, JObject order)
        {
            JObject shop = tables["ec_shop"].Children<JObject>().FirstOrDefault(x => F(x, "shop_id") == F(refund, "cShopID"));
            refund["shop_name"] = F(refund, "cShopName");
            refund["department"] = order == null ? F(shop, "department") : F(order, "department");
            refund["customer"] = order == null ? F(shop, "customer") : F(order, "customer_name");
        }

        /// <summary>
        /// 列表上的转换（批量转退换货单、转换京东售后单、转换天猫换货单）：按操作表复制为新单，新单表体改为退换货明细行
        /// </summary>
        string RefundConvert(Req r)
        {
            string action = S(r.Json["action"]);
            JObject def = (JObject)actions[action];
            JObject msg = RunBatch(r, action, def, Items(r, null));
            foreach (JObject order in msg["externalMap"]["insertIds"].Select(S).Select(FindBill))
            {
                foreach (JObject row in (order[S(def["body"].First.First)] ?? new JArray()).Children<JObject>())
                {
                    RefundLine(row, order);
                }
                RefundCustomer(order, bills["ec_tradeorder"].FirstOrDefault(x => F(x, "tid") == F(order, "tid")));
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 卡片保存：partParam 为 单据id -> 时间戳，externalData 为卡片数据。
        /// 原单（转换退换货单的确认）按 refundmatch 生成退换货单并以卡片数据为准；退换货单按 refundModifySave（行拆分为 refundSplitLineSave）并入，
        /// 已审核的按 refundAuditedSave 只存名字含其 fields 之一的字段（表头的，及表体中 id 对上的行的）
        /// </summary>
        string RefundSave(Req r)
        {
            JObject part = Arg(r, "partParam") as JObject ?? new JObject();
            JToken ext = Arg(r, "externalData");
            //表体：删除的行（_status 为 Delete）不存，拆分出的行带着原行的 id，重复的 id 另给新 id
            foreach (JProperty lines in (ext as JObject ?? new JObject()).Properties().Where(p => p.Value is JArray).ToList())
            {
                HashSet<string> seen = new HashSet<string>();
                lines.Value = new JArray(lines.Value.Children<JObject>().Where(x => F(x, "_status") != "Delete").Select(x =>
                {
                    if (!seen.Add(F(x, "id")))
                    {
                        x.Remove("id");
                    }
                    return x;
                }).ToList());
            }
            List<JObject> items = part.Properties().Select(p => new JObject(new JProperty("id", p.Name), new JProperty("pubts", p.Value), new JProperty("ext", ext))).ToList();
            JObject b = items.Count == 0 ? null : FindBill(F(items[0], "id"));
            string action = S(r.Json["action"]) == "refundSplitLineSave" ? "refundSplitLineSave" : b != null && KindOf(b) == "ec_refundsource" ? "refundmatch"
                : F(b, "isAuditing") == "1" ? "refundAuditedSave" : "refundModifySave";
            JObject def = (JObject)actions[action];
            JObject msg = RunBatch(r, action, def, items);
            foreach (string newId in msg["externalMap"]["insertIds"].Select(S))
            {
                //卡片数据为准，新单的单号、来源、初始状态不变
                JObject order = FindBill(newId);
                JObject keep = new JObject(order.Properties().Where(p => p.Name == S(Kind(KindOf(order))["codeField"]) || p.Name == S(def["link"]) || def["init"][p.Name] != null).Select(p => new JProperty(p)));
                MergeInto(order, ext);
                MergeInto(order, keep);
            }
            //已审核的：表头及表体中 id 对上的行只存 fields 所列的字段；自动登记明细的行（bodyid 为退货明细行）换掉该行原有的登记明细
            JObject head = ext as JObject ?? new JObject();
            List<JObject> rows = head.Properties().Select(p => p.Value).OfType<JArray>().SelectMany(a => a.Children<JObject>()).ToList();
            foreach (JObject saved in ((JObject)msg["sucIdAndPubts"]).Properties().Select(p => FindBill(p.Name)).Where(x => x != null && def["fields"] != null))
            {
                JArray body = saved[S(Kind(KindOf(saved))["body"])] as JArray ?? new JArray();
                foreach (JObject to in new[] { saved }.Concat(body.Children<JObject>()))
                {
                    JObject from = to == saved ? head : rows.FirstOrDefault(x => F(x, "id") == F(to, "id"));
                    foreach (JProperty p in (from ?? new JObject()).Properties().Where(p => !(p.Value is JContainer) && def["fields"].Any(f => p.Name.IndexOf(S(f), System.StringComparison.OrdinalIgnoreCase) >= 0)))
                    {
                        to[p.Name] = S(p.Value);
                    }
                }
                foreach (IGrouping<string, JObject> line in rows.Where(x => body.Any(l => F((JObject)l, "id") == F(x, "bodyid"))).GroupBy(x => F(x, "bodyid")))
                {
                    //增行的登记明细没有商品：取其退货明细行的商品
                    JObject returnLine = body.Children<JObject>().First(l => F(l, "id") == line.Key);
                    foreach (JObject detail in line.Where(x => F(x, "product_code") == ""))
                    {
                        detail["product_code"] = F(returnLine, "product_code");
                        detail["product_name"] = F(returnLine, "product_name");
                    }
                    saved["refundShipDetail"] = new JArray((saved["refundShipDetail"] ?? new JArray()).Children<JObject>().Where(x => F(x, "bodyid") != line.Key).Concat(line.Select(x => Row(x, F(saved, "id")))));
                }
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 登记明细：ids 为退货明细行，列出该行已存的登记明细（退换货单的 refundShipDetail），没有时按该行的实收数量、仓库列出一行；批次、序列号管理取自商品
        /// </summary>
        string RefundShipLines(Req r)
        {
            string lineId = S(r.Json["ids"]);
            JObject b = bills.Values.SelectMany(x => x).FirstOrDefault(x => (x["refundOrderDetail"] ?? new JArray()).Any(l => F((JObject)l, "id") == lineId));
            JObject line = b == null ? null : b["refundOrderDetail"].Children<JObject>().First(l => F(l, "id") == lineId);
            if (line == null)
            {
                return Ok(Json(new JArray()));
            }
            JObject p = Product(F(line, "product_code"));
            List<JObject> saved = (b["refundShipDetail"] ?? new JArray()).Children<JObject>().Where(x => F(x, "bodyid") == lineId).ToList();
            return Ok(Json(new JArray((saved.Count > 0 ? saved : new List<JObject> { new JObject(new JProperty("bodyid", lineId),
                new JProperty("product_code", F(line, "product_code")), new JProperty("product_name", F(line, "product_name")), new JProperty("iquantity", F(line, "actualReturnQuantity")),
                new JProperty("iWarehouseId", F(line, "iWarehouseId")), new JProperty("Warehouse_code", F(line, "Warehouse_code")), new JProperty("Warehouse_name", F(line, "Warehouse_name")),
                new JProperty("sBatchNo", ""), new JProperty("dProduceDate", ""), new JProperty("dInvalidDate", ""), new JProperty("sn", "")) }).Select(x =>
                {
                    JObject row = Row(x, F(b, "id"));
                    row["isBatchManage"] = F(p, "isBatchManage");
                    row["isSerialNoManage"] = F(p, "isSerialNoManage");
                    return row;
                }))));
        }

        /// <summary>
        /// 店铺平台类型：data 为 {platTypeCode:"plat_code_"+店铺平台, hasSid:是否已有退货物流单号}
        /// </summary>
        string RefundPlatType(Req r)
        {
            JObject b = FindBill(S(r.Json["ids"]));
            JObject shop = b == null ? null : tables["ec_shop"].Children<JObject>().FirstOrDefault(x => F(x, "shop_id") == F(b, "cShopID"));
            string code = b == null ? "获取店铺类型失败：单据不存在" : (shop == null ? "获取店铺类型失败：店铺" + F(b, "cShopID") + "不存在" : "plat_code_" + F(shop, "plat"));
            return Ok(Json(new JObject(new JProperty("platTypeCode", code), new JProperty("hasSid", F(b, "sid") != ""))));
        }

        /// <summary>
        /// 回写退货物流单号（externalData.sid）：data 为 "true"，单号为空时为原因
        /// </summary>
        string RefundBackLogistics(Req r)
        {
            JObject b = FindBill(S(r.Json["ids"]));
            string sid = S((Arg(r, "externalData") as JObject ?? new JObject())["sid"]);
            if (b == null || sid == "")
            {
                return Ok(b == null ? "单据不存在或已被删除" : "退货物流单号不能为空", "");
            }
            b["sid"] = sid;
            OpLog(b, "回写退货物流", UserName(r), sid);
            return Ok("true", "");
        }

        /// <summary>
        /// 订单赠品：ids 为平台单号，message 为是否取到，data 为订单的赠品行（加平台单号、商品名称、订单的仓库），或原因
        /// </summary>
        string RefundGifts(Req r)
        {
            string tid = S(r.Json["ids"]);
            JObject trade = bills["ec_tradeorder"].FirstOrDefault(x => F(x, "tid") == tid);
            JArray gifts = new JArray((trade == null ? new JArray() : trade["tradeOrderDetail"] ?? new JArray()).Children<JObject>()
                .Where(x => F(x, "isGift") == "1").Select(x =>
                {
                    JObject row = (JObject)x.DeepClone();
                    row["tid"] = tid;
                    row["product_name"] = F(x, "citemname");
                    row["cWhCode"] = row["Whouse_Code"] = F(trade, "cWhCode");
                    row["Whouse_Name"] = F(trade, "cWhName");
                    return row;
                }));
            return gifts.Count == 0 ? Ok("订单" + tid + "没有赠品", "false") : Ok(Json(gifts), "true");
        }
    }
}
