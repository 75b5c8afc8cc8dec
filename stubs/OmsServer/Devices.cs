// 替身(stand-in)：订单中心服务中验货屏幕另加的接口：验货明细的栏目（/bill/vouchdetail 的验货单据）、分拣验货清除拣货数据；
// 处理日志列表按日志屏幕的筛选键查询；门户左上角的组织切换。
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OmsServer
{
    public partial class Server
    {
        partial void RegisterDeviceScreens()
        {
            Handler detail = routes["/bill/vouchdetail"];
            routes["/bill/vouchdetail"] = r => S(r.Json["billnum"]).Contains("inspection") ? InspectionDetail(detail(r)) : detail(r);
            routes["/billoperation/SortingInspectionCleacPickMsg"] = ClearPick;
            Handler logs = routes["/uiBind/queryErrorLogs"];
            routes["/uiBind/queryErrorLogs"] = r => LogRows(logs(LogFilter(r)));
            routes["/user/changeOrgOrShop"] = ChangeOrg;
        }

        /// <summary>
        /// 切换组织：orgId 须是登录用户的组织（userOrgs）之一，此后该会话的列表取这个组织的单据
        /// </summary>
        string ChangeOrg(Req r)
        {
            string org = S(r.Json?["orgId"]);
            JToken found = (r.User?["userOrgs"] ?? new JArray()).Children<JObject>().FirstOrDefault(o => S(o["org"]) == org);
            if (found != null)
            {
                sessionOrgs[r.Query["token"] ?? ""] = org;
            }
            return found == null ? Fail("无权切换到组织" + org) : Ok(null, "已切换到" + S(found["org_name"]));
        }

        /// <summary>
        /// 日志屏幕的筛选键（tids、actions、startTime、endTime、errInfo、shop）换成日志的字段
        /// </summary>
        static Req LogFilter(Req r)
        {
            Dictionary<string, string> names = new Dictionary<string, string> { { "tids", "tid" }, { "actions", "action" }, { "startTime", "beginDate" }, { "endTime", "endDate" }, { "errInfo", "errmsg" } };
            JObject p = Arg(r, "externalData") as JObject;
            if (p != null)
            {
                r.Json["externalData"] = new JObject(p.Properties().Select(x => new JProperty(names.ContainsKey(x.Name) ? names[x.Name] : x.Name, x.Value)));
            }
            return r;
        }

        /// <summary>
        /// 日志行的处理时间 time（列表按它排序）
        /// </summary>
        static string LogRows(string reply)
        {
            JObject o = JObject.Parse(reply);
            JArray rows = JArray.Parse(S(o["data"]));
            foreach (JObject row in rows.Children<JObject>())
            {
                row["time"] = row["dtime"];
            }
            o["data"] = Json(rows);
            return Json(o);
        }

        /// <summary>
        /// 验货明细行：parentid 为订单，product_skucode 为商品编码，realProductAttribute 1 为实物商品（要逐件验）
        /// </summary>
        static string InspectionDetail(string reply)
        {
            JObject o = JObject.Parse(reply);
            JObject b = o["data"] as JObject;
            foreach (JObject line in (b?["tradeOrderDetail"] ?? new JArray()).Children<JObject>())
            {
                line["parentid"] = b["id"];
                line["product_skucode"] = line["citemcode"];
                line["realProductAttribute"] = "1";
            }
            return Json(o);
        }

        /// <summary>
        /// 分拣验货后清除订单的拣货数据（拣货单打印状态）；externalData 为订单id数组，结果按发货单号列出
        /// </summary>
        string ClearPick(Req r)
        {
            JArray success = new JArray(), error = new JArray();
            foreach (string id in (r.Json["externalData"] ?? new JArray()).Select(S))
            {
                JObject b = FindBill(id);
                if (b == null)
                {
                    error.Add(new JObject(new JProperty("result", "false"), new JProperty("msg", "订单不存在"), new JProperty("id", id)));
                    continue;
                }
                b["cPickPrintStatus"] = "0";
                b["pubts"] = NewPubts();
                OpLog(b, "清除拣货数据", UserName(r), "");
                success.Add(new JObject(new JProperty("result", "true"), new JProperty("msg", "已清除拣货数据"), new JProperty("id", F(b, "cshipcode"))));
            }
            return Ok(new JObject(new JProperty("successList", success), new JProperty("errorList", error)), "清除成功" + success.Count + "单，失败" + error.Count + "单");
        }
    }
}
