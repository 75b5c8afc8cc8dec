/*
 * Drives EBControl the way the cards do. Template builds template rows, and Card loads a head and
 * body through them, shows the voucher in AddNew, and sets num without raising events. Tests then
 * edit through the DevExpress view, the head cells and the public setters, and read back the data
 * tables, the save JSON and whether the inner DataGridView starts editing. The region test points
 * the static HttpHelper.URL at a LocalServer and replaces its region reply before the picks that
 * follow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.VoucherControl;
using Xunit;

namespace OrderCenter.Tests.VoucherControlTests
{
    /// <summary>The voucher control (EBControl) as the portal's cards drive it: templates, data, edits and the save JSON.</summary>
    [Collection("HttpHelper")]
    public class EBControlTests
    {
        static DataTable Template(params string[] fields)
        {
            var t = new DataTable();
            // Each field gets fieldname and carditemname equal to its name, showit and canmodify
            // "True", and fieldtype "0".
            foreach (string c in new[] { "fieldname", "carditemname", "showit", "canmodify", "fieldtype" }) t.Columns.Add(c);
            foreach (string f in fields) t.Rows.Add(f, f, "True", "True", "0");
            return t;
        }

        /// <summary>A card: head (tid, memo) with one row, body (sku, num) with rows sku1/1 and sku2/2 in table tradeorderDetail.</summary>
        static EBControl Card(out DataTable head, out DataTable body)
        {
            head = new DataTable("data");
            head.Columns.Add("tid");
            head.Rows.Add("T1");
            body = new DataTable("tradeorderDetail");
            body.Columns.Add("sku");
            body.Rows.Add("sku1");
            body.Rows.Add("sku2");
            var c = new EBControl { Width = 1000 };
            c.SetVoucherTemplateInfo(null, Template("tid", "memo"), Template("sku", "num"), null, null);
            c.SetVoucherDataInfo(head, body, null, null);
            c.ShowVoucher();
            c.SetVoucherState(EBVoucherState.AddNew);
            string err = "";
            c.SetBodyValue_NoTrigger(0, "num", "1", ref err);
            c.SetBodyValue_NoTrigger(1, "num", "2", ref err);
            return c;
        }

        [Fact]
        public void BodyEditRaisesBodyValueChangedAndTheCardCanRewriteOrRejectIt()
        {
            var c = Card(out _, out DataTable body);
            var seen = new List<string>();
            // Setting ret to 0 rejects the edit; otherwise the value, passed by ref, is rewritten
            // and stored, so an entry of 5 is kept as 5.00.
            c.eventBodyValueChanged += (int row, string field, ref string value, string old, ref int ret) =>
            {
                // Records row/field/new/old; the first edit sees old value 2, which Card set on
                // row 1.
                seen.Add(row + "/" + field + "/" + value + "/" + old);
                if (value == "x") ret = 0;
                else value = value + ".00";
            };
            var view = (GridView)c.Controls.OfType<GridControl>().Single().MainView;

            // Editing row 1 from 2 to 5 fires the event once and stores 5.00.
            view.SetRowCellValue(1, "num", "5");
            Assert.Equal(new[] { "1/num/5/2" }, seen);
            Assert.Equal("5.00", c.GetBodyDataTableValue(1, "num"));

            // Entering "x" sets ret to 0, so the stored value stays 5.00.
            view.SetRowCellValue(1, "num", "x");
            Assert.Equal("5.00", c.GetBodyDataTableValue(1, "num"));

            string err = "";
            // The NoTrigger write raises no event, so seen still holds only the 5 and x edits, and
            // it lands straight in the caller's body table.
            Assert.True(c.SetBodyValue_NoTrigger(0, "num", "7", ref err));
            Assert.Equal("7", body.Rows[0]["num"]);
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void SaveJsonHoldsTheTypedHeadAndTheBodyRowsDeletedOnesOnlyWhenAsked()
        {
            var c = Card(out _, out _);
            string err = "";
            // memo is typed into its head cell's editor; the head table starts with only tid.
            c.Controls.OfType<Panel>().Single().Controls.OfType<HeadCell>().Single(h => h.FieldName == "memo").ctrlFieldValue.Text = "m";
            c.ProtectUnLoad();
            int row = c.AddLine();
            c.SetBodyValue_NoTrigger(row, "sku", "sku3", ref err);
            // Deleting row 0 (sku1) leaves sku2 and the added sku3.
            c.DelLine(0);

            // With false, deleted rows are left out; with true, sku1 comes back marked _status
            // "Delete".
            JObject json = JObject.Parse(c.GetDataSaveJson(false));
            Assert.Equal("T1", (string)json["tid"]);
            Assert.Equal("m", (string)json["memo"]);
            Assert.Equal(new[] { "sku2", "sku3" }, json["tradeorderDetail"].Select(r => (string)r["sku"]));

            JToken deleted = JObject.Parse(c.GetDataSaveJson(true))["tradeorderDetail"].Single(r => (string)r["_status"] == "Delete");
            Assert.Equal("sku1", (string)deleted["sku"]);
        }

        [Fact]
        public void ListDialogsTakeInputOutsideEditStatesWhileABrowsedCardAndADisabledListDoNot()
        {
            var c = Card(out _, out _);
            using (var f = new Form())
            {
                f.Controls.Add(c);
                f.Show();
                Application.DoEvents();
                DataGridView g = c.Controls.OfType<GridControl>().Single().Controls.OfType<DataGridView>().Single();
                Func<bool> takesInput = () =>
                {
                    // takesInput reports whether BeginEdit on the first cell started an edit, then
                    // ends it so the next probe starts from the same state.
                    g.CurrentCell = g.Rows[0].Cells[0];
                    bool editing = g.BeginEdit(false);
                    g.EndEdit();
                    return editing;
                };
                c.SetVoucherState(EBVoucherState.Browse);
                // Browse on the default card layout refuses input.
                Assert.False(takesInput());
                // With the SummaryOnly layout the grid still takes input in Browse; only Disabled
                // refuses it.
                c.LayOutType = EBVoucherLayOutType.SummaryOnly;
                c.SetVoucherState(EBVoucherState.Browse);
                Assert.True(takesInput());
                c.SetVoucherState(EBVoucherState.Disabled);
                Assert.False(takesInput());
            }
        }

        [Fact]
        public void ValuesForUnknownFieldsAreRefusedWithAnError()
        {
            var c = Card(out DataTable head, out _);
            string err = "";
            Assert.False(c.SetHeadValue_NoTrigger("nofield", "v", ref err));
            // The error text names the missing field.
            Assert.Equal("没有该fieldname nofield", err);
            err = "";
            // Row 5 does not exist in the two-row body, so the write is refused with some error.
            Assert.False(c.SetBodyValue_NoTrigger(5, "sku", "v", ref err));
            Assert.NotEqual("", err);
            // No changes in the head table show that neither refused write touched it.
            Assert.Null(head.GetChanges());
        }
    

        /// <summary>Region list reply of the order server: code:name pairs.</summary>
        static string Regions(params string[] codeAndName)
        {
            // Each "code:name" is split on ':' into id and code (the same part) and name, at level
            // 1, under code 200; for example, "33:浙江省" gives id 33 and code 33.
            return new JObject(new JProperty("code", 200), new JProperty("data", new JArray(codeAndName.Select(x => new JObject(
                new JProperty("id", x.Split(':')[0]), new JProperty("code", x.Split(':')[0]), new JProperty("name", x.Split(':')[1]), new JProperty("level", "1")))))).ToString();
        }

        [Fact]
        public void ANewProvinceEmptiesCityAndDistrictAndANewCityTheDistrict()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/query/region"] = Regions("33:浙江省", "44:广东省");
                var head = new DataTable("data") { Columns = { "receiver_state", "receiver_city", "receiver_district" } };
                // All three fields start filled, so the test can see them emptied.
                head.Rows.Add("浙江省", "深圳市", "南山区");
                // 省、市、区为地区下拉（字段类型10），参照标识 state、city、district
                var template = new DataTable { Columns = { "fieldname", "showit", "canmodify", "fieldtype", "refid" } };
                template.Rows.Add("receiver_state", "True", "True", "10", "state");
                template.Rows.Add("receiver_city", "True", "True", "10", "city");
                template.Rows.Add("receiver_district", "True", "True", "10", "district");
                var c = new EBControl { Width = 1000 };
                c.SetVoucherTemplateInfo(null, template, Template("sku"), null, null);
                c.SetVoucherDataInfo(head, new DataTable("body") { Columns = { "sku" } }, null, null);
                c.ShowVoucher();
                c.SetVoucherState(EBVoucherState.AddNew);
                var boxes = c.Controls.OfType<Panel>().Single().Controls.OfType<HeadCell>().ToDictionary(h => h.FieldName, h => (DevExpress.XtraEditors.ComboBoxEdit)h.ctrlFieldValue);
                // 如用户所做：选中一项，再离开下拉框
                Action<string, string> pick = (field, text) =>
                {
                    // Selects the item whose text matches, then calls the protected OnLostFocus by
                    // reflection, as leaving the box would.
                    boxes[field].SelectedIndex = boxes[field].Properties.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(text);
                    typeof(Control).GetMethod("OnLostFocus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(boxes[field], new object[] { EventArgs.Empty });
                };

                // The reply is replaced before the province pick, so the next list served is the
                // cities.
                s.Replies["/bill/query/region"] = Regions("4401:广州市", "4403:深圳市");
                pick("receiver_state", "广东省");
                // A new province empties city and district in both the head table and the boxes.
                Assert.Equal(new[] { "广东省", "", "" }, new[] { "receiver_state", "receiver_city", "receiver_district" }.Select(c.GetHeadValue));
                Assert.Equal("", boxes["receiver_city"].Text);
                Assert.Equal("", boxes["receiver_district"].Text);

                s.Replies["/bill/query/region"] = Regions("440305:南山区");
                pick("receiver_city", "深圳市");
                pick("receiver_district", "南山区");
                // Picking a different city empties the district but keeps the province.
                pick("receiver_city", "广州市");
                Assert.Equal(new[] { "广东省", "广州市", "" }, new[] { "receiver_state", "receiver_city", "receiver_district" }.Select(c.GetHeadValue));
                Assert.Equal("", boxes["receiver_district"].Text);
            }
        }
    }
}
