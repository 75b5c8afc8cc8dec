using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.Portal.YD;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The source-order screen's 拆单 (tradematch) over the ticked source orders, against a local server.</summary>
    [Collection("HttpHelper")]
    public class SourceOrderTests
    {
        /// <summary>
        /// Instance members of any access, so the window's private fields and methods can be
        /// reached by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Runs 拆单 on a source-order list holding these rows (id, ticked); the server answers the window's switch queries, then the match with reply; returns the message boxes' texts. Modal forms (message boxes, the wait dialog) are closed as they come up.</summary>
        static List<string> Match(LocalServer s, string reply, params string[][] rows)
        {
            var seen = new List<string>();
            // Modal forms are closed as they appear and their text is kept in seen; the closer is
            // disposed in finally so it stops even if the match throws.
            var t = ModalForms.Close(seen, f => f.Modal);
            try
            {
                // The window's constructor sends its switch queries through doaction, so they need
                // an answer before the form exists.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"0\"}";
                using (var frm = new FrmYD(TradeEnum.原单))
                {
                    // Clearing here drops the constructor's queries, so the test sees only the
                    // match request. The lock is needed because the server writes Requests from
                    // its own threads.
                    lock (s.Requests) s.Requests.Clear();
                    // A null reply leaves the switch answer in place, for tests that expect no
                    // match post.
                    if (reply != null) s.Replies["/billoperation/doaction"] = reply;
                    // 明细面板收起：移动焦点行不去取明细
                    typeof(FrmYD).GetField("falg", Any).SetValue(frm, false);
                    var table = new DataTable();
                    foreach (string c in new[] { "id", "pubts", "selcol" }) table.Columns.Add(c);
                    // pubts is "ts" plus the id, so partParam can be checked as id to timestamp. A
                    // selcol of "1" ticks the row.
                    foreach (string[] r in rows) table.Rows.Add(r[0], "ts" + r[0], r[1]);
                    ((DevExpress.XtraGrid.GridControl)typeof(FrmYD).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                    typeof(FrmYD).GetMethod("RequestHttpService", Any).Invoke(frm, new object[] { ServiceIdEnum.Tradematch });
                    // Pumps messages so the message boxes come up and are closed before the form
                    // is disposed.
                    Application.DoEvents();
                }
                return seen;
            }
            finally
            {
                t.Dispose();
            }
        }

        [Fact]
        public void MatchPostsTheTickedSourceOrderAndShowsTheCount()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                string reply = "{\"code\":200,\"message\":\"[{\\\"actionName\\\":\\\"转订单\\\",\\\"isShowMsg\\\":true,\\\"successCount\\\":\\\"1\\\",\\\"failCount\\\":\\\"0\\\"}]\"}";
                List<string> seen = Match(s, reply, new[] { "11", "0" }, new[] { "12", "1" });
                Assert.Contains(seen, m => m.Contains("转订单1张成功"));
                string r = s.Requests["/billoperation/doaction"];
                // The recorded request has the token query after the JSON body, so only the text
                // before the last "?token=" is parsed.
                JObject b = JObject.Parse(r.Substring(0, r.LastIndexOf("?token=")));
                Assert.Equal("tradematch", (string)b["action"]);
                // Only row 12 is ticked, so ids holds it alone.
                Assert.Equal("12", (string)b["ids"]);
                Assert.Equal("ts12", (string)b["partParam"]["12"]);
            }
        }

        [Fact]
        public void MatchWithNothingTickedAsksForATickAndPostsNothing()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                List<string> seen = Match(s, null, new[] { "11", "0" });
                Assert.Contains("请勾选数据再进行操作！", seen);
                // The constructor's queries were cleared, so any doaction entry here would come
                // from the match.
                Assert.False(s.Requests.ContainsKey("/billoperation/doaction"));
            }
        }
    }
}
