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
            foreach (string action in new[] { "agreemoney", "agreegoods", "refusegoods" })
            {
                actionRoutes[action] = r => RefundReply(r, S(r.Json["action"]));
            }
        }

        /// <summary>
        /// 同意退款、同意退货、拒绝退货：应答 message 为结果文字（成功张数或各单失败原因）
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
    }
}
