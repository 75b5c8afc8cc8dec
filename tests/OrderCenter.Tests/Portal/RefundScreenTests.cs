/*
 * Drives FrmRefundList against a LocalServer by calling its private handlers through reflection,
 * then checks two things: the bodies posted to /billoperation/doaction and the message-box texts
 * the list shows. Every test points the static HttpHelper.URL at its own server, so the class
 * joins the "HttpHelper" xUnit collection, which keeps it from running in parallel with other
 * users of that static. List builds a form over a hand-made table of ticked rows, and Click fires
 * a toolbar button by name while modal forms are dismissed. Reply shapes the batch result that the
 * list turns into a message. Within a test, replies are set before the call that reads them, and
 * request bodies are read after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.EBFilter;
using SelsaRo.U8.OrderCenter.Portal;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The refund lists: the refund card's save through the handler the list hangs on the card, and the list buttons over the ticked rows.</summary>
    [Collection("HttpHelper")]
    public class RefundScreenTests
    {
        /// <summary>
        /// Instance members of either visibility, because the handlers and grid fields reached
        /// below are not public; static members are not matched by these flags.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Until disposed, answers the message boxes with OK and collects their texts in seen.</summary>
        static Timer Boxes(List<string> seen)
        {
            // The IsMessageBox predicate limits the closing to message boxes, so any other modal
            // form stays open.
            return ModalForms.Close(seen, ModalForms.IsMessageBox);
        }

        [Fact]
        public void RefundCardSaveAcceptedByTheServerIsKept()
        {
            // The save handler runs on an uninitialized FrmRefundList: GetUninitializedObject
            // skips the constructor, so no grid or view is built, and the handler works only from
            // its argument and from statics.
            using (var s = new LocalServer())
            {
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"操作成功\",\"data\":\"插入-1-条-更新-0-条\"}";
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Gives id 301, the id carried in the card JSON passed below, an entry in this
                // static map.
                ConstClass.refundModifySavePubts = new Dictionary<string, string> { { "301", "ts1" } };
                // Cleared first, so the assert after the call shows that the accepted save set it.
                PubFuncYH.brefundsave = false;
                object list = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FrmRefundList));
                var seen = new List<string>();
                using (Boxes(seen))
                    typeof(FrmRefundList).GetMethod("FrmRefund_EventMatchRefundOrderHandleSave", Any).Invoke(list, new object[] { "{\"id\":\"301\",\"reason\":\"改了原因\"}" });
                Assert.True(PubFuncYH.brefundsave);
                // The edited reason must travel inside externalData, and the action name must say
                // it is a modify-save.
                JObject b = OrderListTests.Body(s, "/billoperation/doaction");
                Assert.Equal("refundModifySave", (string)b["action"]);
                Assert.Contains("改了原因", (string)b["externalData"]);
            }
        }

        /// <summary>The body group of each refund list (the list asks the view for its own group).</summary>
        static readonly string RefundBodyView = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[" + string.Join(",", new[] { "ec_refundorder", "ec_refundsource", "ec_refundsourceJD", "ec_refundorderJD", "ec_refundsourceTM" }
            .Select(g => "{\"cGroupCode\":\"" + g + "_body_page_base_data\",\"controls\":[{\"cName\":\"citemcode\",\"cFieldName\":\"citemcode\",\"cItemName\":\"citemcode\",\"cCaption\":\"商品编码\",\"cShowCaption\":\"商品编码\",\"iOrder\":\"10\",\"iColWidth\":\"100\",\"bShowIt\":\"true\",\"bHidden\":\"false\",\"bMustSelect\":\"false\",\"bNeedSum\":\"false\",\"bEnum\":\"false\",\"cEnumString\":\"\",\"cControlType\":\"Input\",\"bCanModify\":\"false\",\"iFieldType\":\"1\"}]}")) + "]}}}}";

        /// <summary>The doaction reply of a batch action: one result, with its failures.</summary>
        static string Reply(string name, int ok, string error = "")
        {
            // An empty error gives code "200" and failCount "0"; any error gives "999" and
            // failCount "1". For example, Reply("动作", 2) yields code 200, failCount 0,
            // successCount 2 and no exceptionMsg.
            var r = new JObject(new JProperty("code", error == "" ? "200" : "999"), new JProperty("actionName", name), new JProperty("isShowMsg", true),
                new JProperty("failCount", error == "" ? "0" : "1"), new JProperty("successCount", ok.ToString()), new JProperty("exceptionMsg", error));
            // The result array is serialized to a string and placed in "message", so the list
            // receives JSON nested as text inside the outer reply.
            return new JObject(new JProperty("code", 200), new JProperty("message", new JArray(r).ToString())).ToString();
        }

        /// <summary>A refund list of this card type holding these ticked rows (id, pubts, selcol, shop_id).</summary>
        static FrmRefundList List(LocalServer s, enumCardType card, params string[] ids)
        {
            // Every refund list is served the same view, which has one body group per refund card
            // type, so whichever group a list asks for is present.
            s.Replies["/bill/getview"] = RefundBodyView;
            s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
            // A doaction reply that the caller set before building the list is kept; only a
            // missing one gets this neutral default.
            if (!s.Replies.ContainsKey("/billoperation/doaction")) s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"0\"}";
            // Removes saved refund body layouts under SelectFieldInfo, so the list takes its
            // columns from the view above rather than from files an earlier test wrote.
            string dir = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.StartupPath, "SelectFieldInfo")).FullName;
            foreach (string f in System.IO.Directory.GetFiles(dir, "ec_refund*_body_page_base_data*")) System.IO.File.Delete(f);
            var frm = new FrmRefundList(card);
            // 下方明细面板收起：刷新后不取焦点行的表体和日志
            typeof(FrmListBase).GetField("falg", Any).SetValue(frm, false);
            // Each row gets pubts "ts" + id, selcol "1" (ticked) and shop 1001; id "312" therefore
            // carries pubts "ts312", which the button test reads back from partParam.
            var table = new DataTable();
            foreach (string c in new[] { "id", "pubts", "selcol", "shop_id" }) table.Columns.Add(c);
            foreach (string id in ids) table.Rows.Add(id, "ts" + id, "1", "1001");
            ((DevExpress.XtraGrid.GridControl)typeof(FrmListBase).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
            // Lets pending window messages from binding the grid run before the form is handed to
            // the test.
            Application.DoEvents();
            return frm;
        }

        /// <summary>Clicks the list's toolbar button of this name; returns the texts of the message boxes it showed.</summary>
        static string Click(FrmRefundList frm, string button, Func<Form, bool> close = null)
        {
            var seen = new List<string>();
            // Without a predicate, any modal form is closed; its text is added to seen.
            using (ModalForms.Close(seen, close ?? (f => f.Modal), true))
            {
                // The sender is null, and the button is a fresh BarButtonItem known only by its
                // Name, so the handler must pick its branch from that name alone.
                typeof(FrmRefundList).GetMethod("RibbonControl_ItemCommonClick", Any).Invoke(frm, new object[] { null, new DevExpress.XtraBars.ItemClickEventArgs(new DevExpress.XtraBars.BarButtonItem { Name = button }) });
                Application.DoEvents();
            }
            // Texts of all boxes the click raised, joined with newlines, so one Contains can check
            // any of them.
            return string.Join("\n", seen);
        }

        [Fact]
        public void RefundOrderButtonsPostTheirActionForTheTickedRowsAndShowTheResult()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Two ticked rows, 311 and 312, so each action must send both ids.
                FrmRefundList frm = List(s, enumCardType.refundorder, "311", "312");
                // Each pair maps a toolbar button name to the action name the list must post.
                foreach (var b in new[] { new[] { "approve", "RefundOrderAuditing" }, new[] { "unapprove", "RefundOrderUnAuditing" }, new[] { "inbound", "refundConfirmInbound" },
                    new[] { "uninbound", "refundUnInbound" }, new[] { "refundorderclose", "refundclose" }, new[] { "refundorderope", "refundopen" }, new[] { "deleterefund", "refunddelete" } })
                {
                    // Reset before every click, so each button is judged against a fresh
                    // two-success reply.
                    s.Replies["/billoperation/doaction"] = Reply("动作", 2);
                    Assert.Contains("动作2张成功", Click(frm, b[0]));
                    JObject body = OrderListTests.Body(s, "/billoperation/doaction");
                    // Every refund order action posts under billnum ec_refund, with the ticked ids
                    // joined by commas in row order.
                    Assert.Equal(new[] { "ec_refund", b[1], "311,312" }, new[] { (string)body["billnum"], (string)body["action"], (string)body["ids"] });
                    // partParam maps each id to its row's pubts.
                    Assert.Equal("ts312", (string)body["partParam"]["312"]);
                }
                // 服务端拒绝的单据连同原因提示
                s.Replies["/billoperation/doaction"] = Reply("确认入库", 1, "单据TH2：单据未审核");
                // When the reply has a failure, the message box includes the server's exceptionMsg
                // text.
                Assert.Contains("单据TH2：单据未审核", Click(frm, "inbound"));
            }
        }

        [Fact]
        public void WaitDialogEndsWhenTheLoadFinishedBeforeItShowed()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                FrmRefundList frm = List(s, enumCardType.refundorder, "311");
                // Reading Handle creates the window handle, which cross-thread calls on the form
                // need before another thread closes the wait dialog.
                IntPtr handle = frm.Handle;
                // 列表数据在等待框弹出前就已取回：加载线程先关等待框
                var load = new System.Threading.Thread(() => frm.CloseWaitDailog(true));
                load.Start();
                // Gives the load thread time to finish closing before the dialog is asked to show.
                System.Threading.Thread.Sleep(300);
                var stuck = new List<string>();
                DateTime start = DateTime.Now;
                // A FrmWaitNew is closed, and recorded in stuck, only if it is still open three
                // seconds after the start; ShowWaitDialog returning sooner leaves stuck empty.
                using (ModalForms.Close(stuck, f => f.GetType().Name == "FrmWaitNew" && DateTime.Now - start > TimeSpan.FromSeconds(3), true))
                    frm.ShowWaitDialog(true);
                Assert.Empty(stuck);
            }
        }

        [Fact]
        public void JdAndTmallSourceConversionsPostToTheirPlatformBills()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Set before List, whose ContainsKey check keeps this reply instead of writing its
                // default.
                s.Replies["/billoperation/doaction"] = Reply("转换", 1);
                FrmRefundList jd = List(s, enumCardType.refundsourceJD, "321");
                // 下方明细按京东售后原单自己的表体栏目显示
                var lines = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(SelsaRo.U8.OrderCenter.Portal.OrderBase.XtraOrderBase).GetField("grvBody", Any).GetValue(typeof(FrmListBase).GetField("_uOrderBase", Any).GetValue(jd));
                // The caption comes from the served view's body group, not from a saved layout
                // file.
                Assert.Equal("商品编码", lines.Columns["citemcode"].Caption);
                Assert.Contains("转换1张成功", Click(jd, "refundmatchjd"));
                JObject b = OrderListTests.Body(s, "/billoperation/doaction");
                // JD source matching posts billnum ec_jdrefund with action sourcematch.
                Assert.Equal(new[] { "ec_jdrefund", "sourcematch", "321" }, new[] { (string)b["billnum"], (string)b["action"], (string)b["ids"] });
                // A TMexchange list's refundmatchtm button posts under its own Tmall bill,
                // ec_refundsourceTMlist, with action convert.
                Assert.Contains("转换1张成功", Click(List(s, enumCardType.TMexchange, "341"), "refundmatchtm"));
                b = OrderListTests.Body(s, "/billoperation/doaction");
                Assert.Equal(new[] { "ec_refundsourceTMlist", "convert", "341" }, new[] { (string)b["billnum"], (string)b["action"], (string)b["ids"] });
                // 没勾选时不发请求
                Assert.Contains("请勾选数据再进行操作", Click(List(s, enumCardType.TMexchange), "refundmatchtm"));
            }
        }

        [Fact]
        public void BatchWarehouseAndBatchAddByTradeNumberPostTheDialogValues()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                FrmRefundList frm = List(s, enumCardType.refundorder, "311");
                s.Replies["/billoperation/doaction"] = Reply("批量修改", 1);
                var seen = new List<string>();
                using (ModalForms.Close(seen, f => f.Modal))
                {
                    // The handler receives the batch dialog's values directly: warehouse 02 for
                    // shop 1001, applied to ticked row 311.
                    typeof(FrmRefundList).GetMethod("Frmrefundbatch_eventFrmRefundBatchUpdate", Any).Invoke(frm, new object[] { new Dictionary<string, object> { { "iWarehouseId", "02" }, { "shopIds", "1001" } } });
                    Application.DoEvents();
                }
                Assert.Contains("批量修改1张成功", string.Join("", seen));
                JObject b = OrderListTests.Body(s, "/billoperation/doaction");
                // The action is refundBatchUpdateWarehouse, the ids are the ticked rows, and the
                // chosen warehouse goes in externalData.
                Assert.Equal(new[] { "refundBatchUpdateWarehouse", "311", "02" }, new[] { (string)b["action"], (string)b["ids"], (string)b["externalData"]["iWarehouseId"] });

                // One success and one failure, so the shown text must carry the failure reason.
                s.Replies["/billoperation/doaction"] = Reply("批量生成退货入库单", 1, "单据T9不存在或已被删除");
                using (ModalForms.Close(seen, f => f.Modal))
                {
                    // The trade numbers passed in, "T1,T9", are posted unchanged as ids.
                    typeof(FrmRefundList).GetMethod("FrmAddRef_excuteRefundBatchAddRefEvent", Any).Invoke(frm, new object[] { "T1,T9", new Dictionary<string, object>() });
                    Application.DoEvents();
                }
                Assert.Contains("单据T9不存在或已被删除", string.Join("", seen));
                b = OrderListTests.Body(s, "/billoperation/doaction");
                Assert.Equal(new[] { "RefundOrderBatchAddByTid", "T1,T9" }, new[] { (string)b["action"], (string)b["ids"] });
            }
        }

        [Fact]
        public void BatchEditOfRefundOrdersSendsTheTickedIdsWithTheChange()
        {
            // Prepares the portal's config files before the batch-modify dialog reads its
            // templates.
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            // Writes one custom field each into the head and body audit templates, so the
            // batch-modify dialog has field lists to build from.
            foreach (var t in new[] { "voucherHeadTemplate_ec_tradeorder_audit", "voucherBodyTemplate_ec_tradeorder_audit" })
            {
                var dt = new DataTable(t);
                foreach (var c in new[] { "fieldname", "fieldtype", "refertype", "formatdata", "cardformula1" }) dt.Columns.Add(c);
                dt.Rows.Add(t.StartsWith("voucherHead") ? "tradeOrderCustomItem1" : "tradeOrderDetailCustomItem1", "1", "0", "", "自定义项1");
                PubFuncFlt.WriteXml(t, PubFuncFlt.Path, dt);
            }
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                FrmRefundList frm = List(s, enumCardType.refundorder, "311", "312");
                // A fresh helper and _oriUrl point the legacy batch request at the local server.
                frm.helper = new SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper();
                typeof(FrmListBase).GetField("_oriUrl", Any).SetValue(frm, s.Url);
                // This endpoint answers with a quoted base64 string of JSON, whose code 1 and data
                // "success" are meant to be read as a successful batch modify.
                s.Replies["/trade/BatchModifyRefund"] = "\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"code\":1,\"msg\":\"\",\"data\":\"success\"}")) + "\"";
                // 批改窗口里设表体字段备注后确定，提示框记下文字后关掉
                var fill = new Timer { Interval = 100 };
                // Every 100 ms, looks for a visible batch-modify window not yet marked bClose and
                // fills it in.
                fill.Tick += (o, e) =>
                {
                    foreach (frmBatchModify bm in Application.OpenForms.OfType<frmBatchModify>().Where(f => f.Visible && !f.bClose).ToList())
                    {
                        try
                        {
                            var cell = (BatchModifyCell)typeof(frmBatchModify).GetField("batchModifyCell4", Any).GetValue(bm);
                            var cmb = cell.Controls.OfType<DevExpress.XtraEditors.ImageComboBoxEdit>().Single();
                            // Selects the combo item whose value is "remark", the body field being
                            // changed.
                            cmb.SelectedIndex = cmb.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().ToList().FindIndex(i => (string)i.Value == "remark");
                            ((DevExpress.XtraEditors.BaseEdit)cell.mCell.Ctrl1).EditValue = "R1";
                            ((DevExpress.XtraEditors.SimpleButton)typeof(frmBatchModify).GetField("btnOk", Any).GetValue(bm)).PerformClick();
                        }
                        finally
                        {
                            // 出错时也关掉窗口，测试不会停在对话框上
                            if (bm.Visible) bm.Close();
                        }
                    }
                };
                fill.Start();
                string shown;
                using (fill)
                    shown = Click(frm, "modify", f => f.Modal && !(f is frmBatchModify));
                // The posted body is AES-encrypted JSON; AESHelper decrypts it so the change and
                // the ids can be checked.
                JObject b = JObject.Parse(AESHelper.AESDecrypt((string)JObject.Parse(s.Requests["/trade/BatchModifyRefund"])["body"]));
                Assert.Contains("R1", (string)b["UpdateStr"]);
                // The ticked ids travel as the keys of AutoidUtfsDic, in row order.
                Assert.Equal(new[] { "311", "312" }, ((JObject)b["AutoidUtfsDic"]).Properties().Select(p => p.Name));
                Assert.Contains("批改成功", shown);
            }
        }
    }
}
