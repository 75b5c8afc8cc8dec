/*
 * Runs the order list's dialog commands (merge, unmerge, split, batch split, gift and goods
 * adjust, ship details) end to end. List builds a FrmMain over a list table and points getview at
 * a reply describing the dialog's grid columns. Run invokes a list command while a timer drives
 * the dialog when it opens and collects message-box texts. Put types into a dialog grid cell
 * through a click and an edit, as a user would. Each test sets the replies for the dialog's data
 * load and its save route before calling Run, because the command runs modally and returns only
 * after the dialog closes. It then checks the fields in the request body the server logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using OrderCenter.Tests.PopDevRefCtrlTests;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.Portal;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The order list's dialogs as FrmMain opens them: their grids take the user's input and the job reaches the server.</summary>
    [Collection("StartupPath")]
    public class OrderDialogTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// A doaction reply with one result of code 200 and successCount 1, for saves that report
        /// through a result list.
        /// </summary>
        const string Done = "{\"code\":200,\"message\":\"[{\\\"code\\\":\\\"200\\\",\\\"actionName\\\":\\\"调整\\\",\\\"isShowMsg\\\":true,\\\"failCount\\\":\\\"0\\\",\\\"successCount\\\":\\\"1\\\"}]\"}";

        /// <summary>A server for the order list; the dialog's columns ("name", "name*" editable, "name*=id,name" a product picker that also fills the id and name fields) are served once the list is built.</summary>
        static FrmMain List(LocalServer s, string[] columns, params string[] rows)
        {
            SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
            s.Replies["/bill/getview"] = OrderListTests.BodyView;
            s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
            var frm = new FrmMain(enumCardType.tradelist);
            var table = new DataTable();
            // Row strings give values for these columns in order. For example,
            // "101,ts101,1,unapprove,0,0,0,1001,C1,T1" is a selected, unaudited, unheld order.
            foreach (string c in new[] { "id", "pubts", "selcol", "sys_Status", "ishold", "isHold", "isbizaudited", "cShopID", "cTradeCode", "tid" }) table.Columns.Add(c);
            foreach (string r in rows) table.Rows.Add(r.Split(','));
            typeof(FrmMain).GetField("listTable", Any).SetValue(frm, table);
            ((DevExpress.XtraGrid.GridControl)typeof(FrmMain).GetField("gridControl1", Any).GetValue(frm)).DataSource = table;
            // Each column spec is split at '*' and '=': "recode*=reid,rename" gives recode, an
            // empty part, and reid,rename. More than one part makes a column editable. A third
            // part makes it an ec_productskuref reference whose cEnumString maps recode and reid
            // to citemcode and rename to citemname.
            var controls = new JArray(columns.Select(c => c.Split('*', '=')).Select(c => new JObject(new JProperty("cName", c[0]), new JProperty("bShowIt", "true"),
                new JProperty("bCanModify", c.Length > 1 ? "true" : "false"), new JProperty("cControlType", c.Length > 2 ? "Refer" : ""), new JProperty("cRefType", c.Length > 2 ? "ec_productskuref" : ""),
                new JProperty("cEnumString", c.Length > 2 ? new JObject(new JProperty(c[0], "citemcode"), new JProperty(c[2].Split(',')[0], "citemcode"), new JProperty(c[2].Split(',')[1], "citemname")).ToString() : ""))));
            // The getview reply is replaced after FrmMain is built, so the list keeps BodyView and
            // the dialog's view load gets these columns.
            s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[{\"controls\":" + controls + "}]}}}}";
            return frm;
        }

        static string Rows(params object[] rows)
        {
            // The rows go out as a JSON array string inside data, with code 200.
            return new JObject(new JProperty("code", 200), new JProperty("data", JArray.FromObject(rows).ToString())).ToString();
        }

        /// <summary>Runs the list command; when its dialog T opens, act drives it. Message boxes are closed and their texts returned.</summary>
        static List<string> Run<T>(FrmMain frm, string command, Action<T> act) where T : Form
        {
            var seen = new List<string>();
            // A dialog is handed to act only once; later ticks skip it while act's posted call
            // runs.
            var driven = new HashSet<Form>();
            // One counter for the whole run, raised only on ticks that find a wait form. Once it
            // passes 5, every later wait form is closed on the first tick that sees it.
            int waits = 0;
            Exception error = null;
            using (var t = new Timer { Interval = 100 })
            {
                t.Tick += (o, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !driven.Contains(f)).ToList())
                    {
                        if (f is T)
                        {
                            driven.Add(f);
                            // act is posted with BeginInvoke so the tick handler returns first.
                            // The dialog is closed afterwards if act left it open.
                            f.BeginInvoke(new Action(() =>
                            {
                                // An exception from act is kept and thrown after the command
                                // returns, so a failed assertion inside the dialog fails the test.
                                try { act((T)f); }
                                catch (Exception ex) { error = ex; }
                                if (!f.IsDisposed) f.Close();
                            }));
                        }
                        else if (ModalForms.IsMessageBox(f))
                        {
                            seen.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                            f.Close();
                        }
                        // 列表刷新的等待框：请求先答复时它不会自己关闭，等一会儿再关
                        else if (f.GetType().Name == "FrmWaitNew" && ++waits > 5)
                        {
                            f.Close();
                        }
                    }
                };
                t.Start();
                // The command blocks until its dialog closes; the timer keeps ticking from the
                // dialog's message loop until then.
                typeof(FrmMain).GetMethod(command, Any).Invoke(frm, null);
            }
            if (error != null) throw error;
            return seen;
        }

        static DataGridView Grid(Control c)
        {
            // Depth-first: returns the control itself when it is a DataGridView, else the first
            // grid found among its children, or null when there is none.
            return c as DataGridView ?? c.Controls.Cast<Control>().Select(Grid).FirstOrDefault(g => g != null);
        }

        /// <summary>Clicks a cell, which must then take the editor as it does for a user, and enters the value.</summary>
        static void Put(DataGridView g, int row, string field, object value)
        {
            Application.DoEvents();
            // The cell bound to the field; Single throws when none or several match.
            g.CurrentCell = g.Rows[row].Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.DataPropertyName == field);
            // OnMouseClick is protected, so it is invoked through reflection to run the grid's own
            // click handling.
            typeof(Control).GetMethod("OnMouseClick", Any).Invoke(g, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            // BeginEdit returning false means the cell refuses input, and the assertion names the
            // field.
            Assert.True(g.BeginEdit(false), field + " takes no input");
            g.EndEdit();
            // The value is set on the cell after the editor is closed.
            g.CurrentCell.Value = value;
        }

        [Fact]
        public void HandMergeTakesTheMainOrderPickedInTheDialogAndMergeAndUnmergeRefuseAShippedOrder()
        {
            using (var s = new LocalServer())
            {
                string[] cols = { "selcol*", "autoid", "tid", "cshiplot" };
                // Row 109 is shipconfirm and business-audited. Mixed with 101, the merge is
                // refused with a message before any request is made.
                List<string> seen = Run<FrmSimpleList>(List(s, cols, "101,ts101,1,unapprove,0,0,0,1001,C1,T1", "109,ts109,1,shipconfirm,0,0,1,1001,C9,T9"), "tradeHandMerge", f => { });
                Assert.Equal(new[] { "存在已发货或已挂起的数据行，请检查！" }, seen);
                Assert.False(s.Requests.ContainsKey("/uiBind/tradeMergerByHand"));
                seen = Run<FrmSimpleList>(List(s, cols, "109,ts109,1,shipconfirm,0,0,1,1001,C9,T9"), "tradeUnMerge", f => { });
                Assert.Equal(new[] { "存在已发货或已挂起的数据行,请检查!" }, seen);

                // The dialog lists 101 and 104 unticked. The test ticks row 1, 104, which is
                // expected as the main id, with ids "101,104".
                s.Replies["/uiBind/tradeMergerByHand"] = Rows(new { selcol = "False", autoid = "101", tid = "T1", cshiplot = "" }, new { selcol = "False", autoid = "104", tid = "T4", cshiplot = "" });
                s.Replies["/billoperation/combineByHand"] = "{\"code\":200,\"message\":\"合单成功\",\"data\":null}";
                seen = Run<FrmSimpleList>(List(s, cols, "101,ts101,1,unapprove,0,0,0,1001,C1,T1", "104,ts104,1,unapprove,0,0,0,1001,C4,T4"), "tradeHandMerge", f =>
                {
                    Put(Grid(f), 1, "selcol", "True");
                    PopDevRefTests.Click(f, "确定");
                });
                Assert.Equal(new[] { "合单成功" }, seen);
                JObject b = OrderListTests.Body(s, "/billoperation/combineByHand");
                Assert.Equal("104", (string)b["id"]);
                Assert.Equal("101,104", (string)b["ids"]);
            }
        }

        [Fact]
        public void UnmergeSendsOnlyTheTickedOrdersThatCarryAShipCode()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "tid" }, "101,ts101,1,unapprove,0,0,0,1001,C1,T1", "104,ts104,1,unapprove,0,0,0,1001,C4,T4");
                var table = (DataTable)typeof(FrmMain).GetField("listTable", Any).GetValue(frm);
                // The ship-code column is added empty, so the first unmerge finds no merged order
                // and sends nothing.
                table.Columns.Add("cshipcode");
                Assert.Equal(new[] { "所选单据没有已合并订单,无需取消合并!" }, Run<FrmSimpleList>(frm, "tradeUnMerge", f => { }));
                Assert.False(s.Requests.ContainsKey("/billoperation/cancelCombine"));

                // Only the second order gets a code. The reply is expected to mention the orders
                // without one, and only 104 is sent.
                table.Rows[1]["cshipcode"] = "FH2405200104";
                s.Replies["/billoperation/cancelCombine"] = "{\"code\":200,\"message\":\"取消合单完成\",\"data\":null}";
                Assert.Contains(Run<FrmSimpleList>(frm, "tradeUnMerge", f => { }), m => m.StartsWith("取消合单完成") && m.Contains("没有发货单号"));
                JObject b = OrderListTests.Body(s, "/billoperation/cancelCombine");
                Assert.Equal("104", (string)b["ids"]);
                Assert.Equal("ts104", (string)b["partParam"]["104"]);
            }
        }

        [Fact]
        public void HandSplitSendsTheQuantityTypedForTheTickedLine()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "selcol*", "autoid", "citemcode", "iorinum", "isplitnum*", "iresnum", "csplitkey*" }, "101,ts101,1,unapprove,0,0,0,1001,C1,T1");
                s.Replies["/uiBind/tradeSplitByHand"] = Rows(new { selcol = "False", autoid = "5001", citemcode = "BD-001", iorinum = "1", isplitnum = "0", iresnum = "1", csplitkey = "1" },
                    new { selcol = "False", autoid = "5002", citemcode = "BD-002", iorinum = "2", isplitnum = "0", iresnum = "2", csplitkey = "1" },
                    new { selcol = "False", autoid = "5003", citemcode = "GF-900", iorinum = "1", isplitnum = "0", iresnum = "1", csplitkey = "1" });
                s.Replies["/billoperation/doaction"] = Done;
                Run<FrmSimpleList>(frm, "tradeHandSplit", f =>
                {
                    DataGridView g = Grid(f);
                    Put(g, 1, "selcol", "True");
                    Put(g, 1, "isplitnum", "1");
                    // After splitting 1 of the 2, the remaining quantity reads 1.
                    Assert.Equal("1", g.Rows[1].Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.DataPropertyName == "iresnum").Value);
                    PopDevRefTests.Click(f, "保存");
                });
                JObject split = JObject.Parse((string)OrderListTests.Body(s, "/billoperation/doaction")["externalData"]);
                // Only the ticked line is sent, with its code and the typed quantity.
                Assert.Equal("BD-002", (string)split["goods"].Single()["code"]);
                Assert.Equal("1", (string)split["goods"].Single()["splitQuantity"]);
            }
        }

        [Fact]
        public void HandSplitRefusesAQuantityThatIsNotANumber()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "selcol*", "autoid", "citemcode", "iorinum", "isplitnum*", "iresnum", "csplitkey*" }, "101,ts101,1,unapprove,0,0,0,1001,C1,T1");
                s.Replies["/uiBind/tradeSplitByHand"] = Rows(new { selcol = "False", autoid = "5001", citemcode = "BD-001", iorinum = "2", isplitnum = "0", iresnum = "2", csplitkey = "1" });
                object kept = null;
                List<string> seen = Run<FrmSimpleList>(frm, "tradeHandSplit", f =>
                {
                    DataGridView g = Grid(f);
                    // "一" is not a number: a message box refuses it and the cell keeps its "0".
                    Put(g, 0, "isplitnum", "一");
                    kept = g.Rows[0].Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.DataPropertyName == "isplitnum").Value;
                });
                Assert.Equal(new[] { "拆分数量要大于零而且小于等于原单数量。" }, seen);
                Assert.Equal("0", kept);
            }
        }

        [Fact]
        public void BatchSplitByGoodsSendsTheItemCodeTypedInANewLine()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "citemcode*", "citemid", "citemname", "csplitnum*" }, "101,ts101,1,unapprove,0,0,0,1001,C1,T1");
                s.Replies["/uiBind//queryTradeSkuInfo"] = "{\"code\":200,\"data\":[{\"citemcode\":\"BD-001\"}]}";
                s.Replies["/billoperation/splitByLarge"] = Done;
                List<string> seen = Run<FrmBatchSplit>(frm, "tradeAutoSplit", f =>
                {
                    // The by-goods mode is chosen, a line is added, and the code is typed into it
                    // before 确定.
                    PopDevRefTests.Click(f, "按商品拆单");
                    PopDevRefTests.Click(f, "增行");
                    Put(Grid(f), 0, "citemcode", "BD-001");
                    PopDevRefTests.Click(f, "确定");
                });
                Assert.Contains(seen, m => m.Contains("1张成功"));
                JObject b = OrderListTests.Body(s, "/billoperation/splitByLarge");
                // The by-goods split is posted with action bygoods and the typed code in its data.
                Assert.Equal("bygoods", (string)b["action"]);
                Assert.Equal("BD-001", (string)JObject.Parse((string)b["externalData"])["data"].Single()["code"]);
            }
        }

        [Fact]
        public void GiftAdjustAddsTheGiftPickedByCodeInANewLine()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "tid", "itemid", "precode", "preid", "prename", "num", "recode*=reid,rename", "reid", "rename", "renum*", "irate*", "operation" }, "101,ts101,1,unapprove,0,0,0,1001,C1,T1");
                // One gift line, GF-900. The reference reply returns a single KT-201 record for
                // the typed code.
                s.Replies["/uiBind/tradeGiftAdjust"] = Rows(new { tid = "T1", itemid = "5003", precode = "GF-900", preid = "GF-900", prename = "收纳袋", num = "1", recode = "", reid = "", rename = "", renum = "", irate = "1:1", operation = "" });
                s.Replies["/bill/ref/getRefData"] = "{\"code\":\"200\",\"data\":{\"recordCount\":1,\"recordList\":[{\"citemcode\":\"KT-201\",\"citemname\":\"保温杯\"}]}}";
                s.Replies["/billoperation/giftAdjust"] = Done;
                Run<FrmSimpleList>(frm, "tradeReGift", f =>
                {
                    PopDevRefTests.Click(f, "增行");
                    DataGridView g = Grid(f);
                    // Row 1 is the line added by 增行; typing KT-201 into the picker column fills
                    // the gift.
                    Put(g, 1, "recode", "KT-201");
                    Put(g, 1, "renum", "3");
                    PopDevRefTests.Click(f, "保存");
                });
                JToken gift = JObject.Parse((string)OrderListTests.Body(s, "/billoperation/giftAdjust")["data"])["data"].Single();
                // A gift on a new line is sent as an insert with the picked code and the typed
                // quantity 3.
                Assert.Equal("insert", (string)gift["option"]);
                Assert.Equal("KT-201", (string)gift["afterCode"]);
                Assert.Equal(3, (int)gift["num"]);
            }
        }

        [Fact]
        public void GoodsAdjustSwapsTheLineForTheProductPickedByCode()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "tid", "itemid", "cpreid", "cprename", "num", "caftercode*=cafterid,caftername", "cafterid", "caftername", "irate*" }, "101,ts101,1,unapprove,0,0,0,1001,C1,T1");
                s.Replies["/uiBind/tradeProductAdjust"] = Rows(new { tid = "T1", itemid = "5001", cpreid = "BD-001", cprename = "四件套", num = "1", caftercode = "", cafterid = "", caftername = "", irate = "1" });
                s.Replies["/bill/ref/getRefData"] = "{\"code\":\"200\",\"data\":{\"recordCount\":1,\"recordList\":[{\"citemcode\":\"KT-202\",\"citemname\":\"餐具\"}]}}";
                s.Replies["/billoperation/goodsAdjust"] = Done;
                Run<FrmSimpleList>(frm, "tradeReItem", f =>
                {
                    Put(Grid(f), 0, "caftercode", "KT-202");
                    PopDevRefTests.Click(f, "保存");
                });
                JToken goods = JObject.Parse((string)OrderListTests.Body(s, "/billoperation/goodsAdjust")["data"])["data"].Single();
                Assert.Equal("5001", (string)goods["itemid"]);
                Assert.Equal("KT-202", (string)goods["afterCode"]);
            }
        }

        [Fact]
        public void ShipDetailsTakeTheBatchTypedForALineAndSaveIt()
        {
            using (var s = new LocalServer())
            {
                FrmMain frm = List(s, new[] { "autoid", "parentid", "bodyid", "citemid", "citemcode", "num", "onsale_num", "iquantity*", "cwhcode", "cbatch*" }, "112,ts112,1,bizapprove,0,0,1,1002,C12,T12");
                s.Replies["/uiBind//queryTradeOrderDetail"] = Rows(new { autoid = "5018", parentid = "112", citemid = "501", citemcode = "BD-001", num = "1", onsale_num = "0", iquantity = "1", cwhcode = "02" });
                // The ship line is batch-managed with an empty batch; the batch lookup reply lists
                // B240501.
                s.Replies["/uiBind//queryShipDetail"] = Rows(new { autoid = "5018", bodyid = "5018", parentid = "112", citemid = "501", citemcode = "BD-001", iquantity = "1", cwhcode = "02", cbatch = "", isBatchManage = "1" });
                s.Replies["/billoperation/getBatchInfoByBatchSKU"] = "{\"code\":200,\"data\":[{\"batchno\":\"B240501\",\"producedate\":\"2024-05-01\",\"invaliddate\":\"2026-04-30\"}]}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"message\":\"修改完成\",\"data\":null}";
                List<string> seen = Run<FrmTwoLists>(frm, "tradeShipDetails", f =>
                {
                    // FrmTwoLists keeps its editable grid inside its EBCtrl field, so the grid is
                    // searched for there.
                    Put(Grid((Control)typeof(FrmTwoLists).GetField("EBCtrl", Any).GetValue(f)), 0, "cbatch", "B240501");
                    PopDevRefTests.Click(f, "保存");
                });
                Assert.Equal(new[] { "修改完成" }, seen);
                JObject b = OrderListTests.Body(s, "/billoperation/doaction");
                Assert.Equal("saveshipdetail", (string)b["action"]);
                // externalData has exactly one array-valued property, holding the one ship line,
                // whose cbatch must be the typed batch.
                Assert.Equal("B240501", (string)JObject.Parse((string)b["externalData"]).Properties().Select(p => p.Value).OfType<JArray>().Single().Single()["cbatch"]);
            }
        }
    }
}
