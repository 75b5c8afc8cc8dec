/*
 * Runs the reference controls against a local HTTP server and checks both sides: the request body
 * the server recorded for each path, and the rows the control loaded from the reply. The drop-down
 * and product-popup tests use the server from PopDevRefTests. The SQL test uses LocalServer with a
 * canned base64 reply, and writes a temporary RefCtrlSet.xml beside the runner that it restores
 * afterwards. The "HttpHelper" collection keeps these tests from overlapping others that change
 * HttpHelper statics such as SessionKey.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using OrderCenter.Tests.PopDevRefCtrlTests;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.PopDevRefCtrl;
using SelsaRo.U8.OrderCenter.RefCtrl;
using Xunit;
using Helper = SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper;

namespace OrderCenter.Tests.RefCtrlTests
{
    /// <summary>The drop-down reference (EBRefCtrl) and the popup of PopRefCtrl (FrmPopRef), against a local order server.</summary>
    [Collection("HttpHelper")]
    public class RefCtrlTests
    {
        [Fact]
        public void DropDownFillsThePickerFromTheReferenceService()
        {
            // The server keeps the last request body for each path in Requests, which the asserts
            // read once the popup has opened.
            using (var s = PopDevRefTests.Server())
            using (var form = new Form())
            {
                var r = new EBRefCtrl { RefId = "u8c-userdefine.pb_userdefine", editFieldName = "CustomItem_define1", bHeader = true };
                form.Controls.Add(r);
                form.Show();
                r.ShowPopUp();
                // Index 1 is the second row of the server's reply, so this checks that the
                // picker's table holds the returned codes in their order.
                Assert.Equal("W02", r.mDataSourceTable.Rows[1]["code"]);
                // The request carries RefId as refCode, plus editFieldName and bHeader as set on
                // the control, an empty billnum and likeValue, and page 1 of 1000 rows.
                Assert.Contains("\"refCode\":\"u8c-userdefine.pb_userdefine\",\"key\":\"code\",\"billnum\":\"\",\"likeValue\":\"\",\"pageSize\":1000,\"pageIndex\":1,\"editFieldName\":\"CustomItem_define1\",\"bHeader\":true", s.Requests["/bill/ref/getRefData"]);
            }
        }

        [Fact]
        public void SqlSourceQueriesTheConfiguredTableWithTheCondition()
        {
            string dir = Path.Combine(Application.StartupPath, "ConfigFiles");
            string file = Path.Combine(dir, "SelsaRo.U8.OrderCenter.RefCtrlSet.xml");
            // Any RefCtrlSet.xml already beside the runner is kept so the finally block can put it
            // back; null means there was none, and the written file is deleted.
            string shipped = File.Exists(file) ? File.ReadAllText(file) : null;
            Directory.CreateDirectory(dir);
            // The filter maps refid ref_city to table city with fields code,name and base
            // condition 1=1; the control's own Condition is expected to be joined to it with
            // "and".
            File.WriteAllText(file, "<root><filters><filter refid=\"ref_city\" fields=\"code,name\" table=\"city\" condition=\"1=1\" valuefield=\"code\" displayfield=\"name\">"
                + "<items><item fieldname=\"name\" caption=\"城市\"/></items></filter></filters></root>");
            // The reply's schema lists columns code and name of table T, followed by one row
            // 0501/C1; the reply is sent base64-encoded as a JSON string.
            string plain = "{\"code\":1,\"msg\":\"\",\"data\":{\"$schema\":{\"Info\":[\"T\",\"code\",\"System.String\",\"T\",\"name\",\"System.String\"]},\"T\":[[\"0501\",\"C1\"]]}}";
            try
            {
                using (var s = new OrderCenter.Tests.HttpHelperTests.LocalServer())
                using (var form = new Form())
                {
                    s.Replies["/common/query"] = "\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(plain)) + "\"";
                    Helper.SessionKey = null;
                    var h = new Helper();
                    h.SetHandlerProxy("0"); // the shared client is new again before and after this test's post (see the HTTP helper's post)
                    var r = new EBRefCtrl { RefId = "ref_city", SourceFrom = DataSourceFrom.Sql, Condition = "cpcodeid='05'", OriUrl = s.Url, m_Helper = h };
                    form.Controls.Add(r);
                    form.Show();
                    r.ShowPopUp();
                    // The expected body wraps "select code,name from city where 1=1 and
                    // cpcodeid='05'" as SqlStr, passes it through Helper.Asc, and puts the result
                    // under body.
                    Assert.Equal("{\"body\":\"" + Helper.Asc("{\"SqlStr\":\"select code,name from city where 1=1 and cpcodeid='05'\"}") + "\"}", s.Requests["/common/query"]);
                    // C1 in row 0 shows that the base64 reply was decoded and its rows were loaded
                    // by the schema's column names.
                    Assert.Equal("C1", r.mDataSourceTable.Rows[0]["name"]);
                    h.SetHandlerProxy("0");
                }
            }
            finally
            {
                if (shipped == null) File.Delete(file); else File.WriteAllText(file, shipped);
            }
        }

        [Fact]
        public void ProductPopupPagesBy500AndReturnsTheChosenRowWithItsFields()
        {
            using (var s = PopDevRefTests.Server())
            {
                var cell = new HeadCellInfo { fieldname = "product_code", cRefRetId = "{\"product_code\":\"code\"}" };
                // The constructor alone queries the server: the asserts run right after it,
                // without the form being shown.
                var f = new FrmPopRef(cell, "ec_productskuref", "product_code", "", "", "", "", null);
                // 商品参照在 RefCtrlSet.xml 中配置：值字段、显示字段取自配置
                Assert.Contains("\"key\":\"citemcode\"", s.Requests["/bill/ref/getRefData"]);
                // The product popup asks for 500 rows per page, while the drop-down asks for 1000.
                Assert.Contains("\"pageSize\":500,", s.Requests["/bill/ref/getRefData"]);
                string got = null;
                // The handler joins the refId, return field, value, display and the first row's
                // name with "|", so one Equal checks all of them.
                f.eventFrmReferOKClicked += (refId, returnfield, value, display, dt) => got = refId + "|" + returnfield + "|" + value + "|" + display + "|" + dt.Rows[0]["name"];
                ((CustomDevExpress)f.Controls[0]).gridView.GetDataRow(0)["selcol"] = true;
                PopDevRefTests.Click(f, "确定");
                // The value and return fields are both citemcode and the display field is
                // citemname, as configured, and A is the name in the first returned row.
                Assert.Equal("ec_productskuref|citemcode|citemcode|citemname|A", got);
            }
        }
    }
}
