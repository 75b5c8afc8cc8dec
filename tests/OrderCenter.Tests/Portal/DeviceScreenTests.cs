/*
 * Exercises the weighing, inspection, sorting, home-page, log-list, package-count, web-page and
 * print-client screens from input to server request. Each test points the static HttpHelper URL at
 * a LocalServer, sets a canned reply for each path, and drives the form through its private key
 * and click handlers by reflection. It then checks both the request bodies the server recorded and
 * the labels or tables the form shows. Call and Ctl reach private handlers and designer controls,
 * and Scan imitates a scanner by typing a code and sending Enter. The URL and print address are
 * process-wide static state, so the classes join the HttpHelper or StartupPath collections, and
 * xUnit does not run them in parallel with other tests in the same collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.Portal.CloudPrint;
using SelsaRo.U8.OrderCenter.Portal.Inspection;
using SelsaRo.U8.OrderCenter.Portal.Weight;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The weigh and inspect screens driven as the scanner and the scale drive them, against a local server.</summary>
    [Collection("HttpHelper")]
    public class DeviceScreenTests
    {
        static object Call(object o, string name, params object[] args)
        {
            // Only non-public instance methods are searched; a public or misspelled name makes
            // GetMethod return null and the Invoke call throw.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        static Control Ctl(object o, string name)
        {
            // Reads a private designer field by name and casts it to Control.
            return (Control)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static string List(string id, string weighter)
        {
            // Builds a one-record /bill/list reply whose expressId, tid and list code derive from
            // id with prefixes e, T and L, so id 3 gives list code L3. An empty weighter leaves
            // the order unweighed, while the second test's non-empty weighter makes the screen
            // refuse it.
            return "{\"code\":200,\"data\":{\"recordCount\":1,\"recordList\":[{\"id\":\"" + id + "\",\"expressId\":\"e" + id + "\",\"tid\":\"T" + id + "\",\"pubts\":\"p\",\"cexpressListCode\":\"L" + id
                + "\",\"isHold\":\"0\",\"isClosed\":\"0\",\"cShipMode\":\"企业发货\",\"sys_Status\":\"bizapprove\",\"cweighter\":\"" + weighter + "\"}]}}";
        }

        [Fact]
        public void ScannedWaybillGetsTheScaleWeightPosted()
        {
            using (var s = new LocalServer())
            using (var f = new FrmWeight())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/list"] = List("1", "");
                // The doaction message is itself a JSON string of action results; its successCount
                // of 1 is what the tips label reports as one bill weighed.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"actionName\\\":\\\"称重\\\",\\\"isShowMsg\\\":true,\\\"successCount\\\":\\\"1\\\",\\\"failCount\\\":\\\"0\\\"}]\"}";
                // The search box is filled as a scanner would before the search runs, so the test
                // can later see it cleared.
                Ctl(f, "txtSearch").Text = "YT1";
                Call(f, "SearchbyExpressNo", "YT1");
                Assert.Contains("\"cexpresscode\":\"YT1\"", s.Requests["/bill/list"]);
                // An empty tips label means the waybill was found and accepted.
                Assert.Equal("", Ctl(f, "lblTips").Text);

                Ctl(f, "txtWeight").Text = "1.25";
                // Enter in the weight box posts the weighing for the order found by the last
                // search.
                Call(f, "txtWeight_KeyDown", null, new KeyEventArgs(Keys.Enter));
                string posted = s.Requests["/billoperation/doaction"];
                Assert.Contains("\"action\":\"ordertradeweight\"", posted);
                // The body carries the weight exactly as typed and, as parentid, the order id from
                // the list reply.
                Assert.Contains("\"iweight\":\"1.25\"", posted);
                Assert.Contains("\"parentid\":\"1\"", posted);
                Assert.Contains("称重1张成功", Ctl(f, "lblTips").Text);
                // After a successful weighing the search box is cleared for the next scan.
                Assert.Equal("", Ctl(f, "txtSearch").Text);
            }
        }

        [Fact]
        public void WeighedOrderAndDifferentGoodsInBatchAreRefused()
        {
            using (var s = new LocalServer())
            using (var f = new FrmWeight())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // A weighter on the record marks the order as already weighed, and with repeat
                // weighing unchecked it is refused.
                s.Replies["/bill/list"] = List("2", "张三");
                Call(f, "SearchbyExpressNo", "YT2");
                Assert.Equal("已称重的订单，未勾选重复称重！", Ctl(f, "lblTips").Text);

                ((DevExpress.XtraEditors.CheckEdit)Ctl(f, "bChkBatchCW")).Checked = true;
                s.Replies["/bill/list"] = List("3", "");
                Call(f, "SearchbyExpressNo", "YT3");
                s.Replies["/bill/list"] = List("4", "");
                // The server answers false, so order 4 does not hold the same goods as order 3.
                s.Replies["/billoperation/checkRepeatOrder"] = "false";
                Call(f, "SearchbyExpressNo", "YT4");
                // The comparison request sends the previous list code L3 and the current one L4.
                Assert.Contains("\"lastExpressCode\":\"L3\",\"expressCode\":\"L4\"", s.Requests["/billoperation/checkRepeatOrder"]);
                Assert.Equal("订单商品不相同，无法批量称重！", Ctl(f, "lblTips").Text);
                // No weighing was posted for either order of the refused batch.
                Assert.False(s.Requests.ContainsKey("/billoperation/doaction"));
            }
        }

        [Fact]
        public void WaybillScannedButNotWeighedIsNotPostedWithTheNextOne()
        {
            using (var s = new LocalServer())
            using (var f = new FrmWeight())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"actionName\\\":\\\"称重\\\",\\\"isShowMsg\\\":true,\\\"successCount\\\":\\\"1\\\",\\\"failCount\\\":\\\"0\\\"}]\"}";
                s.Replies["/bill/list"] = List("5", "");
                // Waybill 5 is found but never weighed before the next scan replaces it.
                Call(f, "SearchbyExpressNo", "YT5");
                s.Replies["/bill/list"] = List("6", "");
                Ctl(f, "txtSearch").Text = "YT6";
                Call(f, "SearchbyExpressNo", "YT6");
                Ctl(f, "txtWeight").Text = "2.5";
                Call(f, "txtWeight_KeyDown", null, new KeyEventArgs(Keys.Enter));
                string posted = s.Requests["/billoperation/doaction"];
                // Only the order on screen when Enter is pressed is posted; the earlier scan is
                // dropped.
                Assert.Contains("\"parentid\":\"6\"", posted);
                Assert.DoesNotContain("\"parentid\":\"5\"", posted);
            }
        }

        [Fact]
        public void UnknownWaybillIsReportedAndNothingPosted()
        {
            using (var s = new LocalServer())
            using (var f = new FrmWeight())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // An empty recordList stands for a waybill the server doesn't know.
                s.Replies["/bill/list"] = "{\"code\":200,\"data\":{\"recordCount\":0,\"recordList\":[]}}";
                Call(f, "SearchbyExpressNo", "NO1");
                Assert.Equal("未查询相应的快递信息！", Ctl(f, "lblTips").Text);
                Assert.False(s.Requests.ContainsKey("/billoperation/doaction"));
            }
        }

        [Fact]
        public void HomePageShowsServerCountsAndOpensTheChosenList()
        {
            using (var s = new LocalServer())
            using (var f = new FrmIndexNew())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // The counts arrive as a JSON string inside data, and each one feeds the text of
                // its home entry.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"{\\\"unAuditCount\\\":\\\"3\\\",\\\"holdCount\\\":\\\"2\\\"}\"}";
                string opened = null;
                // The event reports the scheme name of the clicked entry.
                f.WaitDoToCardHandleEvent += (name, dic) => opened = name;
                // Showing the form fetches the counts, so the request can be checked right after
                // Show.
                f.Show();
                Assert.Contains("\"action\":\"getIndexData\"", s.Requests["/billoperation/doaction"]);
                Control audit = null;
                // The entry labels sit exactly three levels deep (group, flow panel, label), and
                // the loops walk that depth only.
                foreach (Control g in f.Controls)
                    foreach (Control flow in g.Controls)
                        foreach (Control l in flow.Controls)
                        {
                            if (l.Text == "订单待客审（3）") audit = l;
                            if (l.Text.StartsWith("挂起订单")) Assert.Equal("挂起订单（2）", l.Text);
                        }
                Assert.NotNull(audit);
                // OnClick is protected, so it is invoked by reflection to raise Click as a user's
                // click would.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(audit, new object[] { EventArgs.Empty });
                // The unaudited entry opens the unapprove scheme.
                Assert.Equal("unapprove", opened);
            }
        }

        [Fact]
        public void LogListLoadsTheLogsNewestFirst()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // The view reply defines two shown columns, tid and time.
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"l\",\"controls\":["
                    + Ctl1 + ",{\"cName\":\"time\",\"cCaption\":\"时间\",\"bShowIt\":true,\"bEnum\":false,\"iColWidth\":90}]}]}}}}";
                // Two log rows whose time values place T2 after T1.
                s.Replies["/uiBind/queryErrorLogs"] = "{\"code\":200,\"message\":\"\",\"data\":\"[{\\\"tid\\\":\\\"T1\\\",\\\"time\\\":\\\"2024-05-20 10:00:00\\\"},{\\\"tid\\\":\\\"T2\\\",\\\"time\\\":\\\"2024-05-21 10:00:00\\\"}]\"}";
                using (var f = new FrmFilterList(new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper()))
                {
                    f.InitListPara(EnumListType.日志, "1=2");
                    f.Show();
                    Assert.Contains("\"billnum\":\"ErrorLog_ListColumns\"", s.Requests["/bill/getview"]);
                    Assert.Contains("/uiBind/queryErrorLogs", string.Join(",", s.Requests.Keys));
                    // DefaultView reflects the sort the list applied, so its row 0 is the newest
                    // log.
                    var rows = ((System.Data.DataTable)typeof(FrmFilterList).GetField("dtBodyData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f)).DefaultView;
                    Assert.Equal(2, rows.Count);
                    Assert.Equal("T2", rows[0]["tid"]);
                }
            }
        }

        /// <summary>
        /// A shown tid column definition shared by the view replies below.
        /// </summary>
        const string Ctl1 = "{\"cName\":\"tid\",\"cCaption\":\"单号\",\"cShowCaption\":\"单号\",\"bShowIt\":true,\"bEnum\":false,\"iColWidth\":90}";

        static void Scan(object f, string box, string code)
        {
            Ctl(f, box).Text = code;
            // A carriage-return KeyPress is the Enter a scanner sends after a code; the handler
            // name is built from the box's field name.
            Call(f, box + "_KeyPress", null, new KeyPressEventArgs('\r'));
        }

        [Fact]
        public void InspectionCountsScannedGoodsLineByLineThenPosts()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // The view nests the head group inside an outer container beside the body group,
                // and each carries the tid column.
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"c\",\"containers\":[{\"cGroupCode\":\"ec_tradeorder_head\",\"controls\":[" + Ctl1
                    + "]}]},{\"cGroupCode\":\"ec_tradeorder_body_page_base_data\",\"controls\":[" + Ctl1 + "]}]}}}}";
                // getExamOrder maps the scan to order 11, which vouchdetail returns with two
                // lines: SKU1 × 2 and SKU2 × 1 with bar code 692.
                s.Replies["/billoperation/getExamOrder"] = "[\"11\"]";
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{\"id\":\"11\",\"pubts\":\"p\",\"cShipMode\":\"企业发货\",\"sys_Status\":\"bizapprove\",\"isHold\":\"0\",\"isClosed\":\"0\",\"dinspectstatus\":\"0\",\"tradeorderDetail\":["
                    + "{\"id\":\"21\",\"parentid\":\"11\",\"product_skucode\":\"SKU1\",\"num\":\"2\",\"batch\":\"false\",\"realProductAttribute\":\"1\"},"
                    + "{\"id\":\"22\",\"parentid\":\"11\",\"product_skucode\":\"SKU2\",\"barCode\":\"692\",\"num\":\"1\",\"batch\":\"false\",\"realProductAttribute\":\"1\"}]}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"验货成功\"}";
                // Both detail queries share one empty reply; the keys keep the double slash of the
                // paths the form requests.
                s.Replies["/uiBind//queryTradeOrderDetail"] = s.Replies["/uiBind//queryShipDetail"] = "{\"code\":200,\"message\":\"\",\"data\":\"[]\"}";
                using (var f = new FrmInspection())
                {
                    f.Show();
                    // textBox1 takes the order scan, and textBox2 takes each goods scan.
                    Scan(f, "textBox1", "T11");
                    // labelControl7 shows the quantity to inspect: 2 + 1 = 3.
                    Assert.Equal("3", Ctl(f, "labelControl7").Text);
                    Scan(f, "textBox2", "SKU1");
                    Scan(f, "textBox2", "SKU1");
                    Scan(f, "textBox2", "SKU1");
                    // A third SKU1 would exceed its line's quantity of 2, so the count stays 2 and
                    // the scan is refused.
                    Assert.Equal("2", Ctl(f, "labelControl6").Text);
                    Assert.Equal("SKU编码/条形码/助记码不正确!", Ctl(f, "labelControl1").Text);
                    // Nothing is posted while any line is still incomplete.
                    Assert.False(s.Requests.ContainsKey("/billoperation/doaction"));
                    // Bar code 692 matches SKU2 and completes the last line, so the inspection
                    // posts without further input.
                    Scan(f, "textBox2", "692");
                    Assert.Contains("\"action\":\"ordertradeexam\"", s.Requests["/billoperation/doaction"]);
                    Assert.Equal("验货成功！", Ctl(f, "labelControl1").Text);
                }
            }
        }

        [Fact]
        public void RefundedLinesAreLeftOutOfTheInspection()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"c\",\"containers\":[{\"cGroupCode\":\"ec_tradeorder_head\",\"controls\":[" + Ctl1
                    + "]}]},{\"cGroupCode\":\"ec_tradeorder_body_page_base_data\",\"controls\":[" + Ctl1 + "]}]}}}}";
                s.Replies["/billoperation/getExamOrder"] = "[\"11\"]";
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{\"id\":\"11\",\"pubts\":\"p\",\"cShipMode\":\"企业发货\",\"sys_Status\":\"bizapprove\",\"isHold\":\"0\",\"isClosed\":\"0\",\"dinspectstatus\":\"0\",\"tradeorderDetail\":["
                    + "{\"id\":\"21\",\"parentid\":\"11\",\"product_skucode\":\"SKU1\",\"num\":\"1\",\"cRefundState\":\"1\",\"batch\":\"false\",\"realProductAttribute\":\"1\"},"
                    + "{\"id\":\"22\",\"parentid\":\"11\",\"product_skucode\":\"SKU2\",\"num\":\"1\",\"cRefundState\":\"1\",\"batch\":\"false\",\"realProductAttribute\":\"1\"},"
                    + "{\"id\":\"23\",\"parentid\":\"11\",\"product_skucode\":\"SKU3\",\"num\":\"1\",\"cRefundState\":\"0\",\"batch\":\"false\",\"realProductAttribute\":\"1\"}]}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"验货成功\"}";
                s.Replies["/uiBind//queryTradeOrderDetail"] = s.Replies["/uiBind//queryShipDetail"] = "{\"code\":200,\"message\":\"\",\"data\":\"[]\"}";
                using (var f = new FrmInspection())
                {
                    f.Show();
                    Scan(f, "textBox1", "T11");
                    // Only the non-refunded line counts, so the quantity to inspect is 1.
                    Assert.Equal("1", Ctl(f, "labelControl7").Text);
                    Scan(f, "textBox2", "SKU3");
                    // Scanning SKU3 alone completes and posts the inspection.
                    Assert.Contains("\"action\":\"ordertradeexam\"", s.Requests["/billoperation/doaction"]);
                }
            }
        }

        [Fact]
        public void AddedPackageCountTypedInGoesToThePrintJob()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // The doaction reply carries the shop and waybill settings as a JSON string inside
                // data.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"data\":\"{\\\"shopId\\\":\\\"1001\\\",\\\"waybillType\\\":\\\"0\\\",\\\"expressName\\\":\\\"圆通速递\\\",\\\"cpCode\\\":\\\"YTO\\\"}\"}";
                // One selected order, which the form receives through its constructor.
                var orders = new System.Data.DataTable { Columns = { "id", "tid", "cshipcode", "pubts" } };
                orders.Rows.Add("106", "2841726354019919", "FH2405210006", "p");
                System.Data.DataTable printed = null;
                var seen = new System.Collections.Generic.List<string>();
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                using (var f = new FrmPackageModify(orders))
                {
                    // 追加打印：包裹数改成 2 后直接点打印，打印取所选订单的副本
                    f.additionalPackageInfoHandleEvent += (dt, ids) => printed = new FrmCaiNiaoPrint(dt).DtPrint;
                    f.Show();
                    // DoEvents lets the grid bind and create its rows before a cell is chosen.
                    Application.DoEvents();
                    var grid = Ctl(f, "gridControl1").Controls.OfType<DataGridView>().Single();
                    // The editable cell is located by its bound column name, not by position.
                    grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.DataPropertyName == "addpackagecount");
                    grid.BeginEdit(true);
                    // OK is clicked while the edit is still open, and the typed 2 must still reach
                    // the print job.
                    grid.EditingControl.Text = "2";
                    ((Button)Ctl(f, "btnOK")).PerformClick();
                }
                // The flow completed without raising any message box.
                Assert.Empty(seen);
                Assert.Equal("2", printed.Rows[0]["addpackagecount"].ToString());
            }
        }
    }

    /// <summary>Sorting inspection and the web-page window, against a local server.</summary>
    [Collection("HttpHelper")]
    public class SortingAndWebPageTests
    {
        [Fact]
        public void SortedOrderHasItsPickDataClearedAndTheResultShownByShipCode()
        {
            using (var s = new LocalServer())
            using (var f = new FrmInspectionSorting())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // The scanned code maps to order 11, whose detail gives ship code FH11.
                s.Replies["/billoperation/getExamOrder"] = "[\"11\"]";
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{\"id\":\"11\",\"tid\":\"T11\",\"cshipcode\":\"FH11\"}}";
                // The clear reply reports success per order, keyed by ship code FH11, which the
                // form matches back to its row.
                s.Replies["/billoperation/SortingInspectionCleacPickMsg"] = "{\"code\":200,\"message\":\"清除成功1单，失败0单\",\"data\":{\"successList\":[{\"result\":\"true\",\"msg\":\"已清除拣货数据\",\"id\":\"FH11\"}],\"errorList\":[]}}";
                f.Show();
                var scan = f.GetType().GetField("txtScan", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f) as TextBox;
                scan.Text = "YT11";
                f.GetType().GetMethod("txtScan_KeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, new KeyPressEventArgs('\r') });
                Assert.Contains("\"id\":\"YT11\"", s.Requests["/billoperation/getExamOrder"]);
                f.GetType().GetMethod("btnClear_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, EventArgs.Empty });
                // The clear request sends the order ids the scan found.
                Assert.Contains("[\"11\"]", s.Requests["/billoperation/SortingInspectionCleacPickMsg"]);
                var rows = (System.Data.DataTable)f.GetType().GetField("dtHeadData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                // The server's result message lands in the row's result column.
                Assert.Equal("已清除拣货数据", rows.Rows[0]["result"]);
            }
        }

        [Fact]
        public void WebEntryShowsTheServerPageFetchedWithTheToken()
        {
            using (var s = new LocalServer())
            {
                // The page reply is plain HTML, and the window shows only its text.
                s.Replies["/meta/voucherlist/ec_exchangeinfo_wms"] = "<html><head><title>WMS</title></head><body><h3>交换信息</h3><p>待传输 5</p></body></html>";
                // The URL already carries the token in its query string.
                using (var f = new SelsaRo.U8.OrderCenter.WS.FrmWeb("WMS交换信息", s.Url + "/meta/voucherlist/ec_exchangeinfo_wms?token=T1", 0, 0))
                {
                    f.Show();
                    // The recorded request includes the query, which shows the token reached the
                    // server.
                    Assert.Contains("token=T1", s.Requests["/meta/voucherlist/ec_exchangeinfo_wms"]);
                    TextBox page = null;
                    // The last TextBox among the form's top-level controls is taken as the page
                    // view.
                    foreach (Control c in f.Controls) page = c as TextBox ?? page;
                    // Title, heading and paragraph texts are joined by CRLF, with the tags
                    // dropped.
                    Assert.Equal("WMS\r\n交换信息\r\n待传输 5", page.Text);
                }
            }
        }
    }

    /// <summary>Cloud printing when no print client answers at the address set for it.</summary>
    [Collection("StartupPath")]
    public class PrintClientTests
    {
        [Fact]
        public void PrintClientNotRunningStopsPrinting()
        {
            // A loopback address on which the test expects no print client to be listening.
            PrintController.PrintIP = "127.0.0.9";
            try
            {
                var e = Assert.ThrowsAny<Exception>(() => CloudController.PrintInit(EnumExpressPrint.CaiNiao));
                // The error names the ws URL built from the address and port 13528.
                Assert.Contains("无法连接打印组件：ws://127.0.0.9:13528", e.Message);
            }
            finally
            {
                // PrintIP.txt in the startup folder is deleted whatever the outcome, so the
                // address set above doesn't carry over to other tests.
                File.Delete(Path.Combine(Application.StartupPath, "PrintIP.txt"));
            }
        }
    }
}
