/*
 * Drives the order list screen, FrmMain, and its dialogs against a LocalServer that keeps the
 * request received per path and answers with canned replies, reaching private members by
 * reflection. A typical test points HttpHelper.URL at the server, puts ticked rows (selcol 1) into
 * both listTable and the grid's DataSource, and invokes one handler. It then pumps with
 * Application.DoEvents while a ModalForms timer closes message boxes and collects their texts in
 * seen. Assertions check both what was shown and what was posted: Body parses JSON requests, and
 * legacy endpoints are checked by AES-decrypting their body field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter;
using SelsaRo.U8.OrderCenter.EBFilter;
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
        /// <summary>
        /// Public and non-public instance members, so one flag set reaches private fields and
        /// handlers as well as the public oriUrl and InsertIds properties.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// The recorded request is the JSON body followed by a ?token= query; cutting at the last
        /// ?token= leaves the JSON, and a request without it makes Substring throw.
        /// </summary>
        internal static JObject Body(LocalServer s, string path)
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
                // recordCount is 7 while only two rows are listed, so the asserted total comes
                // from recordCount, not from the rows returned.
                s.Replies["/bill/list"] = "{\"code\":200,\"data\":{\"recordCount\":7,\"recordList\":[{\"id\":\"1\",\"tid\":\"T1\"},{\"id\":\"2\",\"tid\":\"T2\"}]}}";
                var filter = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "value1", "unapprove" } } };
                var param = new Dictionary<string, object> { { "systemConditions", null }, { "ebFilterConditions", filter }, { "ebBatchConditions", null } };
                int total = 0;
                // Page size 2 and page 0; the request below shows page 0 sent as pageIndex 1.
                DataTable dt = OmsBillData.GetListData(enumCardType.tradelist, param, 2, 0, ref total, TradeEnum.订单);
                Assert.Equal(7, total);
                // Rows come back in the reply's recordList order, read by their tid fields.
                Assert.Equal(new[] { "T1", "T2" }, dt.Rows.Cast<DataRow>().Select(r => r["tid"].ToString()));
                JObject b = Body(s, "/bill/list");
                // The tradelist card maps to billnum ec_tradeorderlist_all, sent also as the first
                // common condition's value1; the card name and the filter conditions travel in
                // externalData.
                Assert.Equal("ec_tradeorderlist_all", (string)b["billnum"]);
                Assert.Equal("ec_tradeorderlist_all", (string)b["condition"]["commonVOs"][0]["value1"]);
                Assert.Equal(2, (int)b["page"]["pageSize"]);
                Assert.Equal(1, (int)b["page"]["pageIndex"]);
                Assert.Equal("tradelist", (string)b["externalData"]["ebCardType"]);
                Assert.Equal("unapprove", (string)b["externalData"]["ebFilterConditions"][0]["value1"]);

                // 没有数据时不返回表，服务端的提示留给列表显示
                s.Replies["/bill/list"] = "{\"code\":999,\"message\":\"单据不存在\"}";
                // A 999 reply gives a null table, total reset from 7 to 0 and the server's message
                // in SearchErrMsg; the tradeaudit card maps to ec_tradeorderlist_audit.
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
            // Closes every modal form, message boxes included, while the delete runs; their texts
            // collect in seen.
            var t = ModalForms.Close(seen, f => f.Modal);
            try
            {
                var frm = new FrmMain(enumCardType.tradelist);
                var table = new DataTable();
                foreach (string c in new[] { "id", "pubts", "selcol" }) table.Columns.Add(c);
                // Each id becomes a ticked row with the same pubts.
                foreach (string id in ids) table.Rows.Add(id, "2024-05-20 10:00:00", "1");
                // listTable and the grid's DataSource get the same table, so the rows the form
                // reads and the rows shown agree.
                typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                // groupReqNum is how many ids go in one request; finally sets it back to 10 for
                // the other tests.
                ConstClass.groupReqNum = groupNum;
                typeof(FrmMain).GetMethod("RequestHttpService", Any).Invoke(frm, new object[] { ServiceIdEnum.Tradedelete });
                // DoEvents runs pending messages so the result box appears and the timer collects
                // its text before seen is joined.
                Application.DoEvents();
                // All collected texts are joined, so a caller can search them with one Contains.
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
                // Requests keeps one body per path, the last group sent, so it holds one or two
                // ids; partParam has one pubts per id, keyed in the same order as ids.
                JObject b = Body(s, "/billoperation/doaction");
                Assert.Equal("tradedelete", (string)b["action"]);
                Assert.InRange(((string)b["ids"]).Split(',').Length, 1, 2);
                Assert.Equal(((string)b["ids"]).Split(','), ((JObject)b["partParam"]).Properties().Select(p => p.Name));

                // 回复里没有动作结果时，服务端的信息原样提示
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"订单已挂起，不能删除\"}";
                // With group size 10 both ids go in one request, and a message that is not a list
                // of action results is shown unchanged.
                Assert.Contains("订单已挂起，不能删除", Delete(s, 10, "1", "2"));
            }
        }

        [Fact]
        public void AutoBatchSendsTheTickedLinesWithTheirTimestamps()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                // refused builds a legacy reply: a JSON string holding the Base64 of UTF-8 JSON
                // with code -1 and the given msg.
                Func<string, string> refused = msg => "\"" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"code\":-1,\"msg\":\"" + msg + "\"}")) + "\"";
                s.Replies["/trade/AutoMakeBatch4Trade"] = refused("批号不足");
                s.Replies["/trade/AutoMakePositionAndBatchByBP"] = refused("货位不足");
                var seen = new List<string>();
                using (ModalForms.Close(seen, f => f.Modal))
                {
                    // The form's own helper and oriUrl are pointed at the server for these legacy
                    // calls.
                    var frm = new FrmMain(enumCardType.tradelist) { helper = new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper() };
                    typeof(FrmMain).GetProperty("oriUrl").SetValue(frm, s.Url);
                    var table = new DataTable();
                    foreach (string c in new[] { "id", "selcol", "autoID", "utfs", "cBizAuditer" }) table.Columns.Add(c);
                    // Row 102 is not ticked (selcol 0), so only autoIDs 5001 and 5003 are sent,
                    // each mapped to its utfs.
                    table.Rows.Add("101", "1", "5001", "u5001", "张三");
                    table.Rows.Add("102", "0", "5002", "u5002", "张三");
                    table.Rows.Add("103", "1", "5003", "u5003", "张三");
                    typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                    ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                    // First refusal: the trade-wide batch request, answered with 批号不足.
                    typeof(FrmMain).GetMethod("tradeAutoPiHao", Any).Invoke(frm, null);
                    Application.DoEvents();
                    // 自动指定批号货位被服务端拒绝：提示失败
                    typeof(FrmMain).GetMethod("MenuAutoPosition_Click", Any).Invoke(frm, new object[] { null, EventArgs.Empty });
                    Application.DoEvents();
                    // 发货明细里给一行指定批号被拒绝：提示失败，明细不重载
                    s.Replies["/trade/AutoMakePosition4Line"] = refused("批号不足");
                    // Reflection copies by-ref results back into a, so a[2], which starts true,
                    // shows the handler set its reload flag to false.
                    object[] a = { 5001L, null, true };
                    typeof(FrmMain).GetMethod("Frm_eventSpecifyBatch", Any).Invoke(frm, a);
                    Application.DoEvents();
                    Assert.False((bool)a[2]);
                }
                // Texts in the order the three calls ran; the third has a space after the colon,
                // unlike the first.
                Assert.Equal(new[] { "指定批号失败:批号不足", "自动指定批号货位失败:货位不足", "指定批号失败: 批号不足" }, seen);
                // Legacy requests are JSON whose body field is AES-encrypted JSON; decrypting it
                // shows the autoID-to-utfs map of the first call.
                JObject b = JObject.Parse(AESHelper.AESDecrypt((string)JObject.Parse(s.Requests["/trade/AutoMakeBatch4Trade"])["body"]));
                Assert.Equal(new[] { "5001", "5003" }, ((JObject)b["AutoidUtfsDic"]).Properties().Select(p => p.Name));
                Assert.Equal("u5003", (string)b["AutoidUtfsDic"]["5003"]);
            }
        }

        [Fact]
        public void WaitDialogEndsWhenTheWorkFinishedBeforeItShowed()
        {
            var frm = new FrmMain(enumCardType.tradelist);
            // Reading Handle creates the form's window before another thread uses the form.
            IntPtr handle = frm.Handle;
            // 请求在等待框弹出前就已答复：工作线程先关等待框
            var work = new System.Threading.Thread(() => typeof(FrmMain).GetMethod("CloseWaitDailog", Any).Invoke(frm, new object[] { true }));
            work.Start();
            System.Threading.Thread.Sleep(300);
            var stuck = new List<string>();
            DateTime start = DateTime.Now;
            // Only a FrmWaitNew still open after 3 s is closed and its type name kept in stuck, so
            // an empty stuck means the dialog ended by itself; the parameter types passed to
            // GetMethod pick the overload taking one bool.
            using (ModalForms.Close(stuck, f => f.GetType().Name == "FrmWaitNew" && DateTime.Now - start > TimeSpan.FromSeconds(3), true))
                typeof(FrmMain).GetMethod("ShowWaitDialog", Any, null, new[] { typeof(bool) }, null).Invoke(frm, new object[] { true });
            Assert.Empty(stuck);
        }

        /// <summary>
        /// Detail view with one body group holding a single product_code column; tests that load an
        /// order's detail reply with it.
        /// </summary>
        internal const string BodyView = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"ec_tradeorder_body_page_base_data\",\"controls\":[{\"cName\":\"product_code\",\"cItemName\":\"product_code\",\"cShowCaption\":\"商品编码\",\"iOrder\":\"1\",\"iColWidth\":\"80\",\"bShowIt\":\"true\",\"bEnum\":\"false\",\"cEnumString\":\"\"}]}]}}}}";

        /// <summary>An order list holding these ticked orders (id, pubts, selcol); message boxes and dialogs are closed and their texts or types kept in seen.</summary>
        static FrmMain List(List<string> seen, out Timer t, params string[] ids)
        {
            // With names true, forms other than message boxes are recorded by type name, as
            // FrmExpressTrack is below; the caller disposes t.
            t = ModalForms.Close(seen, f => f.Modal, true);
            var frm = new FrmMain(enumCardType.tradelist);
            var table = new DataTable();
            foreach (string c in new[] { "id", "pubts", "selcol" }) table.Columns.Add(c);
            // Each pubts is ts followed by the id, so an assertion can tell which order's pubts
            // was sent.
            foreach (string id in ids) table.Rows.Add(id, "ts" + id, "1");
            typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
            ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
            return frm;
        }

        /// <summary>Runs the list's pre-save check and save for the simple-list rows, as FrmSimpleList's 确定 does; returns the check's verdict.</summary>
        static bool Save(FrmMain frm, EnumListType type, DataTable rows)
        {
            frm.enumListType = type;
            bool ok = true;
            // a[3] is a by-ref flag: Frm_eventSaveCheck writes its verdict back into the array,
            // and false stops before anything is saved.
            object[] a = { type, rows.DefaultView, "<root><splitstyle></splitstyle></root>", ok };
            typeof(FrmMain).GetMethod("Frm_eventSaveCheck", Any).Invoke(frm, a);
            if (!(bool)a[3]) return false;
            var ds = new DataSet();
            // GetSaveJson gets a DataSet whose copy of the rows is named Current.
            DataTable current = rows.Copy();
            current.TableName = "Current";
            ds.Tables.Add(current);
            string json = (string)typeof(FrmSimpleList).GetMethod("GetSaveJson", Any).Invoke(new FrmSimpleList(), new object[] { ds, type });
            // DoEvents lets the save's result message appear, where the timer records and closes
            // it.
            typeof(FrmMain).GetMethod("Frm_eventSaveClicked", Any).Invoke(frm, new object[] { json, "", "<root/>", true });
            Application.DoEvents();
            return true;
        }

        [Fact]
        public void HandSplitListRowsGoBackAsTradeSplitOfTheTickedLines()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                // The split lines: 5001 with quantity 1 and 5002 with quantity 2, nothing split
                // yet.
                s.Replies["/uiBind/tradeSplitByHand"] = "{\"code\":200,\"data\":\"[{\\\"selcol\\\":\\\"False\\\",\\\"autoid\\\":\\\"5001\\\",\\\"citemcode\\\":\\\"BD-001\\\",\\\"iorinum\\\":\\\"1\\\",\\\"isplitnum\\\":\\\"0\\\",\\\"iresnum\\\":\\\"1\\\",\\\"csplitkey\\\":\\\"1\\\"},{\\\"selcol\\\":\\\"False\\\",\\\"autoid\\\":\\\"5002\\\",\\\"citemcode\\\":\\\"BD-002\\\",\\\"iorinum\\\":\\\"2\\\",\\\"isplitnum\\\":\\\"0\\\",\\\"iresnum\\\":\\\"2\\\",\\\"csplitkey\\\":\\\"1\\\"}]\"}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"拆单\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"1\\\",\\\"externalMap\\\":{\\\"insertIds\\\":[\\\"90001\\\"]}}]\"}";
                DataTable tpl = null, rows = null;
                // Loads the split rows for order 101 from tradeSplitByHand, whose request carries
                // ids 101.
                ListFormServices.SetTemplateAndData(EnumListType.手工拆单, "101", ref tpl, ref rows, false, 1);
                Assert.Contains("\"ids\":\"101\"", s.Requests["/uiBind/tradeSplitByHand"]);
                var seen = new List<string>();
                Timer t;
                FrmMain frm = List(seen, out t, "101");
                using (t)
                {
                    // The order being split and its pubts are put in place directly; the save
                    // sends that pubts in partParam.
                    typeof(FrmMain).GetField("_ids", Any).SetValue(frm, "101");
                    typeof(FrmMain).GetField("partPubtsDic", Any).SetValue(frm, new Dictionary<string, string> { { "101", "ts101" } });
                    // 全部拆走、原单不剩商品：拒绝
                    rows.Rows[0]["selcol"] = "True"; rows.Rows[0]["isplitnum"] = "1"; rows.Rows[0]["iresnum"] = "0";
                    rows.Rows[1]["selcol"] = "True"; rows.Rows[1]["isplitnum"] = "2"; rows.Rows[1]["iresnum"] = "0";
                    Assert.False(Save(frm, EnumListType.手工拆单, rows));
                    // Now 5001 stays unticked and 5002 splits 1 of 2, leaving 1 behind; only the
                    // ticked line is sent, as goods with BD-002 and splitQuantity 1.
                    rows.Rows[0]["selcol"] = "False"; rows.Rows[0]["isplitnum"] = "0"; rows.Rows[0]["iresnum"] = "1";
                    rows.Rows[1]["isplitnum"] = "1"; rows.Rows[1]["iresnum"] = "1";
                    Assert.True(Save(frm, EnumListType.手工拆单, rows));
                }
                Assert.Contains("拆分后原单必须保留一行商品且剩余数量大于等于1，请检查!", seen);
                Assert.Contains(seen, m => m.Contains("拆单1张成功"));
                JObject b = Body(s, "/billoperation/doaction");
                Assert.Equal("tradeSplit", (string)b["action"]);
                Assert.Equal("ts101", (string)b["partParam"]["101"]);
                // externalData is itself a JSON string, parsed again to read the goods.
                JObject split = JObject.Parse((string)b["externalData"]);
                Assert.Equal("BD-002", (string)split["goods"].Single()["code"]);
                Assert.Equal("1", (string)split["goods"].Single()["splitQuantity"]);
                // InsertIds holds the new order ids from the reply's externalMap.insertIds.
                Assert.Equal(new[] { "90001" }, (List<string>)typeof(FrmMain).GetProperty("InsertIds", Any).GetValue(frm));
            }
        }

        [Fact]
        public void HandMergeTakesOneMainOrderAndPostsAllListedOrders()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                // The merge reply's message is shown as it comes.
                s.Replies["/billoperation/combineByHand"] = "{\"code\":200,\"message\":\"合单成功：2张订单并入订单T1\",\"data\":null}";
                var rows = new DataTable();
                foreach (string c in new[] { "selcol", "autoid", "tid", "cshiplot" }) rows.Columns.Add(c);
                // Both rows ticked as main order is refused; after unticking 103 the merge goes
                // through.
                rows.Rows.Add("True", "101", "T1", "");
                rows.Rows.Add("True", "103", "T3", "");
                var seen = new List<string>();
                Timer t;
                FrmMain frm = List(seen, out t, "101", "103");
                using (t)
                {
                    typeof(FrmMain).GetField("partPubtsDic", Any).SetValue(frm, new Dictionary<string, string> { { "101", "ts101" }, { "103", "ts103" } });
                    Assert.False(Save(frm, EnumListType.手工合并, rows));
                    rows.Rows[1]["selcol"] = "False";
                    Assert.True(Save(frm, EnumListType.手工合并, rows));
                }
                Assert.Equal(new[] { "手工合并只能选择一张主订单，请检查!", "合单成功：2张订单并入订单T1" }, seen);
                JObject b = Body(s, "/billoperation/combineByHand");
                // id is the ticked main order, while ids lists every order in the dialog, ticked
                // or not, each with its pubts in partParam.
                Assert.Equal("101", (string)b["id"]);
                Assert.Equal("101,103", (string)b["ids"]);
                Assert.Equal("ts103", (string)b["partParam"]["103"]);
            }
        }

        [Fact]
        public void LogisticTraceShowsTheFailedReasonOrOpensTheTrace()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                var seen = new List<string>();
                Timer t;
                FrmMain frm = List(seen, out t, "109");
                using (t)
                {
                    // Success false: the Reason is shown in a message box.
                    s.Replies["/uiBind/trackQuery"] = "{\"code\":200,\"data\":{\"trackdata\":{\"Success\":\"false\",\"Reason\":\"快递单号YT1暂无物流轨迹\"}}}";
                    typeof(FrmMain).GetMethod("tradeLogisticTrace", Any).Invoke(frm, null);
                    // Success true with traces opens FrmExpressTrack, which the timer closes and
                    // records by type name.
                    s.Replies["/uiBind/trackQuery"] = "{\"code\":200,\"data\":{\"trackdata\":{\"Success\":\"true\",\"Traces\":[{\"AcceptTime\":\"2024-05-22 18:30:02\",\"AcceptStation\":\"已发货\"}]}}}";
                    typeof(FrmMain).GetMethod("tradeLogisticTrace", Any).Invoke(frm, null);
                }
                Assert.Equal(new[] { "快递单号YT1暂无物流轨迹", "FrmExpressTrack" }, seen);
                // ids is the one ticked order.
                Assert.Equal("109", (string)Body(s, "/uiBind/trackQuery")["ids"]);
            }
        }
        [Fact]
        public void TmallInvoiceRefusalNamingAnOrderIsShownAsRefused()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                // 拒绝的答复里的订单号含 200
                string refused = "{\"code\":\"999\",\"message\":\"订单12003未开票，不能同步\",\"data\":null}";
                // The string code 999 marks the refusal; seen must hold the whole raw reply
                // unchanged.
                s.Replies["/switch/updateTopInvoiceInfo"] = refused;
                var seen = new List<string>();
                Timer t;
                FrmMain frm = List(seen, out t, "12003");
                using (t)
                {
                    ((DataTable)typeof(FrmMain).GetField("listTable", Any).GetValue(frm)).Columns.Add("sys_Status");
                    typeof(FrmMain).GetMethod("tmInvoice_Click", Any).Invoke(frm, new object[] { null, EventArgs.Empty });
                    Application.DoEvents();
                }
                Assert.Equal(new[] { refused }, seen);
                Assert.Equal("12003", (string)Body(s, "/switch/updateTopInvoiceInfo")["ids"]);
            }
        }

        /// <summary>Runs the list's batch modify (head, or body with tradeBatModBody) over two ticked orders; fill sets the dialog up before its 确定 is pressed.</summary>
        static List<string> BatchModify(Action<frmBatchModify> fill, string method = "tradeBatModHead")
        {
            // Writes the portal configuration files, then head and body templates for
            // ec_tradeorder_audit whose only field is remark, captioned 备注.
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            foreach (var name in new[] { "voucherHeadTemplate_ec_tradeorder_audit", "voucherBodyTemplate_ec_tradeorder_audit" })
            {
                var tpl = new DataTable(name);
                foreach (var c in new[] { "fieldname", "fieldtype", "refertype", "formatdata", "cardformula1" }) tpl.Columns.Add(c);
                tpl.Rows.Add("remark", "1", "0", "", "备注");
                PubFuncFlt.WriteXml(name, PubFuncFlt.Path, tpl);
            }
            var seen = new List<string>();
            // A second timer waits for frmBatchModify, stops itself first so fill runs only once,
            // then presses 确定.
            var dialog = new Timer { Interval = 100 };
            dialog.Tick += (o, e) =>
            {
                var f = Application.OpenForms.OfType<frmBatchModify>().FirstOrDefault();
                if (f == null) return;
                dialog.Stop();
                fill(f);
                ((DevExpress.XtraEditors.SimpleButton)typeof(frmBatchModify).GetField("btnOk", Any).GetValue(f)).PerformClick();
            };
            // 等待框由提交线程关闭；提示出现后（或久等不关时）才关列表刷新的等待框
            DateTime start = DateTime.Now;
            using (dialog)
            using (ModalForms.Close(seen, f => ModalForms.IsMessageBox(f) || (f.GetType().Name == "FrmWaitNew" && (seen.Count > 0 || DateTime.Now - start > TimeSpan.FromSeconds(5)))))
            {
                // Audit card named UnApprovedDoc; rows 101 and 102 are ticked, 103 is not.
                var frm = new FrmMain(enumCardType.tradeaudit) { Name = "UnApprovedDoc", helper = new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper() };
                typeof(FrmMain).GetProperty("oriUrl").SetValue(frm, SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL);
                var table = new DataTable();
                foreach (string c in new[] { "id", "pubts", "selcol", "isbizaudited", "cShopID", "autoID", "utfs", "cBizAuditer" }) table.Columns.Add(c);
                table.Rows.Add("101", "ts101", "1", "0", "1001", "5001", "u5001", "");
                table.Rows.Add("102", "ts102", "1", "0", "1002", "5002", "u5002", "");
                table.Rows.Add("103", "ts103", "0", "0", "1001", "5003", "u5003", "");
                typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                // The dialog timer starts just before the handler runs, so it is already ticking
                // when frmBatchModify opens.
                dialog.Start();
                typeof(FrmMain).GetMethod(method, Any).Invoke(frm, null);
                Application.DoEvents();
            }
            return seen;
        }

        [Fact]
        public void BatchModifySendsTheDialogsFieldsForTheTickedOrders()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                s.Replies["/bill/query/region"] = "{\"code\":\"200\",\"data\":[]}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"批量修改\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"2\\\"}]\"}";
                // 确定而未改任何栏目：提示，不提交
                Assert.Contains("未做任何更改！", BatchModify(f => { }));
                Assert.False(s.Requests.ContainsKey("/billoperation/doaction"));

                // set chooses the named BatchModifyCell's field by item value and types R1 into
                // its editor; an unknown field leaves FindIndex at -1, which sets no selection.
                Func<string, string, Action<frmBatchModify>> set = (name, field) => f =>
                {
                    var cell = (BatchModifyCell)typeof(frmBatchModify).GetField(name, Any).GetValue(f);
                    var cmb = cell.Controls.OfType<DevExpress.XtraEditors.ImageComboBoxEdit>().Single();
                    cmb.SelectedIndex = cmb.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().ToList().FindIndex(i => (string)i.Value == field);
                    ((DevExpress.XtraEditors.BaseEdit)cell.mCell.Ctrl1).EditValue = "R1";
                };
                // Cell 4 with remark posts tradebatchmodify for the ticked 101 and 102; remark
                // arrives under externalData.body with head empty.
                List<string> seen = BatchModify(set("batchModifyCell4", "remark"));
                Assert.Contains(seen, m => m.Contains("批量修改2张成功"));
                JObject b = Body(s, "/billoperation/doaction");
                Assert.Equal("tradebatchmodify", (string)b["action"]);
                Assert.Equal("101,102", (string)b["ids"]);
                Assert.Equal("ts102", (string)b["partParam"]["102"]);
                JObject ext = JObject.Parse((string)b["externalData"]);
                Assert.Equal("R1", (string)ext["body"]["remark"]);
                Assert.Empty((JObject)ext["head"]);

                // 批改表体：勾选行的 autoID 随改动一起提交
                s.Replies["/trade/BatchModOrder"] = "\"" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("{\"code\":1,\"msg\":\"\",\"data\":\"success\"}")) + "\"";
                Assert.Contains("批改成功!", BatchModify(set("batchModifyCell1", "seller_memo"), "tradeBatModBody"));
                b = JObject.Parse(AESHelper.AESDecrypt((string)JObject.Parse(s.Requests["/trade/BatchModOrder"])["body"]));
                Assert.Equal(new[] { "5001", "5002" }, ((JObject)b["AutoidUtfsDic"]).Properties().Select(p => p.Name));
                Assert.Equal("seller_memo = 'R1'", (string)b["UpdateStr"]);
            }
        }

        [Fact]
        public void ColumnSettingsSaveTheShownColumnsAndRestoreTheDefault()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/omsbillmeta/groupset"] = "{\"code\":200,\"message\":\"保存成功\"}";
                s.Replies["/omsbillmeta/restoreUserSet"] = "{\"code\":200,\"message\":\"恢复成功\"}";
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"Table_3\",\"controls\":[{\"cName\":\"tid\",\"cItemName\":\"tid\",\"cShowCaption\":\"平台单号\",\"iOrder\":\"10\",\"iColWidth\":\"140\",\"bShowIt\":\"true\"}]}]}}}}";
                var cols = new DataTable();
                // Column rows have ids of the form v.group.field; both start shown (bShowIt 1).
                foreach (string c in new[] { "id", "bShowIt", "bHidden", "cFieldName", "cShowCaption", "iOrder", "iColWidth", "cCaption" }) cols.Columns.Add(c);
                cols.Rows.Add("v.Table_3.tid", "1", "false", "tid", "平台单号", "10", "140", "平台单号");
                cols.Rows.Add("v.Table_3.cHoldReason", "1", "false", "cHoldReason", "挂起原因", "70", "100", "挂起原因");
                var seen = new List<string>();
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                {
                    var frm = new FrmColset(cols, true, TradeEnum.订单, enumCardType.tradeaudit) { groupsColSet = new List<string> { "Table_3" } };
                    var save = typeof(FrmColset).GetMethod("btnOK_Click", Any);
                    // 一栏都不显示：拒绝保存
                    cols.Rows[0]["bShowIt"] = "0";
                    cols.Rows[1]["bShowIt"] = "0";
                    // With both hidden the save stops at a warning before any groupset request.
                    save.Invoke(frm, new object[] { null, null });
                    Application.DoEvents();
                    Assert.False(s.Requests.ContainsKey("/omsbillmeta/groupset"));
                    cols.Rows[0]["bShowIt"] = "1";
                    // With one shown, the save posts every column with its bShowIt, closes with OK
                    // and writes the layout locally under ec_tradeorderlist_audit followed by
                    // tradeaudit.
                    save.Invoke(frm, new object[] { null, null });
                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                    // Restore runs on a fresh FrmColset; it posts billno and group and shows its
                    // own text, not the server's 恢复成功.
                    typeof(FrmColset).GetMethod("btnSysDef_Click", Any).Invoke(new FrmColset(cols, true, TradeEnum.订单, enumCardType.tradeaudit) { groupsColSet = new List<string> { "Table_3" } }, new object[] { null, null });
                    Application.DoEvents();
                }
                Assert.Equal(new[] { "请至少选择一条栏目", "恢复栏目设置成功" }, seen);
                // groupset's body is a JSON array, so the ?token= suffix is cut here rather than
                // through Body, which parses an object.
                JArray sent = JArray.Parse(s.Requests["/omsbillmeta/groupset"].Substring(0, s.Requests["/omsbillmeta/groupset"].LastIndexOf("?token=")));
                Assert.Equal(new[] { "1", "0" }, sent.Select(c => (string)c["bShowIt"]));
                Assert.Equal("平台单号", PubFuncFlt.ReadXml("ec_tradeorderlist_audittradeaudit", PubFuncFlt.Path).Rows[0]["cShowCaption"]);
                JObject restore = Body(s, "/omsbillmeta/restoreUserSet");
                Assert.Equal("ec_tradeorderlist_audit", (string)restore["billno"]);
                Assert.Equal("Table_3", (string)restore["group"]);
            }
        }

        [Fact]
        public void ImportSendsTheFirstSheetUnderItsHeaderRowAndKeepsTheRefusal()
        {
            IWorkbook book = new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("订单");
            // A header row of captions and one data row; the import sends the rows keyed by those
            // captions.
            IRow head = sheet.CreateRow(0), row = sheet.CreateRow(1);
            head.CreateCell(0).SetCellValue("平台单号");
            head.CreateCell(1).SetCellValue("存货编码");
            row.CreateCell(0).SetCellValue("T9");
            row.CreateCell(1).SetCellValue("BD-001");
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "import-orders.xlsx");
            using (var fs = System.IO.File.Create(path)) book.Write(fs);
            using (var s = new LocalServer())
            {
                Func<string, string> legacy = json => "\"" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json)) + "\"";
                // The static SessionKey is cleared; the payload asserted below carries the form's
                // S1.
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.SessionKey = null;
                Func<Import> run = () =>
                {
                    var f = new Import { strUrl = s.Url, SessionKey = "S1", m_Helper = new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper() };
                    ((DevExpress.XtraEditors.TextEdit)typeof(Import).GetField("txtFile", Any).GetValue(f)).Text = path;
                    typeof(Import).GetMethod("btnImport_Click", Any).Invoke(f, new object[] { null, null });
                    return f;
                };
                s.Replies["/trade/Import"] = legacy("{\"code\":1,\"msg\":\"\",\"data\":\"导入1张订单\"}");
                Import ok = run();
                // Success closes the form (bclosed) with errMsg empty.
                Assert.True(ok.bclosed);
                Assert.Equal("", ok.errMsg);
                string data = "[{\"平台单号\":\"T9\",\"存货编码\":\"BD-001\"}]";
                // The whole request is one body field: Asc of the JSON of SessionKey and the sheet
                // as an array of caption-keyed rows.
                Assert.Equal("{\"body\":\"" + SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.Asc(Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string> { { "SessionKey", "S1" }, { "Data", data } })) + "\"}", s.Requests["/trade/Import"]);

                s.Replies["/trade/Import"] = legacy("{\"code\":-1,\"msg\":\"平台单号T9已存在\"}");
                // A refusal keeps the server's msg in errMsg.
                Assert.Equal("平台单号T9已存在", run().errMsg);
            }
        }

        [Fact]
        public void LogTabShowsTheOrdersLogRowsUnderTheirCaptions()
        {
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            // Files already in SelectFieldInfo are noted, so finally deletes only the layouts this
            // test writes.
            string layouts = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.StartupPath, "SelectFieldInfo")).FullName;
            var kept = System.IO.Directory.GetFiles(layouts);
            using (var s = new LocalServer())
            try
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Two body groups, base and promotion, each with a product_code column.
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[" + string.Join(",", new[] { "base", "promotion" }.Select(g => "{\"cGroupCode\":\"ec_tradeorder_body_page_" + g
                    + "_data\",\"controls\":[{\"cName\":\"product_code\",\"cItemName\":\"product_code\",\"cCaption\":\"商品编码\",\"cShowCaption\":\"商品编码\",\"iOrder\":\"1\",\"iColWidth\":\"80\",\"bShowIt\":\"true\",\"bNeedSum\":\"false\",\"bEnum\":\"false\",\"cEnumString\":\"\"}]}")) + "]}}}}";
                // The detail reply carries one operation log entry for order 101.
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{\"id\":\"101\",\"tradeOrderOperation\":[{\"id\":\"9\",\"parentid\":\"101\",\"cuser\":\"系统管理员\",\"action\":\"订单新增\",\"dtime\":\"2024-06-01 10:00:00\",\"cmemo\":\"\"}]}}";
                var frm = new FrmMain(enumCardType.tradeaudit);
                typeof(FrmMain).GetMethod("InitTableBody", Any).Invoke(frm, null);
                // InitTableBody creates the detail control; reading Handle makes it create its
                // window before binding.
                var detail = (SelsaRo.U8.OrderCenter.Portal.OrderBase.XtraOrderBase)typeof(FrmMain).GetField("_uOrderBase", Any).GetValue(frm);
                IntPtr shown = detail.Handle;
                typeof(FrmMain).GetMethod("bindctr", Any).Invoke(frm, new object[] { "101" });
                var log = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(SelsaRo.U8.OrderCenter.Portal.OrderBase.XtraOrderBase).GetField("grvLog", Any).GetValue(detail);
                // The log grid's visible columns, in order, and its first row's action come from
                // tradeOrderOperation.
                Assert.Equal(new[] { "操作人", "操作", "操作时间", "说明" }, log.Columns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().Where(c => c.Visible).Select(c => c.Caption));
                Assert.Equal("订单新增", log.GetRowCellValue(0, "action"));
            }
            finally
            {
                foreach (string f in System.IO.Directory.GetFiles(layouts).Except(kept)) System.IO.File.Delete(f);
            }
        }

        [Fact]
        public void ExportWritesTheListAsAnExcelFileThatImportReadsBack()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "export-orders.xls");
            // Deleted first so the read below sees this run's file; File.Delete does not throw
            // when the file is missing.
            System.IO.File.Delete(path);
            var seen = new List<string>();
            // 保存对话框（Mono 的文件对话框）填上文件名后按保存
            var save = new Timer { Interval = 100 };
            save.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "DialogForm").ToList())
                {
                    object dlg = f.GetType().GetField("owner", Any).GetValue(f);
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dlg)).Text = path;
                    typeof(FileDialog).GetMethod("OnClickOpenSaveButton", Any).Invoke(dlg, new object[] { null, EventArgs.Empty });
                }
            };
            using (var s = new LocalServer())
            using (ModalForms.Close(seen, ModalForms.IsMessageBox))
            using (save)
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                save.Start();
                var frm = new FrmMain(enumCardType.tradelist);
                var table = new DataTable();
                foreach (string c in new[] { "id", "tid", "buyer_nick" }) table.Columns.Add(c);
                table.Rows.Add("1", "T1", "张三");
                table.Rows.Add("2", "T2", "李四");
                typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                var grid = (DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm);
                grid.DataSource = table;
                var view = (DevExpress.XtraGrid.Views.Base.ColumnView)grid.MainView;
                // id is hidden and captions are set: the file gets only visible columns, headed by
                // their captions.
                view.Columns["id"].Visible = false;
                view.Columns["tid"].Caption = "平台单号";
                view.Columns["buyer_nick"].Caption = "买家昵称";
                // itemEvent savefile opens the save dialog the timer answers.
                typeof(FrmMain).GetMethod("itemEvent", Any).Invoke(frm, new object[] { "savefile" });
            }
            Assert.Equal(new[] { "保存成功！" }, seen);

            // 如导入读文件：第一张表，首行是列标题
            string msg;
            DataSet ds = DealExcel.ExcelToDataSet(path, out msg);
            // A null DataSet means the read failed, and msg becomes the assertion's message.
            Assert.True(ds != null, msg);
            DataTable read = ds.Tables[0];
            DealExcel.convertData(read);
            // After convertData the columns carry the exported captions and the rows read back in
            // list order.
            Assert.Equal(new[] { "平台单号", "买家昵称" }, read.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "T1 张三", "T2 李四" }, read.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
        }
    }
}
