using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.Portal.OmsBill;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The order list card: its /bill/list query and a batch action over the ticked rows.</summary>
    [Collection("StartupPath")]
    public class OrderListTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static JObject Body(LocalServer s, string path)
        {
            string r = s.Requests[path];
            return JObject.Parse(r.Substring(0, r.LastIndexOf("?token=")));
        }

        [Fact]
        public void ListQueryCarriesCardFilterAndPageAndReadsRows()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/list"] = "{\"code\":200,\"data\":{\"recordCount\":7,\"recordList\":[{\"id\":\"1\",\"tid\":\"T1\"},{\"id\":\"2\",\"tid\":\"T2\"}]}}";
                var filter = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "value1", "unapprove" } } };
                var param = new Dictionary<string, object> { { "systemConditions", null }, { "ebFilterConditions", filter }, { "ebBatchConditions", null } };
                int total = 0;
                DataTable dt = OmsBillData.GetListData(enumCardType.tradelist, param, 2, 0, ref total, TradeEnum.订单);
                Assert.Equal(7, total);
                Assert.Equal(new[] { "T1", "T2" }, dt.Rows.Cast<DataRow>().Select(r => r["tid"].ToString()));
                JObject b = Body(s, "/bill/list");
                Assert.Equal("ec_tradeorderlist_all", (string)b["billnum"]);
                Assert.Equal("ec_tradeorderlist_all", (string)b["condition"]["commonVOs"][0]["value1"]);
                Assert.Equal(2, (int)b["page"]["pageSize"]);
                Assert.Equal(1, (int)b["page"]["pageIndex"]);
                Assert.Equal("tradelist", (string)b["externalData"]["ebCardType"]);
                Assert.Equal("unapprove", (string)b["externalData"]["ebFilterConditions"][0]["value1"]);

                // 没有数据时不返回表，服务端的提示留给列表显示
                s.Replies["/bill/list"] = "{\"code\":999,\"message\":\"单据不存在\"}";
                dt = OmsBillData.GetListData(enumCardType.tradeaudit, param, 2, 3, ref total, TradeEnum.订单);
                Assert.Null(dt);
                Assert.Equal(0, total);
                Assert.Contains("单据不存在", OmsBillData.SearchErrMsg);
                Assert.Equal("ec_tradeorderlist_audit", (string)Body(s, "/bill/list")["billnum"]);
            }
        }

        /// <summary>Runs a batch delete on an order list holding these ticked ids; returns the message shown.</summary>
        static string Delete(LocalServer s, int groupNum, params string[] ids)
        {
            var seen = new List<string>();
            var t = new Timer { Interval = 100 };
            t.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm") seen.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                    f.Close();
                }
            };
            t.Start();
            try
            {
                var frm = new FrmMain(enumCardType.tradelist);
                var table = new DataTable();
                foreach (string c in new[] { "id", "pubts", "selcol" }) table.Columns.Add(c);
                foreach (string id in ids) table.Rows.Add(id, "2024-05-20 10:00:00", "1");
                typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                ConstClass.groupReqNum = groupNum;
                typeof(FrmMain).GetMethod("RequestHttpService", Any).Invoke(frm, new object[] { ServiceIdEnum.Tradedelete });
                Application.DoEvents();
                return string.Join("", seen);
            }
            finally
            {
                t.Dispose();
                ConstClass.groupReqNum = 10;
            }
        }

        [Fact]
        public void BatchActionPostsTickedOrdersInGroupsAndSumsTheReplies()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"ec_tradeorder_body_page_base_data\",\"controls\":[{\"cName\":\"product_code\",\"cItemName\":\"product_code\",\"cShowCaption\":\"商品编码\",\"iOrder\":\"1\",\"iColWidth\":\"80\",\"bShowIt\":\"true\",\"bEnum\":\"false\",\"cEnumString\":\"\"}]}]}}}}";
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"删除\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"1\\\"}]\"}";
                // 5张每组2张：3组，每组回复成功1张
                Assert.Contains("删除3张成功", Delete(s, 2, "1", "2", "3", "4", "5"));
                JObject b = Body(s, "/billoperation/doaction");
                Assert.Equal("tradedelete", (string)b["action"]);
                Assert.InRange(((string)b["ids"]).Split(',').Length, 1, 2);
                Assert.Equal(((string)b["ids"]).Split(','), ((JObject)b["partParam"]).Properties().Select(p => p.Name));

                // 回复里没有动作结果时，服务端的信息原样提示
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"订单已挂起，不能删除\"}";
                Assert.Contains("订单已挂起，不能删除", Delete(s, 10, "1", "2"));
            }
        }
    }
}
