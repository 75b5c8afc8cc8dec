/*
 * Tests for the refund card and its dialogs, run against a local HTTP server that returns canned
 * replies and records what each endpoint received. `Card` and `NewCard` build a refund card
 * without a window load. They fill the base form's private template and data fields through
 * reflection, then hand the same tables to the card's voucher control. Each test opens message
 * boxes (and, for agree-to-refund, the wait window) inside `ModalForms.Close`, which closes them
 * and collects their text into a list. The assertions then check that list together with the JSON
 * the card raised through its save events or posted to the server. Dialogs that open modally, such
 * as the order reference list, the gift picker and the split window, are handled by a WinForms
 * timer that finds the open form, fills it and confirms it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.Portal.Refund;
using SelsaRo.U8.OrderCenter.VoucherControl;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>A new refund's save; an existing refund in its card: save, agree to refund, gifts, split inbound and the column template.</summary>
    [Collection("HttpHelper")]
    public class RefundCardTests
    {
        /// <summary>
        /// Instance members, public or not, so the helpers can reach private fields and handlers.
        /// Static members are not matched by these flags.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>An audited refund 312 (one return line of 2) opened from the refund list, with the head and body fields the order server returns.</summary>
        static FrmRefundVoucher Card(string department)
        {
            // Columns added by name alone are string columns, so every head value below is text,
            // as the order server sends it.
            var head = new DataTable();
            foreach (string c in new[] { "id", "pubts", "tid", "shop_name", "department", "customer", "refund_type", "refund_phase", "plat", "srctype", "reason", "isAuditing", "inbound_status", "isClosed" }) head.Columns.Add(c);
            // The department is the only value that varies. An empty string is used to reach the
            // card's department check on save. `isAuditing` "1" makes this an audited refund.
            head.Rows.Add("312", "ts312", "2841726354019945", "优品家居天猫旗舰店", department, "天猫零售客户", "退货退款", "aftersale", "1", "1", "改了原因", "1", "0", "0");
            var body = new DataTable();
            foreach (string c in new[] { "id", "citemID", "product_code", "product_name", "num", "enableNum", "actualReturnQuantity", "total_fee", "payment", "refund_phase", "goodtype", "isGift", "exchange_lable", "cTradeLineId", "iWarehouseId", "Warehouse_code", "Warehouse_name", "iWarehouseIdDefault", "isSplit" }) body.Columns.Add(c);
            body.Rows.Add("5030", "502", "BD-002", "纯棉枕套一对", "2", "2", "2", "118", "118", "aftersale", "0", "false", "", "5015", "09", "09", "退货仓", "", "0");
            // `m_autoid` matches the head id "312". The save test looks up the timestamp under
            // this key.
            var v = new FrmRefundVoucher("ec_refundorder") { m_autoid = "312" };
            // 模板：没有自定义项
            foreach (string t in new[] { "dtHeadTemplate", "dtBodyTemplate" })
                typeof(FrmVoucherBase).GetField(t, Any).SetValue(v, new DataTable { Columns = { "fieldname", "cardformula1", "isnull" } });
            // The same DataTable objects go into the base form's fields and into the control, so
            // an edit through either one is seen by the other.
            typeof(FrmVoucherBase).GetField("dtHeadData", Any).SetValue(v, head);
            typeof(FrmVoucherBase).GetField("dtBodyData", Any).SetValue(v, body);
            Ctrl(v).SetVoucherDataInfo(head, body, null, null);
            // 等待框由工作线程经卡片关闭：卡片要有窗口句柄
            Assert.NotEqual(IntPtr.Zero, v.Handle);
            // The card is returned before its load handler has run, so only what was set here is
            // on it.
            return v;
        }

        /// <summary>
        /// The field is looked up on `FrmVoucherBase`, not on the card's own type, because a
        /// private field of a base class is not found through the derived type.
        /// </summary>
        static EBControl Ctrl(FrmRefundVoucher v) { return (EBControl)typeof(FrmVoucherBase).GetField("EBCtrl", Any).GetValue(v); }

        static object Run(object o, string method, params object[] args)
        {
            // The method is looked up on the object's runtime type. Handlers are called with
            // (null, null) or (null, `EventArgs.Empty`) for sender and args. A void method returns
            // null. An overload name would throw `AmbiguousMatchException`, and anything the
            // method throws comes back wrapped in `TargetInvocationException`.
            return o.GetType().GetMethod(method, Any).Invoke(o, args);
        }

        /// <summary>Message boxes, and the wait window the rule request may have finished before it came up.</summary>
        static bool Waits(Form f) { return ModalForms.IsMessageBox(f) || f is FrmWaitNew; }

        /// <summary>The last doaction body the server got.</summary>
        static JObject Action(LocalServer s) { return OrderListTests.Body(s, "/billoperation/doaction"); }

        /// <summary>
        /// Two cards: one with a department saves and hands its JSON out, and one with an empty
        /// department stops at a message and raises nothing.
        /// </summary>
        [Fact]
        public void SaveHandsTheEditedRefundAndItsTimestampToTheListOrAsksForTheDepartment()
        {
            var seen = new List<string>();
            string saved = null;
            Dictionary<string, string> pubts = null;
            using (FrmRefundVoucher v = Card("电商部"))
            {
                // The pubts dictionary is copied inside the handler because after the save it is
                // found empty (see the last assertion of this half). Reading it afterwards would
                // show nothing.
                v.EventMatchRefundOrderHandle += json => { saved = json; pubts = new Dictionary<string, string>(ConstClass.refundModifySavePubts); };
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    Assert.True((bool)Run(v, "SaveVoucher"), string.Join("|", seen));
            }
            // No message box was shown on the successful path.
            Assert.Empty(seen);
            Assert.Equal("改了原因", (string)JObject.Parse(saved)["reason"]);
            // The timestamp from the head row was stored under the refund id while the event ran.
            Assert.Equal("ts312", pubts["312"]);
            Assert.Empty(ConstClass.refundModifySavePubts);

            // `saved` is reset so that the later null check proves the second card raised no
            // event. `seen` is reused as is, since it was asserted empty above.
            saved = null;
            using (FrmRefundVoucher v = Card(""))
            {
                v.EventMatchRefundOrderHandle += json => saved = json;
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    Assert.False((bool)Run(v, "SaveVoucher"));
            }
            Assert.Contains("部门不能为空！", seen);
            Assert.Null(saved);
        }

        /// <summary>The grid cells of the card's lines.</summary>
        static DataGridView Cells(Control c)
        {
            // Depth-first search: returns the control itself if it is a grid, otherwise the first
            // grid found among its children at any depth, or null if there is none.
            return c as DataGridView ?? c.Controls.Cast<Control>().Select(Cells).FirstOrDefault(g => g != null);
        }

        /// <summary>Types a value into a line cell as a user does, leaving the cell editor open.</summary>
        static void Type(DataGridView g, int row, string field, string value)
        {
            // Picks the cell whose column is bound to `field`. `First` throws if the grid has no
            // such bound column.
            g.CurrentCell = g.Rows[row].Cells.Cast<DataGridViewCell>().First(x => x.OwningColumn.DataPropertyName == field);
            // Fails the test if the cell refused to enter edit mode, for example when its column
            // is read-only.
            Assert.True(g.BeginEdit(true));
            // The text sits only in the editing control until the edit is committed, by `EndEdit`
            // or by whatever the card does on save.
            g.EditingControl.Text = value;
        }

        /// <summary>
        /// Checks that a value still in the cell editor is committed before the card builds its
        /// save JSON.
        /// </summary>
        [Fact]
        public void LineQuantityAndAmountStillInTheCellAreSavedWithTheRefund()
        {
            string saved = null;
            using (FrmRefundVoucher v = Card("电商部"))
            {
                // 表体栏目：退货数量、退款金额可改
                var body = new DataTable { Columns = { "fieldname", "carditemname", "showit", "canmodify" } };
                body.Rows.Add("num", "退货数量", "1", "1");
                body.Rows.Add("total_fee", "退款金额", "1", "1");
                Ctrl(v).SetVoucherTemplateInfo(null, null, body, null, null);
                Ctrl(v).ShowVoucher();
                // Edit state, so the grid cells accept input.
                Ctrl(v).SetVoucherState(EBVoucherState.Edit);
                // 窗口加载时挂上的单据事件（退货数量带实收数量）
                typeof(FrmVoucherBase).GetMethod("SetCtrlEvent", Any).Invoke(v, null);
                // 单据控件单独显示（卡片本身不经列表打开）
                using (var host = new Form())
                {
                    // Adding the control to a separate form moves it there. Showing that form
                    // creates the grid's handles so cells can be edited.
                    host.Controls.Add(Ctrl(v));
                    host.Show();
                    DataGridView g = Cells(Ctrl(v));
                    Type(g, 0, "num", "1");
                    // The quantity is committed normally. Only the amount is left uncommitted.
                    g.EndEdit();
                    // 退款金额输入后未离开单元格，就在转退换货单卡片上保存
                    Type(g, 0, "total_fee", "88");
                    v.EventMatchRefundOrderHandle += json => saved = json;
                    var seen = new List<string>();
                    using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                        Run(v, "ItemSaveMatchOnItemClick", null, null);
                    Assert.Empty(seen);
                }
            }
            JObject line = (JObject)JObject.Parse(saved)["body"][0];
            // The committed quantity comes through as typed, "1". The uncommitted amount 88 comes
            // out formatted with two decimals.
            Assert.Equal(new[] { "1", "88.00" }, new[] { (string)line["num"], (string)line["total_fee"] });
        }

        /// <summary>
        /// Loads the card the way the window does, from cached template files and the server's
        /// detail reply, and checks which body cell stays locked.
        /// </summary>
        [Fact]
        public void AuditedRefundOpensWithOnlyTheReceivedQuantityEditableAndSavesIt()
        {
            // 卡片栏目（本地缓存的模板）：表头退款原因，表体退货数量、实收数量，都标为可改
            var files = new[] { "voucherHeadTemplate_", "voucherBodyTemplate_", "voucherModelHeadTemplate_", "voucherModelBodyTemplate_" }
                .Select(t => System.IO.Path.Combine(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.StartupPath, "SelectFieldInfo")).FullName, t + "ec_refundorder.xml")).ToList();
            // Writes four cached template files into `SelectFieldInfo` under the startup folder.
            // They are deleted again in the `finally` block.
            foreach (string file in files)
            {
                var dt = new DataTable("t") { Columns = { "fieldname", "carditemname", "showit", "canmodify", "cardformula1", "isnull" } };
                // Both the head and model-head file names contain "Head", so they get the reason
                // field. The two body files get the quantity and received quantity.
                foreach (string f in file.Contains("Head") ? new[] { "reason" } : new[] { "num", "actualReturnQuantity" }) dt.Rows.Add(f, f, "1", "1", "", "");
                // The schema is written with the data so that reading the file back restores the
                // same columns.
                dt.WriteXml(file, XmlWriteMode.WriteSchema);
            }
            string saved = null;
            var seen = new List<string>();
            // `bAdmin` is static, so the old value is kept and restored in `finally` for later
            // tests.
            bool admin = PubFuncYH.bAdmin;
            // The `try`/`finally` is the body of the `using`, so the files and the flag are
            // restored before the server is disposed.
            using (var s = new LocalServer())
            try
            {
                // 管理员打开（不按单据权限只读）
                PubFuncYH.bAdmin = true;
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // The detail reply gives one line with quantity 1 and received 0. `refund_type`
                // here is a code ("2"), not the text used in `Card`.
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{\"id\":\"312\",\"pubts\":\"ts312\",\"tid\":\"2841726354019945\",\"shop_name\":\"优品家居天猫旗舰店\",\"department\":\"电商部\",\"customer\":\"天猫零售客户\",\"refund_type\":\"2\",\"srctype\":\"1\",\"reason\":\"尺寸不合适\",\"isAuditing\":\"1\",\"inbound_status\":\"0\","
                    + "\"refundOrderDetail\":[{\"id\":\"5030\",\"citemID\":\"502\",\"product_code\":\"BD-002\",\"goodtype\":\"0\",\"refund_phase\":\"aftersale\",\"num\":\"1\",\"enableNum\":\"1\",\"actualReturnQuantity\":\"0\",\"payment\":\"59\",\"total_fee\":\"59\",\"iWarehouseId\":\"09\",\"Warehouse_code\":\"09\"}]}}";
                using (var v = new FrmRefundVoucher("ec_refundorder") { m_autoid = "312" })
                using (var host = new Form())
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                {
                    host.Controls.Add(Ctrl(v));
                    host.Show();
                    // The load handler is called directly, with a null sender, after the control
                    // has been shown in its host.
                    typeof(FrmVoucherBase).GetMethod("FrmVoucher_Load", Any).Invoke(v, new object[] { null, EventArgs.Empty });
                    // Runs pending window messages before the grid is read.
                    Application.DoEvents();
                    DataGridView g = Cells(Ctrl(v));
                    g.CurrentCell = g.Rows[0].Cells.Cast<DataGridViewCell>().First(x => x.OwningColumn.DataPropertyName == "num");
                    // The quantity cell refuses edit even though its cached template marks it as
                    // modifiable.
                    Assert.False(g.BeginEdit(true));
                    // The received quantity is typed and left uncommitted. The save below is
                    // expected to pick it up.
                    Type(g, 0, "actualReturnQuantity", "1");
                    v.EventMatchRefundOrderHandle += json => saved = json;
                    Assert.True((bool)Run(v, "SaveVoucher"), string.Join("|", seen));
                }
            }
            finally
            {
                PubFuncYH.bAdmin = admin;
                // Only the four files written above are deleted.
                foreach (string file in files) System.IO.File.Delete(file);
            }
            Assert.Empty(seen);
            JObject line = (JObject)JObject.Parse(saved)["refundOrderDetail"][0];
            // Quantity 1 stays as the server sent it, and received goes from 0 to the typed 1.
            Assert.Equal(new[] { "1", "1" }, new[] { (string)line["num"], (string)line["actualReturnQuantity"] });
        }

        /// <summary>A new hand-made refund (srctype 3) of one money-only line, with the refund type picked or not.</summary>
        static FrmRefundVoucher NewCard(string refundType)
        {
            // Unlike `Card`, there is no id or pubts: this is an unsaved card.
            var head = new DataTable();
            foreach (string c in new[] { "srctype", "refund_phase", "refund_type", "cShopID", "shop_id", "shop_name", "reason" }) head.Columns.Add(c);
            // `srctype` "3" per the summary above. The refund type is the parameter, and empty is
            // used for the missing-type check.
            head.Rows.Add("3", "aftersale", refundType, "1001", "1001", "优品家居天猫旗舰店", "价保");
            var body = new DataTable();
            foreach (string c in new[] { "citemID", "product_code", "product_name", "refund_phase", "enableNum", "num", "actualReturnQuantity", "payment", "total_fee", "goodtype", "isGift" }) body.Columns.Add(c);
            // A money-only line: quantity 0 and received 0, paid 59, refunding 20.
            body.Rows.Add("502", "BD-002", "纯棉枕套一对", "aftersale", "1", "0", "0", "59", "20", "0", "0");
            // A different template key and `bAdd` set, so this card takes the new-refund save
            // path.
            var v = new FrmRefundVoucher("ec_refundorder_add") { bAdd = true };
            foreach (string t in new[] { "dtHeadTemplate", "dtBodyTemplate" })
                typeof(FrmVoucherBase).GetField(t, Any).SetValue(v, new DataTable { Columns = { "fieldname", "cardformula1", "isnull" } });
            typeof(FrmVoucherBase).GetField("dtHeadData", Any).SetValue(v, head);
            typeof(FrmVoucherBase).GetField("dtBodyData", Any).SetValue(v, body);
            Ctrl(v).SetVoucherDataInfo(head, body, null, null);
            return v;
        }

        /// <summary>
        /// The new-refund save hands type, shop and line out through the same event, or stops with
        /// a message when the type is empty.
        /// </summary>
        [Fact]
        public void NewRefundSaveHandsTheTypeShopAndLineToTheListOrAsksForTheType()
        {
            var seen = new List<string>();
            string saved = null;
            using (FrmRefundVoucher v = NewCard("1"))
            {
                v.EventMatchRefundOrderHandle += json => saved = json;
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    v.SaveJsonRef();
            }
            Assert.Empty(seen);
            JObject json = JObject.Parse(saved);
            Assert.Equal("1", (string)json["refund_type"]);
            Assert.Equal("优品家居天猫旗舰店", (string)json["shop_name"]);
            // The line keeps the refund amount 20, not the paid 59.
            Assert.Equal("20", (string)json["body"][0]["total_fee"]);

            // Reset so the null check below proves the empty-type save raised no event.
            saved = null;
            using (FrmRefundVoucher v = NewCard(""))
            {
                v.EventMatchRefundOrderHandle += json => saved = json;
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    v.SaveJsonRef();
            }
            Assert.Contains("退款类型不能为空，请检查！", seen);
            Assert.Null(saved);
        }

        /// <summary>
        /// Picking an order in the modal reference list sends one doaction request and fills the
        /// new refund through `EventRefTradeDataHandle`. A failing reply shows its message instead.
        /// </summary>
        [Fact]
        public void ReferencedOrderFromTheOrderListFillsTheNewRefundOrTheReasonIsShown()
        {
            string layouts = System.IO.Path.Combine(Application.StartupPath, "SelectFieldInfo");
            System.IO.Directory.CreateDirectory(layouts);
            // 订单明细栏目按本用例的视图取（别的用例留下的本地栏目文件栏目不同）
            System.IO.File.Delete(System.IO.Path.Combine(layouts, "ec_tradeorder_body_page_base_dataec_tradeorder_audit订单审核.xml"));
            // 门户启动时从 _Bak 复制出的筛选配置
            typeof(FormPortal).GetMethod("FileCopy", Any).Invoke(System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(FormPortal)), null);
            // The folder's contents are recorded now, so that `finally` deletes only the files
            // that appear during the test.
            var kept = System.IO.Directory.GetFiles(layouts);
            using (var s = new LocalServer())
            try
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Builds one view container with one read-only input column, named by `c` in every
                // name and caption field.
                Func<string, string, string> group = (g, c) => "{\"cGroupCode\":\"" + g + "\",\"controls\":[{\"cName\":\"" + c + "\",\"cItemName\":\"" + c + "\",\"cCaption\":\"" + c + "\",\"cShowCaption\":\"" + c + "\",\"iOrder\":\"1\",\"iColWidth\":\"80\",\"bShowIt\":\"true\",\"bHidden\":\"false\",\"bMustSelect\":\"false\",\"bNeedSum\":\"false\",\"cSubId\":\"EC\",\"bEnum\":\"false\",\"cEnumString\":\"\",\"cControlType\":\"Input\",\"bCanModify\":\"false\",\"iFieldType\":\"1\"}]}";
                // A head group with the tid column and the order-detail body group with the
                // product code column.
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[" + group("Table_3", "tid") + "," + group("ec_tradeorder_body_page_base_data", "product_code") + "]}}}}";
                // Order 112 with two detail lines, 5018 and 5019. Both are expected in `bodyIds`
                // below.
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{\"id\":\"112\",\"tradeOrderDetail\":[{\"id\":\"5018\",\"product_code\":\"BD-001\"},{\"id\":\"5019\",\"product_code\":\"GF-900\"}]}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"操作成功\",\"data\":\"[{\\\"tid\\\":\\\"301928376791\\\",\\\"srctype\\\":\\\"5\\\",\\\"refundOrderDetail\\\":[{\\\"cTradeLineId\\\":\\\"5018\\\",\\\"product_code\\\":\\\"BD-001\\\"}]}]\"}";
                DataTable head = null, body = null;
                var seen = new List<string>();
                // 订单参照列表：勾上订单112（两行明细都勾着），确认
                Action pickOrder = () =>
                {
                    var pick = new Timer { Interval = 100 };
                    pick.Tick += (o, e) =>
                    {
                        // The timer is stopped as soon as the list form is found, so each run
                        // fills and confirms it only once.
                        foreach (FrmMain f in Application.OpenForms.OfType<FrmMain>().ToList())
                        {
                            pick.Stop();
                            var rows = new DataTable();
                            foreach (string c in new[] { "id", "pubts", "tid", "selcol" }) rows.Columns.Add(c);
                            // One order row, with `selcol` "1" as the ticked mark.
                            rows.Rows.Add("112", "ts112", "301928376791", "1");
                            // Both the private list table and the grid's data source get the same
                            // table, so the confirm handler sees the ticked row either way.
                            typeof(FrmMain).GetField("listTable", Any).SetValue(f, rows);
                            StartPathRulesTests.Field<DevExpress.XtraGrid.GridControl>(f, "gridControl1").DataSource = rows;
                            // Binds order 112's detail lines, both ticked, before confirming.
                            Run(f, "BindRefTrdeBodyData", "112");
                            Run(f, "itemEvent", "refconfirm");
                            // The confirm handler may already have closed the form. Closing it
                            // again is skipped then.
                            if (!f.IsDisposed) f.Close();
                        }
                    };
                    using (FrmRefundVoucher v = new FrmRefundVoucher("ec_refundorder_add"))
                    using (pick)
                    using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    {
                        v.EventRefTradeDataHandle += (h, b) => { head = h; body = b; };
                        pick.Start();
                        // Opens the reference list modally. The call returns after the timer has
                        // confirmed and closed it.
                        Run(v, "ItemRefTradeOnItemClick", null, null);
                    }
                };
                pickOrder();
                Assert.Empty(seen);
                // The last request is the reference action. `partParam` maps the order id to its
                // timestamp, and `bodyIds` lists both picked lines joined by a comma.
                Assert.Equal("refundOrderAddRef", (string)Action(s)["action"]);
                Assert.Equal("ts112", (string)Action(s)["partParam"]["112"]);
                Assert.Equal("5018,5019", (string)Action(s)["externalData"]["bodyIds"]);
                // The head and line from the reply's `data` reach the new refund as DataTables.
                Assert.Equal("301928376791", head.Rows[0]["tid"]);
                Assert.Equal("5018", body.Rows[0]["cTradeLineId"]);

                head = null;
                // Code 999 with a message and no data: the message is shown and the event is not
                // raised.
                s.Replies["/billoperation/doaction"] = "{\"code\":999,\"message\":\"单据301928376791已被他人修改，请刷新后再操作\",\"data\":null}";
                pickOrder();
                Assert.Contains("单据301928376791已被他人修改，请刷新后再操作", seen);
                Assert.Null(head);
            }
            finally
            {
                // `refEnum` is static and shared. It is set back to `Trade` so later tests start
                // from it.
                ConstClass.refEnum = RefEnum.Trade;
                foreach (string f in System.IO.Directory.GetFiles(layouts).Except(kept)) System.IO.File.Delete(f);
            }
        }

        /// <summary>
        /// Agree to refund first asks for the platform type, then posts the rule. When the type
        /// reply carries an error text, that text is shown and no rule request is sent.
        /// </summary>
        [Fact]
        public void AgreeToRefundAsksThePlatformTypeThenRunsTheRuleOrShowsTheShopError()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                var seen = new List<string>();
                // 平台类型（京东，无需回填物流）与规则结果用同一应答
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"同意退款1张成功\",\"data\":\"{\\\"platTypeCode\\\":\\\"plat_code_JD\\\",\\\"hasSid\\\":false}\"}";
                using (FrmRefundVoucher v = Card("电商部"))
                using (ModalForms.Close(seen, Waits))
                    Run(v, "AgreeBackMoney");
                Assert.Contains("同意退款1张成功", seen);
                // The last request is the rule, which shows the platform-type request came first
                // and was followed by it.
                Assert.Equal("refundagreemoneyrule", (string)Action(s)["action"]);
                Assert.Equal("ts312", (string)Action(s)["partParam"]["312"]);

                seen.Clear();
                // The error text arrives in `platTypeCode`, not in `message`.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"\",\"data\":\"{\\\"platTypeCode\\\":\\\"获取店铺类型失败：店铺1001不存在\\\",\\\"hasSid\\\":false}\"}";
                using (FrmRefundVoucher v = Card("电商部"))
                using (ModalForms.Close(seen, Waits))
                    Run(v, "AgreeBackMoney");
                Assert.Contains("获取店铺类型失败：店铺1001不存在", seen);
                // The last request is still the type query, so the rule was not posted.
                Assert.Equal("refundgetplattype", (string)Action(s)["action"]);
            }
        }

        /// <summary>
        /// Gifts of the order are listed in a picker. The ticked ones are added as new refund
        /// lines, or the server's reason is shown when there are none.
        /// </summary>
        [Fact]
        public void GiftsOfTheOrderAreTickedIntoTheRefundOrTheReasonIsShown()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                var seen = new List<string>();
                // `message` "true" with the gift rows as a JSON string in `data`.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"true\",\"data\":\"[{\\\"id\\\":\\\"5016\\\",\\\"citemID\\\":\\\"590\\\",\\\"product_code\\\":\\\"GF-900\\\",\\\"product_name\\\":\\\"收纳袋（赠品）\\\",\\\"num\\\":\\\"1\\\",\\\"isGift\\\":\\\"1\\\",\\\"goodtype\\\":\\\"1\\\"}]\"}";
                // 赠品窗口：记下栏目标题，勾上第一行，确定
                string[] captions = null;
                // The timer is not stopped in its tick. It only acts while a gift form is open,
                // and the `using` disposes it after the call.
                var pick = new Timer { Interval = 100 };
                pick.Tick += (o, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is FrmGiftRef).ToList())
                    {
                        // Captions are read in display order, to check the picker's columns.
                        captions = Cells(f).Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.HeaderText).ToArray();
                        ((DataTable)typeof(FrmGiftRef).GetField("dtGift", Any).GetValue(f)).Rows[0]["selcol"] = true;
                        Run(f, "btnOK_Click", null, EventArgs.Empty);
                        f.Close();
                    }
                };
                using (FrmRefundVoucher v = Card("电商部"))
                {
                    pick.Start();
                    using (pick)
                    using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                        Run(v, "GiftHandle");
                    // The original line plus the picked gift.
                    Assert.Equal(2, Ctrl(v).GetRowsCount());
                    Assert.Equal("GF-900", Ctrl(v).GetBodyDataTableValue(1, "product_code"));
                    // The gift's order line id 5016 becomes the new line's trade line id.
                    Assert.Equal("5016", Ctrl(v).GetBodyDataTableValue(1, "cTradeLineId"));
                }
                Assert.Equal(new[] { "选择", "商品编码", "商品名称", "数量" }, captions);
                // The gift request is made with the refund's tid.
                Assert.Equal("2841726354019945", (string)Action(s)["ids"]);

                // `message` "false": `data` holds the reason, which is shown.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"false\",\"data\":\"订单2841726354019945没有赠品\"}";
                using (FrmRefundVoucher v = Card("电商部"))
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    Run(v, "GiftHandle");
                Assert.Contains("订单2841726354019945没有赠品", seen);
            }
        }

        /// <summary>
        /// Splits the return line into two warehouse lines through the split dialog, saves them
        /// with one doaction request, then cancels the split back to one line. A split dialog with
        /// no lines refuses OK with a message.
        /// </summary>
        [Fact]
        public void SplitInboundSplitsTheReturnLineInTwoAndSavesThemOrTheDialogAsksForLines()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                var seen = new List<string>();
                // 拆分窗口的栏目：仓库编码（参照）、仓库、数量可改
                Func<string, string, string> col = (c, edit) => "{\"cName\":\"" + c + "\",\"cShowCaption\":\"" + c + "\",\"bShowIt\":\"true\",\"bCanModify\":\"" + edit + "\",\"iFieldType\":\"1\",\"cControlType\":\"" + (c == "Warehouse_code" ? "Refer" : "Input") + "\",\"cRefType\":\"aa_warehouseref\"}";
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"Table_1\",\"controls\":["
                    + string.Join(",", col("Warehouse_code", "true"), col("Warehouse_name", "false"), col("iWarehouseId", "false"), col("num", "true"), col("total_fee", "false"), col("cTradeLineId", "false")) + "]}]}}}}";
                // The warehouse lookup answers with warehouse 01 for the typed code.
                s.Replies["/bill/ref/getRefData"] = "{\"code\":200,\"data\":{\"recordList\":[{\"id\":\"01\",\"code\":\"01\",\"name\":\"杭州成品仓\"}],\"recordCount\":1}}";
                // The save result is a JSON array in `message`. Its action name and counts make up
                // the success text checked at the end.
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"[{\\\"actionName\\\":\\\"行拆分\\\",\\\"isShowMsg\\\":true,\\\"successCount\\\":\\\"1\\\",\\\"failCount\\\":\\\"0\\\"}]\"}";
                // 行拆分窗口：增行（实收 2 全给一行），改为 1，再增行（余下 1），改仓库 01，确定
                var split = new Timer { Interval = 100 };
                // Kept so the dialog can be disposed after `SplitLine` returns.
                FrmSplitInbound dialog = null;
                split.Tick += (o, e) =>
                {
                    foreach (FrmSplitInbound f in Application.OpenForms.OfType<FrmSplitInbound>().ToList())
                    {
                        split.Stop();
                        dialog = f;
                        DataGridView g = Cells(f);
                        // First line: takes the whole received 2, then typed down to 1.
                        Run(f, "btnAddLine_ItemClick", null, null);
                        Type(g, 0, "num", "1");
                        g.EndEdit();
                        // Second line: takes the remaining 1. Then its warehouse code is typed and
                        // committed so the lookup fills it.
                        Run(f, "btnAddLine_ItemClick", null, null);
                        Type(g, 1, "Warehouse_code", "01");
                        g.EndEdit();
                        Run(f, "btnOk_ItemClick", null, null);
                    }
                };
                JObject saved;
                using (FrmRefundVoucher v = Card("电商部"))
                {
                    // 退货行在表体里（焦点行）
                    Ctrl(v).ShowVoucher();
                    using (split)
                    using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    {
                        split.Start();
                        Run(v, "SplitLine");
                    }
                    // Disposed here because the timer only confirmed it.
                    dialog.Dispose();
                    Assert.Equal(2, Ctrl(v).GetRowsCount());
                    // Row 0 keeps warehouse 09 with 1, and row 1 is warehouse 01 with 1. Together
                    // they are the original 2.
                    Assert.Equal(new[] { "09", "1", "01", "1" }, new[] { Ctrl(v).GetBodyDataTableValue(0, "Warehouse_code"), Ctrl(v).GetBodyDataTableValue(0, "num"),
                        Ctrl(v).GetBodyDataTableValue(1, "Warehouse_code"), Ctrl(v).GetBodyDataTableValue(1, "num") });
                    // The split save body is captured now, because the cancel below sends another
                    // doaction request.
                    saved = Action(s);
                    // 取消拆分：留下的一行（拆到 01 的那行）回到原仓库 09，编码、名称随之
                    s.Replies["/bill/ref/getRefData"] = "{\"code\":200,\"data\":{\"recordList\":[{\"id\":\"09\",\"code\":\"09\",\"name\":\"退货仓\"}],\"recordCount\":1}}";
                    using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                        Run(v, "btnCancelSplit_ItemClick", null, null);
                    Assert.Equal(1, Ctrl(v).GetRowsCount());
                    // One line, back in warehouse 09 with id, code and name, holding the full 2.
                    Assert.Equal(new[] { "09", "09", "退货仓", "2" }, new[] { "iWarehouseId", "Warehouse_code", "Warehouse_name", "num" }.Select(f => Ctrl(v).GetBodyDataTableValue(0, f)));
                    // The cancel is sent with `cSelfDefineType` "1", and the split save used "0"
                    // (checked below).
                    Assert.Equal("1", (string)Action(s)["cSelfDefineType"]);
                }
                Assert.Contains(seen, m => m.Contains("行拆分1张成功"));
                JObject b = saved;
                Assert.Equal("refundSplitLineSave", (string)b["action"]);
                Assert.Equal("0", (string)b["cSelfDefineType"]);
                Assert.Equal("ts312", (string)b["partParam"]["312"]);
                // `externalData` is a JSON string whose `body` holds the two split lines.
                Assert.Equal(2, JObject.Parse((string)b["externalData"])["body"].Count());
            }

            var none = new List<string>();
            // A dialog with empty data tables, so it has no split lines.
            using (var dlg = new FrmSplitInbound(new RefundSplitLineModel { code = "BD-002", refundNum = "2", actualNum = "2", refundFee = "118", refundEnableNum = "2", refundEnableFee = "118" }))
            {
                typeof(FrmSplitInbound).GetField("dtBodyData", Any).SetValue(dlg, new DataTable());
                ((EBControl)typeof(FrmSplitInbound).GetField("EBCtrl", Any).GetValue(dlg)).SetVoucherDataInfo(new DataTable(), new DataTable(), null, null);
                using (ModalForms.Close(none, ModalForms.IsMessageBox))
                    Run(dlg, "btnOk_ItemClick", null, null);
            }
            // OK with no lines shows this message.
            Assert.Contains("请对退货行做拆分!", none);
        }

        /// <summary>
        /// Saving the column template first checks that at least one head column is shown, then
        /// posts all columns. A server refusal shows an error and leaves the window open.
        /// </summary>
        [Fact]
        public void TemplateSetPostsTheChangedColumnsAndShowsARefusal()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Two head columns, both shown.
                s.Replies["/omsbillmeta/omsgroup"] = "{\"code\":200,\"message\":\"操作成功\",\"data\":[" +
                    "{\"id\":\"ec_refundorder.g.reason\",\"cName\":\"reason\",\"cFieldName\":\"reason\",\"cCaption\":\"退款原因\",\"cShowCaption\":\"退款原因\",\"iOrder\":\"10\",\"iColWidth\":\"140\",\"bShowIt\":\"true\"}," +
                    "{\"id\":\"ec_refundorder.g.created\",\"cName\":\"created\",\"cFieldName\":\"created\",\"cCaption\":\"申请时间\",\"cShowCaption\":\"申请时间\",\"iOrder\":\"20\",\"iColWidth\":\"130\",\"bShowIt\":\"true\"}]}";
                // Code 500 for every save attempt.
                s.Replies["/omsbillmeta/groupset"] = "{\"code\":500,\"message\":\"无权修改栏目\",\"data\":null}";
                var seen = new List<string>();
                // Static flag, set before the window is built.
                ConstClass.IsRefundCol = true;
                using (var t = new FrmTemplateSet("ec_refundorder"))
                {
                    // 窗口打开时绑定表格
                    Run(t, "SetDataSource");
                    Run(t, "btnModify_Click", null, EventArgs.Empty);
                    DataTable head = (DataTable)typeof(FrmTemplateSet).GetField("dtHead", Any).GetValue(t);
                    // Both head columns are hidden, which makes the first save fail the local
                    // check.
                    head.Rows[0]["bShowIt"] = head.Rows[1]["bShowIt"] = "false";
                    using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    {
                        // 表头一列都不显示：说明原因；改好后服务器拒绝两次，第二次照样送出，窗口不关
                        Run(t, "btnSave_Click", null, EventArgs.Empty);
                        head.Rows[0]["bShowIt"] = "true";
                        Run(t, "btnSave_Click", null, EventArgs.Empty);
                        // The second refused save still posts. The last recorded request is from
                        // this call.
                        Run(t, "btnSave_Click", null, EventArgs.Empty);
                    }
                    Assert.NotEqual(DialogResult.OK, t.DialogResult);
                }
                Assert.Contains("保存出错！", seen);
                // The exact order: one local warning, then one error per refused post.
                Assert.Equal(new[] { "请至少选择一条表头栏目", "保存出错！", "保存出错！" }, seen);
                // The recorded text ends with a `?token=` part, which is cut off before parsing.
                // The rest is a JSON array of all columns.
                JArray cols = JArray.Parse(s.Requests["/omsbillmeta/groupset"].Substring(0, s.Requests["/omsbillmeta/groupset"].LastIndexOf("?token=")));
                // 表头改了的一列不再显示，其余照旧（表体也整张送出）
                Assert.Equal("0", (string)cols.First(c => (string)c["cFieldName"] == "created")["bShowIt"]);
                // Reason stays shown after being turned back on, so it is never sent with a value
                // other than "1".
                Assert.DoesNotContain(cols, c => (string)c["cFieldName"] == "reason" && (string)c["bShowIt"] != "1");
            }
        }

        [Fact]
        public void TemplateSetShowsOnlyTheShownColumnsWhenAsked()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // `bShowIt` comes as "True"/"False" here, and no save reply is needed.
                s.Replies["/omsbillmeta/omsgroup"] = "{\"code\":200,\"message\":\"操作成功\",\"data\":[" +
                    "{\"id\":\"ec_refundorder.g.reason\",\"cFieldName\":\"reason\",\"cShowCaption\":\"退款原因\",\"iOrder\":\"10\",\"bShowIt\":\"True\",\"bMustSelect\":\"false\"}," +
                    "{\"id\":\"ec_refundorder.g.created\",\"cFieldName\":\"created\",\"cShowCaption\":\"申请时间\",\"iOrder\":\"20\",\"bShowIt\":\"False\",\"bMustSelect\":\"false\"}]}";
                ConstClass.IsRefundCol = true;
                using (var t = new FrmTemplateSet("ec_refundorder"))
                {
                    ((CheckBox)typeof(FrmTemplateSet).GetField("bOnlyShowIt", Any).GetValue(t)).Checked = true;
                    DataTable head = (DataTable)typeof(FrmTemplateSet).GetField("dtHead", Any).GetValue(t);
                    // Only reason, the column with "True", is left in the view.
                    Assert.Equal(new[] { "reason" }, head.DefaultView.Cast<DataRowView>().Select(r => (string)r["cFieldName"]));
                }
            }
        }

        /// <summary>
        /// When the received quantity is empty, the value typed into its field is used for the new
        /// split line.
        /// </summary>
        [Fact]
        public void SplitInboundAddsALineOfTheActualQuantityTypedIn()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"cGroupCode\":\"Table_1\",\"controls\":["
                    + "{\"cName\":\"num\",\"cShowCaption\":\"num\",\"bShowIt\":\"true\",\"bCanModify\":\"true\",\"iFieldType\":\"1\",\"cControlType\":\"Input\"}]}]}}}}";
                // `actualNum` is empty, so the dialog has no received quantity of its own.
                using (var dlg = new FrmSplitInbound(new RefundSplitLineModel { code = "BD-002", refundNum = "2", actualNum = "", refundFee = "118", refundEnableNum = "2", refundEnableFee = "118" }))
                {
                    // Shown so the layout control items and their editors exist before text is
                    // typed.
                    dlg.Show();
                    // 实收未填：填 1 后增行，新行取 1
                    ((DevExpress.XtraLayout.LayoutControlItem)typeof(FrmSplitInbound).GetField("lycItemActualNum", Any).GetValue(dlg)).Control.Text = "1";
                    using (ModalForms.Close(new List<string>(), ModalForms.IsMessageBox))
                        Run(dlg, "btnAddLine_ItemClick", null, null);
                    EBControl c = (EBControl)typeof(FrmSplitInbound).GetField("EBCtrl", Any).GetValue(dlg);
                    Assert.Equal(1, c.GetRowsCount());
                    // The new line takes the typed 1, not the refund quantity 2.
                    Assert.Equal("1", c.GetBodyDataTableValue(0, "num"));
                }
            }
        }
    }
}
