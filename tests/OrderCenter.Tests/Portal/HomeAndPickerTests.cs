/*
 * Opens home-page entries through the portal's private card handler and checks the filter
 * conditions of the list query each one sends. It also covers the organisation control and the
 * order card's cascading region boxes. DrillDown builds a FormPortal without running its
 * constructor, hosts a tab control for it in a visible form, raises the handler, and pumps
 * messages until /bill/list is requested, then waits briefly before reading the conditions from
 * the recorded body. Tests that change static state restore it in finally blocks. The region test
 * wires a FrmVoucher to a hand-built template, picks a province and city as a user would, and
 * checks the parent codes sent and the saved JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.Portal;
using SelsaRo.U8.OrderCenter.VoucherControl;
using Xunit;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The home page's entries as the portal opens them (the list asks for the rows its count stands for), and the order card's province/city/district boxes.</summary>
    [Collection("HttpHelper")]
    public class HomeAndPickerTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>Opens the home-page entry of this scheme in the portal's tabs, shown; returns the filter conditions of the list query it sends (field -> value1).</summary>
        static Dictionary<string, string> DrillDown(LocalServer s, string scheme)
        {
            // Drops any earlier list request, so the wait below sees only the one this entry
            // sends.
            lock (s.Requests) s.Requests.Remove("/bill/list");
            // The constructor is skipped; only the tab control, helper and base URL set next are
            // given to the portal.
            var portal = (FormPortal)FormatterServices.GetUninitializedObject(typeof(FormPortal));
            var tabs = new DevExpress.XtraTab.XtraTabControl { Dock = DockStyle.Fill };
            typeof(FormPortal).GetField("outerTabControl", Any).SetValue(portal, tabs);
            portal.Helper = PubFuncYH.helper;
            portal.OriUrl = s.Url;
            // 列表加载的线程弹出的提示框随时关掉，请求发出后再等它加载完
            using (ModalForms.Close(new List<string>(), ModalForms.IsMessageBox))
            using (var host = new Form { ClientSize = new System.Drawing.Size(1100, 650) })
            {
                host.Controls.Add(tabs);
                tabs.TabPages.Add(new DevExpress.XtraTab.XtraTabPage { Text = "首页" });
                host.Show();
                typeof(FormPortal).GetMethod("Dsform1_WaitDoToCardHandleEvent", Any).Invoke(portal, new object[] { scheme, new Dictionary<string, object>() });
                // Waits up to 20 seconds for the list request while pumping messages so the form
                // can load, then pumps 2 more seconds so loading finishes.
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !s.Requests.ContainsKey("/bill/list");)
                    Application.DoEvents();
                for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end;)
                    Application.DoEvents();
            }
            // Keys each condition by its cellInfo FieldName with value1 as the value; two
            // conditions on the same field would make ToDictionary throw.
            return OrderListTests.Body(s, "/bill/list")["externalData"]["ebFilterConditions"].ToDictionary(c => (string)c["cellInfo"]["FieldName"], c => (string)c["value1"]);
        }

        [Fact]
        public void HomeEntriesOpenTheirListWithTheConditionOfTheirCount()
        {
            EBFilterTests.EBFilterTests.PortalConfigFiles();
            // Files already in SelectFieldInfo are recorded so that finally deletes only the
            // layouts this test creates.
            string layouts = Directory.CreateDirectory(Path.Combine(Application.StartupPath, "SelectFieldInfo")).FullName;
            var kept = Directory.GetFiles(layouts);
            // Saved so finally can put the flag back after the entries are opened.
            string flag = ConstClass.INDEXTOCARDFlAG;
            using (var s = new LocalServer())
            try
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Four groups, each with one tid column, covering the order list, its two body
                // pages and the refund body.
                string groups = string.Join(",", new[] { "Table_3", "ec_tradeorder_body_page_base_data", "ec_tradeorder_body_page_promotion_data", "ec_refundorder_body_page_base_data" }.Select(g =>
                    "{\"cGroupCode\":\"" + g + "\",\"controls\":[{\"cName\":\"tid\",\"cItemName\":\"tid\",\"cCaption\":\"平台单号\",\"cShowCaption\":\"平台单号\",\"iOrder\":\"1\",\"iColWidth\":\"80\",\"bShowIt\":\"true\",\"bHidden\":\"false\",\"bMustSelect\":\"false\",\"bNeedSum\":\"false\",\"cSubId\":\"EC\",\"bEnum\":\"false\",\"cEnumString\":\"\",\"cControlType\":\"Input\",\"bCanModify\":\"false\",\"iFieldType\":\"1\"}]}"));
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[" + groups + "]}}}}";
                s.Replies["/bill/vouchdetail"] = "{\"code\":200,\"data\":{}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"data\":\"0\"}";
                s.Replies["/bill/list"] = "{\"code\":200,\"data\":{\"recordCount\":0,\"recordList\":[]}}";
                // 挂起订单：订单列表，条件栏里挂起=是、关闭=否，下单时间为最近3个月
                Dictionary<string, string> hold = DrillDown(s, "hold");
                Assert.Equal("1", hold["isHold"]);
                Assert.Equal("0", hold["isClosed"]);
                // The created condition is 90 days before today at midnight.
                Assert.Equal(DateTime.Today.AddDays(-90).ToString("yyyy-MM-dd 00:00:00"), hold["created"]);
                // 退换货未审核：退换货单列表，查询栏里审核=否、关闭=否
                Dictionary<string, string> unaudited = DrillDown(s, "refundunAudit");
                Assert.Equal("0", unaudited["isAuditing"]);
                Assert.Equal("0", unaudited["isClosed"]);
                // The unaudited refund entry adds no inbound_status condition.
                Assert.False(unaudited.ContainsKey("inbound_status"));
            }
            finally
            {
                ConstClass.INDEXTOCARDFlAG = flag;
                foreach (string f in Directory.GetFiles(layouts).Except(kept)) File.Delete(f);
            }
        }

        [Fact]
        public void AfterReLoginTheHomeCountsAreAskedForTheLoginOrganisation()
        {
            // ContionRef and curOrg are static, so they are saved here and restored in finally.
            string contionRef = SelsaRo.U8.OrderCenter.HttpHelper.PubParams.ContionRef, curOrg = PubFuncYH.curOrg;
            using (var s = new LocalServer())
            try
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"data\":\"{}\"}";
                // 重新登录：组织框选中登录时的组织（不是第一个）
                var org = new SelsaRo.U8.OrderCenter.UserOrgCtrl { LoginOrgId = "2" };
                org.SetDataSource("[{\"org\":\"1\",\"org_name\":\"杭州总部\"},{\"org\":\"2\",\"org_name\":\"宁波分公司\"}]");
                Assert.Equal("宁波分公司", org.OrgName);
                PubFuncYH.GetIndexData(ConstClass.ActionGetIndexData, "2024-06-01 10:00:00");
                // The counts request carries curOrg 2, the organisation selected at login.
                Assert.Equal("2", (string)OrderListTests.Body(s, "/billoperation/doaction")["externalData"]["curOrg"]);
            }
            finally
            {
                SelsaRo.U8.OrderCenter.HttpHelper.PubParams.ContionRef = contionRef;
                PubFuncYH.curOrg = curOrg;
            }
        }

        [Fact]
        public void RefusedOrganisationSwitchKeepsTheFormerOneChosen()
        {
            string contionRef = SelsaRo.U8.OrderCenter.HttpHelper.PubParams.ContionRef, curOrg = PubFuncYH.curOrg;
            using (var s = new LocalServer())
            try
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // A 500 reply refuses the switch.
                s.Replies["/user/changeOrgOrShop"] = "{\"code\":500,\"message\":\"无权切换\"}";
                var org = new SelsaRo.U8.OrderCenter.UserOrgCtrl { LoginOrgId = "1" };
                org.SetDataSource("[{\"org\":\"1\",\"org_name\":\"杭州总部\"},{\"org\":\"2\",\"org_name\":\"宁波分公司\"}]");
                var box = (DevExpress.XtraEditors.LookUpEdit)typeof(SelsaRo.U8.OrderCenter.UserOrgCtrl).GetField("lookUpEdit1", Any).GetValue(org);
                var seen = new List<string>();
                using (ModalForms.Close(seen, ModalForms.IsMessageBox))
                    box.EditValue = "2";
                Assert.Equal(new[] { "切换失败！" }, seen);
                // The box, OrgId and OrgName all fall back to organisation 1.
                Assert.Equal("1", box.EditValue);
                Assert.Equal("1", org.OrgId);
                Assert.Equal("杭州总部", org.OrgName);
            }
            finally
            {
                SelsaRo.U8.OrderCenter.HttpHelper.PubParams.ContionRef = contionRef;
                PubFuncYH.curOrg = curOrg;
            }
        }

        static string Regions(params string[] codeAndName)
        {
            // Each "code:name" entry becomes a region whose id and code are both the code, so
            // "33:浙江省" gives id 33 and code 33; level is always 1.
            return new JObject(new JProperty("code", 200), new JProperty("data", new JArray(codeAndName.Select(x => new JObject(
                new JProperty("id", x.Split(':')[0]), new JProperty("code", x.Split(':')[0]), new JProperty("name", x.Split(':')[1]), new JProperty("level", "1")))))).ToString();
        }

        /// <summary>Picks the item of this text in the card's box of this field; with leave, leaves the box too (the value goes into the card's data), as a user does.</summary>
        static void Pick(List<HeadCell> cells, string field, string text, bool leave)
        {
            // Single throws if the field has no head cell or more than one.
            var box = (DevExpress.XtraEditors.ComboBoxEdit)cells.Single(c => c.FieldName == field).ctrlFieldValue;
            // Selects by the item's position; a text not in the list gives index -1.
            box.SelectedIndex = box.Properties.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(text);
            if (leave)
                typeof(Control).GetMethod("OnLostFocus", Any).Invoke(box, new object[] { EventArgs.Empty });
        }

        static string[] Items(List<HeadCell> cells, string field)
        {
            return ((DevExpress.XtraEditors.ComboBoxEdit)cells.Single(c => c.FieldName == field).ctrlFieldValue).Properties.Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        [Fact]
        public void ProvinceAndCityBoxesListTheChosenPlacesChildrenAndBothAreSaved()
        {
            using (var s = new LocalServer())
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                s.Replies["/bill/query/region"] = Regions("33:浙江省", "44:广东省");
                var head = new DataTable();
                foreach (string c in new[] { "tid", "cShopID", "created", "receiver_name", "receiver_mobile", "isInvoice", "cShipMode", "payment", "post_fee", "receiver_state", "receiver_city", "receiver_district" }) head.Columns.Add(c);
                // State, city and district start empty, so no region is chosen yet.
                head.Rows.Add("XS1", "1001", "2024-06-01 10:00:00", "李四", "13900000000", "0", "EnterpriseDeliver", "59", "0", "", "", "");
                var body = new DataTable();
                foreach (string c in new[] { "product_code", "num", "price", "payment", "total_fee", "post_fee", "isGift", "goodtype" }) body.Columns.Add(c);
                body.Rows.Add("BD-002", "1", "59", "59", "59", "0", "0", "0");
                var v = new FrmVoucher { bAdd = true, Action = "tradeaddone" };
                // 模板：省、市、区为地区下拉（字段类型10），参照标识 state、city、district
                var headTemplate = new DataTable { Columns = { "fieldname", "showit", "refid", "refertype", "fieldtype", "cardformula1", "isnull" } };
                headTemplate.Rows.Add("receiver_state", "true", "state", "0", "10", "省", "");
                headTemplate.Rows.Add("receiver_city", "true", "city", "0", "10", "市", "");
                headTemplate.Rows.Add("receiver_district", "true", "district", "0", "10", "区", "");
                typeof(FrmVoucher).GetField("dtHeadTemplate", Any).SetValue(v, headTemplate);
                typeof(FrmVoucher).GetField("dtBodyTemplate", Any).SetValue(v, new DataTable { Columns = { "fieldname", "cardformula1", "isnull" } });
                var ctrl = (EBControl)typeof(FrmVoucher).GetField("EBCtrl", Any).GetValue(v);
                ctrl.SetVoucherTemplateInfo(null, headTemplate, null, null, null);
                ctrl.SetVoucherDataInfo(head, body, null, null);
                // Showing the card builds the head cells and fills the province box from the first
                // region reply.
                ctrl.ShowVoucher(false);
                // m_headCells is private; its cells give access to each field's combo box.
                var cells = ((System.Collections.IEnumerable)typeof(EBControl).GetField("m_headCells", Any).GetValue(ctrl)).Cast<HeadCell>().ToList();
                // Each region list starts with an empty item, followed by the names in reply
                // order.
                Assert.Equal(new[] { "", "浙江省", "广东省" }, Items(cells, "receiver_state"));

                s.Replies["/bill/query/region"] = Regions("3301:杭州市", "3302:宁波市");
                // Picking the province asks for its children with parentCode 33, and the city box
                // takes that reply.
                Pick(cells, "receiver_state", "浙江省", true);
                Assert.Equal("33", (string)OrderListTests.Body(s, "/bill/query/region")["parentCode"]);
                Assert.Equal(new[] { "", "杭州市", "宁波市" }, Items(cells, "receiver_city"));

                s.Replies["/bill/query/region"] = Regions("330106:西湖区", "330108:滨江区");
                // Picking the city asks with parentCode 3301, and the district box takes that
                // reply.
                Pick(cells, "receiver_city", "杭州市", true);
                Assert.Equal("3301", (string)OrderListTests.Body(s, "/bill/query/region")["parentCode"]);
                Assert.Equal(new[] { "", "西湖区", "滨江区" }, Items(cells, "receiver_district"));

                string json = null;
                // Captures the JSON the card hands to its save event.
                v.eventSaveJson += (j, closed, id, pubts, page, a) => json = j;
                var seen = new List<string>();
                // Every modal form is closed and recorded, so an empty list shows the save raised
                // no dialog.
                using (ModalForms.Close(seen, f => f.Modal))
                    v.SaveVoucherClosePage();
                Assert.Empty(seen);
                // The saved JSON holds the region names, not their codes.
                Assert.Equal("浙江省", (string)JObject.Parse(json)["receiver_state"]);
                Assert.Equal("杭州市", (string)JObject.Parse(json)["receiver_city"]);
            }
        }
    }
}
