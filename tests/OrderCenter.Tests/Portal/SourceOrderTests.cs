/*
 * Tests that drive the source-order form FrmYD through reflection against a LocalServer, checking
 * what 拆单 posts and shows and what a reload sends and keeps. Match and Load each build a FrmYD,
 * set its private falg field to false, give it a DataTable of rows, then invoke a private method
 * (RequestHttpService or LoadData). The facts then check the server's recorded requests or the
 * values the helper returns. Each fact points the static HttpHelper.URL at its own server before
 * calling a helper, and the helpers register canned replies before the form is created.
 */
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
        /// Lets GetField and GetMethod reach FrmYD's private members as well as its public ones.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Runs 拆单 on a source-order list holding these rows (id, ticked); the server answers the window's switch queries, then the match with reply; returns the message boxes' texts. Modal forms (message boxes, the wait dialog) are closed as they come up.</summary>
        static List<string> Match(LocalServer s, string reply, params string[][] rows)
        {
            var seen = new List<string>();
            // Started before the form is created so that modal forms raised during construction
            // are handled too, and disposed in finally even if the form throws.
            var t = ModalForms.Close(seen, f => f.Modal);
            try
            {
                // This default answers the doaction queries made while the form is built; a null
                // reply leaves it in place for the match as well.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"0\"}";
                using (var frm = new FrmYD(TradeEnum.原单))
                {
                    // Drops what construction recorded, so a later lookup of
                    // /billoperation/doaction sees only the match's request.
                    lock (s.Requests) s.Requests.Clear();
                    if (reply != null) s.Replies["/billoperation/doaction"] = reply;
                    // 明细面板收起：移动焦点行不去取明细
                    typeof(FrmYD).GetField("falg", Any).SetValue(frm, false);
                    var table = new DataTable();
                    foreach (string c in new[] { "id", "pubts", "selcol" }) table.Columns.Add(c);
                    // pubts is "ts" plus the id, so order 12 carries "ts12", which the first fact
                    // expects under partParam; selcol holds the tick as "1" or "0".
                    foreach (string[] r in rows) table.Rows.Add(r[0], "ts" + r[0], r[1]);
                    ((DevExpress.XtraGrid.GridControl)typeof(FrmYD).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                    typeof(FrmYD).GetMethod("RequestHttpService", Any).Invoke(frm, new object[] { ServiceIdEnum.Tradematch });
                    // Lets pending window messages run before the form is disposed.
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
                // message is itself a JSON string holding an array, with one success and no
                // failure for 转订单.
                string reply = "{\"code\":200,\"message\":\"[{\\\"actionName\\\":\\\"转订单\\\",\\\"isShowMsg\\\":true,\\\"successCount\\\":\\\"1\\\",\\\"failCount\\\":\\\"0\\\"}]\"}";
                // Only order 12 is ticked, so it alone should be posted.
                List<string> seen = Match(s, reply, new[] { "11", "0" }, new[] { "12", "1" });
                Assert.Contains(seen, m => m.Contains("转订单1张成功"));
                string r = s.Requests["/billoperation/doaction"];
                // The recorded body ends with a ?token= query, so it is cut at the last occurrence
                // before being parsed as JSON.
                JObject b = JObject.Parse(r.Substring(0, r.LastIndexOf("?token=")));
                Assert.Equal("tradematch", (string)b["action"]);
                Assert.Equal("12", (string)b["ids"]);
                Assert.Equal("ts12", (string)b["partParam"]["12"]);
            }
        }

        /// <summary>Opens the source-order window (with jump: jumped to with order 12 while the filter's tid holds T1) and loads one page, orders 11 and 12, over a previous list of these rows (id, ticked); returns the shown list's ticks.</summary>
        static string[] Load(LocalServer s, bool jump, params string[][] rows)
        {
            // INDEXTOCARDFlAG is static and set to "toYD" on a jump; it is saved here and restored
            // in finally so later tests see the old value.
            string flag = ConstClass.INDEXTOCARDFlAG;
            s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"0\"}";
            // One page holding two records, orders 11 and 12.
            s.Replies["/bill/list"] = "{\"code\":200,\"data\":{\"recordCount\":2,\"recordList\":[{\"id\":\"11\"},{\"id\":\"12\"}]}}";
            try
            {
                using (var frm = new FrmYD(TradeEnum.原单))
                {
                    // Reading Handle forces the window handle to exist before loading.
                    Assert.NotEqual(System.IntPtr.Zero, frm.Handle);
                    typeof(FrmYD).GetField("falg", Any).SetValue(frm, false);
                    var table = new DataTable();
                    foreach (string c in new[] { "id", "selcol" }) table.Columns.Add(c);
                    foreach (string[] r in rows) table.Rows.Add(r[0], r[1]);
                    // listTable stands for the list shown before the reload.
                    frm.listTable = table;
                    if (jump)
                    {
                        EBFilterTests.EBFilterTests.PortalConfigFiles();
                        var filter = (SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl)typeof(FrmYD).GetField("ebFilterCtrl1", Any).GetValue(frm);
                        filter.FilterId = "SourceTrade";
                        filter.Init();
                        ((DevExpress.XtraEditors.TextEdit)filter.DicCells["tid"].Ctrl1).EditValue = "T1";
                        frm.CardName = ConstClass.INDEXTOCARDFlAG = "toYD";
                        frm.CardIds = new List<string> { "12" };
                    }
                    // After LoadData returns, the ticks are read back from whatever table the grid
                    // is bound to.
                    typeof(FrmYD).GetMethod("LoadData", Any).Invoke(frm, new object[] { SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.on, 20, 1, false, true });
                    var shown = (DataTable)((DevExpress.XtraGrid.GridControl)typeof(FrmYD).GetField("gridControl1", Any).GetValue(frm)).DataSource;
                    return shown.Rows.Cast<DataRow>().Select(r => (string)r["selcol"]).ToArray();
                }
            }
            finally
            {
                ConstClass.INDEXTOCARDFlAG = flag;
            }
        }

        [Fact]
        public void RefreshKeepsTheTicksInTheShownList()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Order 12 was ticked before the reload, so the same ids are expected back with
                // the ticks 0 and 1 kept.
                Assert.Equal(new[] { "0", "1" }, Load(s, false, new[] { "11", "0" }, new[] { "12", "1" }));
            }
        }

        [Fact]
        public void AJumpWithOrderIdsAsksOnlyForThoseOrders()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // No previous rows are given; only the request sent to /bill/list is checked.
                Load(s, true);
                // 条件栏里填了的条件不随跳来的单据id送出
                JObject b = OrderListTests.Body(s, "/bill/list");
                Assert.Empty(b["externalData"]["ebFilterConditions"]);
                // The jumped-to order travels as the first entry of the id batch condition.
                Assert.Equal("12", (string)b["externalData"]["ebBatchConditions"]["id"][0]);
            }
        }

        [Fact]
        public void MatchWithNothingTickedAsksForATickAndPostsNothing()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // A single unticked row, with the default reply left in place.
                List<string> seen = Match(s, null, new[] { "11", "0" });
                Assert.Contains("请勾选数据再进行操作！", seen);
                // No doaction request recorded after the clear means the form stopped before
                // posting.
                Assert.False(s.Requests.ContainsKey("/billoperation/doaction"));
            }
        }
    }
}
