// 替身(stand-in)：订单中心服务中退换货单卡片另用的操作：取店铺平台类型、回写退货物流、同意退款规则、取订单赠品。
// 卡片的保存、审核、入库、行拆分等走 data/actions.json 的通用操作。
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        partial void RegisterRefundCard()
        {
            actionRoutes["refundgetplattype"] = RefundPlatType;
            actionRoutes["refundconfirmbackmoney"] = RefundBackLogistics;
            actionRoutes["refundagreemoneyrule"] = r => RefundReply(r, "refundagreemoneyrule");
            actionRoutes["refundGetGifts"] = RefundGifts;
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
