/*
 * Runs the order list's hold and unapprove commands and the order card form with no user, reaching
 * private members through reflection and using a local server where a request is made. The list
 * tests put a one-row table into FrmMain's listTable and grid, invoke the command, and read the
 * logged doaction body. The Dialogs timer answers the reason dialogs, closes message boxes and
 * records what it saw. The card tests build head and body DataTables, pass them to the card's
 * EBControl with SetVoucherDataInfo, and then call the card's private load, save-check or close
 * methods. Each test checks the resulting state, messages and values. Timers tick from the message
 * loop of whatever modal window is showing, so each timer is started before the call that blocks.
 */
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
using SelsaRo.U8.OrderCenter.VoucherControl;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The order list's hold command with its reason dialog, and the order card's edit state by the card it opens from.</summary>
    [Collection("StartupPath")]
    public class OrderCardTests
    {
        /// <summary>
        /// Instance members of any visibility; used for every private field and method these tests
        /// reach.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Until disposed, answers the hold-reason dialog with its first listed reason, the unapprove dialog with a reason and "clear ship status", and message boxes with OK; their texts go to seen.</summary>
        static Timer Dialogs(List<string> seen)
        {
            // Polls ten times a second; each tick handles every matching form open at that moment.
            var t = new Timer { Interval = 100 };
            // One count per wait form, raised once per tick, so each wait form gets its own delay
            // before it is closed.
            var waits = new Dictionary<Form, int>();
            t.Tick += (o, e) =>
            {
                // Only modal forms are touched, so a non-modal host window such as the one in the
                // product-pick test stays open.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // 等待框：请求在它弹出前就已答复时它不会自己关闭，半秒后再关（让请求的线程先做完）
                    if (f.GetType().Name == "FrmWaitNew")
                    {
                        // The first tick that sees a wait form sets its count to 1; the form is
                        // closed on its sixth tick.
                        waits[f] = waits.ContainsKey(f) ? waits[f] + 1 : 1;
                        if (waits[f] > 5) f.Close();
                        continue;
                    }
                    // Hold-reason dialog: the reasons loaded into its combo box are recorded, the
                    // first one is chosen and OK is pressed.
                    if (f is SelsaRo.U8.OrderCenter.CommonCls.FrmHoldReason)
                    {
                        var cmb = (DevExpress.XtraEditors.ComboBoxEdit)f.GetType().GetField("cmbReason", Any).GetValue(f);
                        // Recorded as 原因: followed by the items joined with "|". The entry is
                        // added before any message box of the same command, which is why the hold
                        // test finds it at seen[0].
                        seen.Add("原因:" + string.Join("|", cmb.Properties.Items.Cast<object>()));
                        // When the list is empty the text is left blank instead of indexing into
                        // an empty list.
                        cmb.Text = cmb.Properties.Items.Count > 0 ? cmb.Properties.Items[0].ToString() : "";
                        ((Button)f.GetType().GetField("btnOK", Any).GetValue(f)).PerformClick();
                        continue;
                    }
                    // Unapprove dialog: a fixed reason is typed and the clear-ship box ticked
                    // before OK. The express box is left untouched and is expected to post "0".
                    if (f is SelsaRo.U8.OrderCenter.CommonCls.FrmUnApproveReason)
                    {
                        ((Control)f.GetType().GetField("txtReason", Any).GetValue(f)).Text = "地址有误";
                        ((DevExpress.XtraEditors.CheckEdit)f.GetType().GetField("chkClearShip", Any).GetValue(f)).Checked = true;
                        ((Button)f.GetType().GetField("btnOK", Any).GetValue(f)).PerformClick();
                        continue;
                    }
                    // Any other modal form is recorded, as its message text for a message box or
                    // its type name otherwise, and then closed. An unexpected window therefore
                    // fails every test that asserts seen is empty.
                    seen.Add(f.GetType().Name == "MessageBoxForm" ? (string)f.GetType().GetField("msgbox_text", Any).GetValue(f) : f.GetType().Name);
                    f.Close();
                }
            };
            // Started here and returned for the caller's using block, whose disposal stops the
            // ticks.
            t.Start();
            return t;
        }

        [Fact]
        public void HoldAsksTheReasonAndPostsItOrShowsTheRefusal()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = OrderListTests.BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                // 同一路径既答原因列表（data）也答挂起结果（message）
                string reasons = "\"data\":\"[{\\\"reason\\\":\\\"地址待确认\\\"}]\"";
                // The message field is a JSON string array of per-action results. Code "200" with
                // successCount 1 is expected to show as 挂起1张成功.
                s.Replies["/billoperation/doaction"] = "{\"code\":200," + reasons + ",\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"挂起\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"1\\\"}]\"}";
                var seen = new List<string>();
                using (Dialogs(seen))
                {
                    // The form is never shown; the command works only on the listTable and grid
                    // data source set below.
                    var frm = new FrmMain(enumCardType.tradeaudit);
                    var table = new DataTable();
                    foreach (string c in new[] { "id", "tid", "pubts", "selcol" }) table.Columns.Add(c);
                    // selcol "1" marks the row as selected; its id and pubts are expected back as
                    // ids and as the partParam entry.
                    table.Rows.Add("102", "T102", "ts102", "1");
                    typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                    ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                    typeof(FrmMain).GetMethod("tradeHold", Any).Invoke(frm, null);
                    // The logged request text is split at '?', and the part before it is parsed as
                    // the JSON body.
                    JObject b = JObject.Parse(s.Requests["/billoperation/doaction"].Split('?')[0]);
                    Assert.Equal("tradehold", (string)b["action"]);
                    Assert.Equal("102", (string)b["ids"]);
                    // partParam maps each selected id to its pubts, here 102 to ts102.
                    Assert.Equal("ts102", (string)b["partParam"]["102"]);
                    Assert.Equal("地址待确认", (string)b["externalData"]["cHoldReason"]);

                    // 已挂起的订单：服务端拒绝，提示其原因
                    s.Replies["/billoperation/doaction"] = "{\"code\":200," + reasons + ",\"message\":\"[{\\\"code\\\":\\\"999\\\",\\\"actionName\\\":\\\"挂起\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"1\\\",\\\"successCount\\\":\\\"0\\\",\\\"exceptionMsg\\\":\\\"单据T102：订单已挂起\\\"}]\"}";
                    // A second hold gets a reply with failCount 1 and an exceptionMsg, which is
                    // expected to reach a message box.
                    typeof(FrmMain).GetMethod("tradeHold", Any).Invoke(frm, null);
                }
                // The first recorded entry is the reason list that the first hold's dialog showed.
                Assert.Equal("原因:地址待确认", seen[0]);
                Assert.Contains(seen, m => m.Contains("挂起1张成功"));
                Assert.Contains(seen, m => m.Contains("订单已挂起"));
            }
        }

        [Fact]
        public void UnapprovePostsTheReasonAndClearFlagsOfTheDialog()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = OrderListTests.BodyView;
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"弃审\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"1\\\"}]\"}";
                var seen = new List<string>();
                using (Dialogs(seen))
                {
                    // Opened from the tradefin card on a row that is business-audited ("1"), not
                    // finance-audited and not held, the state the unapprove command is run on
                    // here.
                    var frm = new FrmMain(enumCardType.tradefin);
                    var table = new DataTable();
                    foreach (string c in new[] { "id", "tid", "pubts", "selcol", "isbizaudited", "isfinaudited", "isHold" }) table.Columns.Add(c);
                    table.Rows.Add("105", "T105", "ts105", "1", "1", "0", "0");
                    typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
                    ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
                    typeof(FrmMain).GetMethod("tradeUnApprove", Any).Invoke(frm, null);
                }
                // Read after the dialogs timer is gone, since the post is made inside
                // tradeUnApprove.
                JObject b = JObject.Parse(s.Requests["/billoperation/doaction"].Split('?')[0]);
                Assert.Equal("unapprove", (string)b["action"]);
                Assert.Equal("ts105", (string)b["partParam"]["105"]);
                Assert.Equal("地址有误", (string)b["externalData"]["cUnApproveReason"]);
                Assert.Equal("1", (string)b["externalData"]["bClearShipStatus"]);
                Assert.Equal("0", (string)b["externalData"]["bClearExpressStatus"]);
            }
        }

        /// <summary>Loads an order card opened from the given list card on a head row with these hold and audit flags; returns its state.</summary>
        static EBVoucherState Open(enumCardType card, string isHold, string isbizaudited)
        {
            // The status is fixed to unapprove and not closed, so only the hold and business-audit
            // flags vary between calls.
            var head = new DataTable();
            foreach (string c in new[] { "tid", "isHold", "isbizaudited", "sys_Status", "isClosed" }) head.Columns.Add(c);
            head.Rows.Add("T1", isHold, isbizaudited, "unapprove", "0");
            var body = new DataTable();
            body.Columns.Add("product_code");
            var v = new FrmVoucher();
            // The same tables go into the form's fields and into its control, so both hold the
            // same rows.
            typeof(FrmVoucher).GetField("dtHeadData", Any).SetValue(v, head);
            typeof(FrmVoucher).GetField("dtBodyData", Any).SetValue(v, body);
            var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
            ctrl.SetVoucherDataInfo(head, body, null, null);
            // The list card the order card is opened from; with the two flags it is the only input
            // that varies.
            v.cardType = card;
            var seen = new List<string>();
            // 用户的单据权限：空列表（无额外权限）
            List<string> codes = PubFuncYH.authCodeList;
            // The shared static permission list is swapped for an empty one and restored in
            // finally, even if load throws, so other tests see their own list again.
            PubFuncYH.authCodeList = new List<string>();
            try
            {
                using (Dialogs(seen))
                    typeof(FrmVoucher).GetMethod("FrmVoucher_Load", Any).Invoke(v, new object[] { null, EventArgs.Empty });
            }
            finally
            {
                PubFuncYH.authCodeList = codes;
            }
            // Load must finish without any dialog or message box; anything the timer closed would
            // be listed here.
            Assert.Empty(seen);
            return ctrl.CurState;
        }

        [Fact]
        public void OrderCardFromTheOrderListsOpensEditableUnlessHeldOrAudited()
        {
            // Opened from tradeaudit or tradelist with both flags "0", the card is Edit. When
            // held, or audited when opened from tradeprint, it is Browse.
            Assert.Equal(EBVoucherState.Edit, Open(enumCardType.tradeaudit, "0", "0"));
            Assert.Equal(EBVoucherState.Edit, Open(enumCardType.tradelist, "0", "0"));
            Assert.Equal(EBVoucherState.Browse, Open(enumCardType.tradeaudit, "1", "0"));
            Assert.Equal(EBVoucherState.Browse, Open(enumCardType.tradeprint, "0", "1"));
        }

        /// <summary>Runs the order card's save check on a modified order with the head and body fields the order server returns.</summary>
        static bool SaveCheck(string department, List<string> seen)
        {
            // Head and body shaped like an order the server returns. The department is the only
            // value the callers vary.
            var head = new DataTable();
            foreach (string c in new[] { "tid", "cShopID", "created", "receiver_name", "receiver_mobile", "isInvoice", "cShipMode", "department", "customer_name", "payment", "post_fee" }) head.Columns.Add(c);
            head.Rows.Add("T111", "1002", "2024-05-23 08:05:51", "赵一鸣", "18657198820", "0", "企业发货", department, "线上零售客户", "297", "0");
            var body = new DataTable();
            foreach (string c in new[] { "product_code", "num", "payment", "total_fee", "post_fee", "discount_fee", "isGift", "goodtype" }) body.Columns.Add(c);
            body.Rows.Add("KT-202", "1", "199", "199", "0", "0", "0", "0");
            // A gift line: isGift "1", goodtype "1", payment 0.
            body.Rows.Add("GF-900", "1", "0", "0", "0", "0", "1", "1");
            var v = new FrmVoucher();
            // 模板：没有自定义项
            foreach (string t in new[] { "dtHeadTemplate", "dtBodyTemplate" })
                typeof(FrmVoucher).GetField(t, Any).SetValue(v, new DataTable { Columns = { "fieldname", "cardformula1", "isnull" } });
            // No templates with custom items are set, so the check sees only the fixed fields.
            var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
            ctrl.SetVoucherDataInfo(head, body, null, null);
            using (Dialogs(seen))
                return (bool)typeof(FrmVoucher).GetMethod("SaveCheck", Any).Invoke(v, null);
        }

        [Fact]
        public void ModifiedOrderPassesTheSaveCheckOrAsksForTheDepartment()
        {
            var seen = new List<string>();
            // A filled department passes with no message. The empty one returns false with 部门不能为空,
            // and seen is shared, so the empty check comes first.
            Assert.True(SaveCheck("电商部", seen));
            Assert.Empty(seen);
            Assert.False(SaveCheck("", seen));
            Assert.Contains(seen, m => m.Contains("部门不能为空"));
        }

        [Fact]
        public void FreightOfSeveralGoodsLinesIsAllTakenOffTheHead()
        {
            var head = new DataTable();
            foreach (string c in new[] { "tid", "cShopID", "created", "receiver_name", "receiver_mobile", "isInvoice", "cShipMode", "department", "customer_name", "payment", "post_fee" }) head.Columns.Add(c);
            // Head payment 220 and post_fee 20. Each body line has payment 110, made of total_fee
            // 100 plus post_fee 10.
            head.Rows.Add("T112", "1002", "2024-05-23 08:05:51", "赵一鸣", "18657198820", "0", "企业发货", "电商部", "线上零售客户", "220", "20");
            var body = new DataTable();
            foreach (string c in new[] { "product_code", "num", "payment", "total_fee", "post_fee", "discount_fee", "isGift", "goodtype" }) body.Columns.Add(c);
            body.Rows.Add("KT-202", "1", "110", "100", "10", "0", "0", "0");
            body.Rows.Add("KT-201", "1", "110", "100", "10", "0", "0", "0");
            var v = new FrmVoucher();
            foreach (string t in new[] { "dtHeadTemplate", "dtBodyTemplate" })
                typeof(FrmVoucher).GetField(t, Any).SetValue(v, new DataTable { Columns = { "fieldname", "cardformula1", "isnull" } });
            var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
            ctrl.SetVoucherDataInfo(head, body, null, null);
            var seen = new List<string>();
            using (Dialogs(seen))
                Assert.False((bool)typeof(FrmVoucher).GetMethod("SaveCheck", Any).Invoke(v, null));
            // The check refuses freight on ordinary goods lines and returns false.
            Assert.Contains(seen, m => m.Contains("普通商品行不能录入运费信息"));
            // Both lines' freight, 10 + 10, is taken off the head: post_fee goes from 20 to 0.00
            // and payment from 220 to 200.00.
            Assert.Equal("0.00", ctrl.GetHeadValue("post_fee"));
            Assert.Equal("200.00", ctrl.GetHeadValue("payment"));
        }

        [Fact]
        public void ClosingWithASaveThatFailsKeepsTheCardOpen()
        {
            var head = new DataTable { Columns = { "tid", "created", "department" } };
            head.Rows.Add("T113", "2024-05-23 08:05:51", "电商部");
            var body = new DataTable { Columns = { "product_code" } };
            body.Rows.Add("KT-202");
            // bHasAuth is set so the close path reaches the save prompt.
            var v = new FrmVoucher { bHasAuth = true };
            var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
            ctrl.SetVoucherDataInfo(head, body, null, null);
            // 用户清空了部门，关闭时答"是"保存，保存检查不过
            head.Rows[0]["department"] = "";
            var seen = new List<string>();
            // Each message box is recorded, then Yes is clicked when the box has that button, and
            // any other box is closed.
            var t = new Timer { Interval = 100 };
            t.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(ModalForms.IsMessageBox).ToList())
                {
                    seen.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                    // The button is found by its text "Yes".
                    Button yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Yes");
                    if (yes != null) yes.PerformClick(); else f.Close();
                }
            };
            t.Start();
            using (t)
                Assert.False((bool)typeof(FrmVoucher).GetMethod("SaveBeforeClose", Any).Invoke(v, null));
            // Expected order: the save prompt first, then the department message from the save
            // check.
            Assert.Equal(new[] { "是否保存当前单据？", "部门不能为空！" }, seen);
        }

        [Fact]
        public void NewOrderTakesTheShopFromTheHeaderPickerAndPostsTradeAddOne()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"订单新增\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"1\\\"}]\"}";
                var head = new DataTable();
                foreach (string c in new[] { "tid", "cShopID", "created", "receiver_name", "receiver_mobile", "isInvoice", "cShipMode", "payment", "post_fee", "cShopName" }) head.Columns.Add(c);
                // cShopID and cShopName start empty, so the first save has no shop.
                head.Rows.Add("XS1", "", "2024-06-01 10:00:00", "李四", "13900000000", "0", "EnterpriseDeliver", "177.00", "0", "");
                var body = new DataTable();
                foreach (string c in new[] { "product_code", "num", "price", "payment", "total_fee", "post_fee", "isGift", "goodtype" }) body.Columns.Add(c);
                body.Rows.Add("BD-002", "3", "59", "177.00", "177.00", "0", "0", "0");
                var v = new FrmVoucher { bAdd = true, Action = "tradeaddone" };
                // 模板：表头只有店铺参照栏目（带回店铺名称），没有自定义项
                var headTemplate = new DataTable { Columns = { "fieldname", "showit", "refid", "refertype", "cardformula1", "isnull", "cRefretId" } };
                // cRefretId maps head fields to reference columns: cShopID from shop_id and
                // cShopName from shop_name.
                headTemplate.Rows.Add("cShopID", "true", "ec_allshopref", "1", "", "", "{\"cShopID\":\"shop_id\",\"cShopName\":\"shop_name\"}");
                typeof(FrmVoucher).GetField("dtHeadTemplate", Any).SetValue(v, headTemplate);
                typeof(FrmVoucher).GetField("dtBodyTemplate", Any).SetValue(v, new DataTable { Columns = { "fieldname", "cardformula1", "isnull" } });
                var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
                // The template is set, then the data, and ShowVoucher builds the head cells; the
                // Single below needs exactly one, coming from the one template row.
                ctrl.SetVoucherTemplateInfo(null, headTemplate, null, null, null);
                ctrl.SetVoucherDataInfo(head, body, null, null);
                ctrl.ShowVoucher(false);
                string json = null, action = null;
                // The save event hands out the order JSON and the action; they are kept and posted
                // further down.
                v.eventSaveJson += (j, closed, id, pubts, page, a) => { json = j; action = a; };
                var seen = new List<string>();
                // 未选店铺：表头检查拦下，不保存
                using (Dialogs(seen))
                    v.SaveVoucherClosePage();
                // No shop: the head check stops the save before the event fires.
                Assert.Null(json);
                Assert.Contains(seen, m => m.Contains("店铺、交易编号、发货模式、需要发票"));

                // 店铺参照窗口选定京东店后确定
                var cell = ((System.Collections.IEnumerable)typeof(EBControl).GetField("m_headCells", Any).GetValue(ctrl)).Cast<HeadCell>().Single();
                var shops = new DataTable { Columns = { "shop_id", "shop_name" } };
                shops.Rows.Add("1002", "优品家居京东自营店");
                typeof(SelsaRo.U8.OrderCenter.RefCtrl.PopRefCtrl).GetMethod("FrmPop_eventFrmReferOKClicked", Any)
                    .Invoke(cell.ctrlFieldValue, new object[] { "ec_allshopref", "shop_id", "shop_id", "shop_name", shops });
                seen.Clear();
                using (Dialogs(seen))
                    v.SaveVoucherClosePage();
                Assert.Empty(seen);
                Assert.Equal("tradeaddone", action);
                // The captured JSON is posted through CommonActionHttp, and the doaction body is
                // expected to carry it in externalData.
                var post = new SelsaRo.U8.OrderCenter.Portal.CommonMethod.CommonActionHttp();
                post.RequestHttpTradeAdd(action, json, null);
                JObject b = JObject.Parse(s.Requests["/billoperation/doaction"].Split('?')[0]);
                Assert.Equal("tradeaddone", (string)b["action"]);
                // externalData is a JSON string: head fields sit at the top level and lines sit
                // under body.
                JObject order = JObject.Parse((string)b["externalData"]);
                Assert.Equal("1002", (string)order["cShopID"]);
                Assert.Equal("优品家居京东自营店", (string)order["cShopName"]);
                Assert.Equal("BD-002", (string)order["body"][0]["product_code"]);
                // The pop-up message text is read from the poster, not from a message box.
                Assert.Contains("订单新增1张成功", post.GetMsgPop());
            }
        }

        static DataTable Skus(params string[] codeAndName)
        {
            // Each argument is "code:name", split at ':' into the code and the name; every row
            // gets price 79.
            var t = new DataTable { Columns = { "citemcode", "citemname", "price" } };
            foreach (string x in codeAndName) t.Rows.Add(x.Split(':')[0], x.Split(':')[1], "79");
            return t;
        }

        [Fact]
        public void ProductsPickedIntoTheLineBeingEditedStayWhenTheUserMovesOn()
        {
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            using (var s = new LocalServer())
            using (var host = new Form())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/query/dealPrice"] = "{\"code\":200,\"data\":\"70\"}";
                var head = new DataTable { Columns = { "cShopID" } };
                head.Rows.Add("1001");
                var body = new DataTable { Columns = { "product_code", "citemname", "price", "num" } };
                // One empty body row, which the first pick fills.
                body.Rows.Add();
                var v = new FrmVoucher { bAdd = true, Action = "tradeaddone" };
                // 模板：商品编码为商品参照（带回名称、单价），数量可录
                var bodyTemplate = new DataTable { Columns = { "fieldname", "showit", "refid", "refertype", "cRefRetId", "canmodify" } };
                // The product code cell is a product reference that fills product_code, citemname
                // and price from the picked row's citemcode, citemname and price.
                bodyTemplate.Rows.Add("product_code", "true", "ec_productskuref", "1", "{\"product_code\":\"citemcode\",\"citemname\":\"citemname\",\"price\":\"price\"}", "true");
                bodyTemplate.Rows.Add("citemname", "true", "", "0", "", "false");
                bodyTemplate.Rows.Add("num", "true", "", "0", "", "true");
                typeof(FrmVoucher).GetField("dtBodyTemplate", Any).SetValue(v, bodyTemplate);
                var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
                ctrl.SetVoucherTemplateInfo(null, new DataTable { Columns = { "fieldname" } }, bodyTemplate, null, null);
                ctrl.SetVoucherDataInfo(head, body, null, null);
                ctrl.ShowVoucher(false);
                // The card is set to Add and its events are wired; the control is then hosted in a
                // shown form and DoEvents runs, so the grid has handles and can enter edit mode.
                ctrl.SetVoucherState(EBVoucherState.Add);
                typeof(FrmVoucher).GetMethod("SetCtrlEvent", Any).Invoke(v, null);
                ctrl.Dock = DockStyle.Fill;
                host.Controls.Add(ctrl);
                host.Show();
                Application.DoEvents();
                // The editable grid is the single DataGridView inside the control's ebgrid.
                var grid = ((Control)typeof(EBControl).GetField("ebgrid", Any).GetValue(ctrl)).Controls.OfType<DataGridView>().Single();
                var seen = new List<string>();
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                {
                    // 空行的商品编码格正在编辑时，用参照选一个商品，再点到数量
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    grid.BeginEdit(true);
                    // Picks into row 0 while its code cell is being edited, then moves to column
                    // 2. Moving ends that edit, and the pick is expected to survive it.
                    v.Frm_eventFrmReferOKClicked("ec_productskuref", false, 0, "product_code", Skus("TW-010:全棉浴巾 70x140"), "");
                    grid.CurrentCell = grid.Rows[0].Cells[2];
                    // 新增一行，同时选两个商品：第二个另起一行
                    ctrl.AddLine();
                    grid.CurrentCell = grid.Rows[1].Cells[0];
                    grid.BeginEdit(true);
                    v.Frm_eventFrmReferOKClicked("ec_productskuref", false, 1, "product_code", Skus("BD-002:纯棉枕套一对", "KT-201:不锈钢保温杯 500ml"), "");
                    grid.CurrentCell = grid.Rows[1].Cells[2];
                }
                Assert.Empty(seen);
                // Three rows in pick order, each with the code and name from the picked rows.
                Assert.Equal(new[] { "TW-010:全棉浴巾 70x140", "BD-002:纯棉枕套一对", "KT-201:不锈钢保温杯 500ml" },
                    body.Rows.Cast<DataRow>().Select(r => r["product_code"] + ":" + r["citemname"]).ToArray());
            }
        }
    }
}
