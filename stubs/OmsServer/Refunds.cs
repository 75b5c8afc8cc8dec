// 替身(stand-in)：订单中心服务中退款原单、退换货单屏幕另用的操作：
// 转换退换货单先返回草稿（原单表头加退换货明细），卡片确认后以 refundModifySave 保存为新的退换货单；退换货单自身的保存并入原单据。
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
            JObject part = Arg(r, "partParam") as JObject ?? new JObject();
            JObject set = new JObject(new JProperty("cWhCode", F(wh, "cwhcode")), new JProperty("cWhName", F(wh, "cwhname")));
            JObject msg = RunBatch(r, "refundBatchUpdateWarehouse", (JObject)actions["refundBatchUpdateWarehouse"], S(r.Json["ids"]).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(id => new JObject(new JProperty("id", id), new JProperty("pubts", part[id]), new JProperty("ext", set))).ToList());
            foreach (JObject b in ((JObject)msg["sucIdAndPubts"]).Properties().Select(p => FindBill(p.Name)).Where(b => b != null))
            {
                foreach (JObject row in (b[S(Kind(KindOf(b))["body"])] ?? new JArray()).Children<JObject>())
                {
                    row["cWhCode"] = row["iWarehouseId"] = row["Warehouse_code"] = F(wh, "cwhcode");
                }
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 批量生成退货入库单：ids 为交易编号，每个订单生成一张退换货单，表体为订单明细（退货数量、退款金额取购买数量、实付）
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
                    row["refund_fee"] = F(row, "payment");
                    row["cWhCode"] = row["iWarehouseId"] = row["Warehouse_code"] = F(order, "cWhCode");
                }
                order["refund_fee"] = (order[S(def["body"]["tradeOrderDetail"])] ?? new JArray()).Sum(x => (decimal?)x["payment"] ?? 0).ToString("0.##");
            }
            return Ok(null, Json(new JArray(msg)));
        }

        /// <summary>
        /// 同意退款、同意退货、拒绝退货、拒绝退款：应答 message 为结果文字（成功张数或各单失败原因）
        /// </summary>
        string RefundReply(Req r, string action)
        {
            JObject part = Arg(r, "partParam") as JObject ?? new JObject();
            JToken ext = Arg(r, "externalData");
            JObject msg = RunBatch(r, action, (JObject)actions[action], S(r.Json["ids"]).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(id => new JObject(new JProperty("id", id), new JProperty("pubts", part[id]), new JProperty("ext", ext))).ToList());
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
            //卡片要的表头：店铺名称，店铺的部门、客户
            JObject shop = tables["ec_shop"].Children<JObject>().FirstOrDefault(x => F(x, "shop_id") == F(b, "cShopID"));
            draft["shop_name"] = F(b, "cShopName");
            draft["department"] = F(shop, "department");
            draft["customer"] = F(shop, "customer");
            foreach (JProperty body in ((JObject)def["body"]).Properties())
            {
                draft[S(body.Value)] = new JArray((b[body.Name] ?? new JArray()).Children<JObject>().Select(x =>
                {
                    JObject row = (JObject)x.DeepClone();
                    row.Remove("id");
                    row.Remove("parentid");
                    //卡片要的表体：商品编码、退款金额、可退数量、退款阶段、实收数量、换货标记、赠品、仓库、服务商
                    row["product_code"] = F(row, "citemcode");
                    row["total_fee"] = F(row, "refund_fee");
                    row["enableNum"] = F(row, "num");
                    row["refund_phase"] = F(b, "refund_phase");
                    row["actualReturnQuantity"] = "0";
                    row["exchange_lable"] = "";
                    row["isGift"] = F(row, "goodtype") == "1" ? "true" : "false";
                    row["iWarehouseId"] = row["Warehouse_code"] = F(row, "cWhCode");
                    row["provider"] = row["provider_Code"] = "";
                    return row;
                }));
            }
            return Ok(Json(draft));
        }

        /// <summary>
        /// 卡片保存：partParam 为 单据id -> 时间戳，externalData 为卡片数据。
        /// 原单（转换退换货单的确认）按 refundmatch 生成退换货单并以卡片数据为准；退换货单按 refundModifySave 并入
        /// </summary>
        string RefundSave(Req r)
        {
            JObject part = Arg(r, "partParam") as JObject ?? new JObject();
            JToken ext = Arg(r, "externalData");
            List<JObject> items = part.Properties().Select(p => new JObject(new JProperty("id", p.Name), new JProperty("pubts", p.Value), new JProperty("ext", ext))).ToList();
            JObject b = items.Count == 0 ? null : FindBill(F(items[0], "id"));
            string action = b != null && KindOf(b) == "ec_refundsource" ? "refundmatch" : "refundModifySave";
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
            return Ok(null, Json(new JArray(msg)));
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
        /// 订单赠品：ids 为平台单号，message 为是否取到，data 为订单的赠品行（或原因）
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
                    return row;
                }));
            return gifts.Count == 0 ? Ok("订单" + tid + "没有赠品", "false") : Ok(Json(gifts), "true");
        }
    }
}
