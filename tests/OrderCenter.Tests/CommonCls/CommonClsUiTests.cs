/*
 * Tests for the shared library's server SQL helper and two login-side forms. GetDataTable is
 * driven against a LocalServer that answers /common/query with a JSON string holding base64 UTF-8
 * text. The server-setting form is driven against a temporary config file. The multi-user picker
 * is driven through its Shown event. The class is in the "HttpHelper" xUnit collection, so it
 * never runs in parallel with other tests that change HttpHelper's static URL and session key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using Xunit;
using Helper = SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper;

namespace OrderCenter.Tests.CommonCls
{
    /// <summary>The shared library's server SQL helper and the login-side dialogs, as the portal uses them.</summary>
    [Collection("HttpHelper")]
    public class CommonClsUiTests
    {
        [Fact]
        public void GetDataTableSendsTheSqlToCommonQueryAndNamesTheTable()
        {
            // Reply shape read by the helper: $schema.Info lists table, column and type in threes,
            // and "T" holds that table's rows as arrays in column order.
            string ok = "{\"code\":1,\"msg\":\"\",\"data\":{\"$schema\":{\"Info\":[\"T\",\"ccodeid\",\"System.String\"]},\"T\":[[\"01\"]]}}";
            using (var s = new LocalServer())
            {
                // The reply is a JSON string whose content is the base64 of the UTF-8 reply text,
                // the same wrapping the legacy post test uses.
                s.Replies["/common/query"] = "\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(ok)) + "\"";
                // An empty JSON string is enough for the warm-up post below, whose reply is not
                // checked.
                s.Replies["/other"] = "\"\"";
                Helper.URL = s.Url;
                // Clearing the static session key makes these posts start from the same state as
                // the legacy post test, whose expected body is built the same way.
                Helper.SessionKey = null;
                // the portal's own helper has already been used when a card runs its lookups
                new Helper().post(s.Url + "/other", "", "{}");
                // The second argument becomes the table name, checked below, rather than the "T"
                // named in the schema.
                DataTable dt = PubFuncList.GetDataTable("select ccodeid from hr_ct007", "body");
                // The SQL goes out as {"SqlStr":...} passed through Helper.Asc and wrapped in a
                // "body" property.
                Assert.Equal("{\"body\":\"" + Helper.Asc("{\"SqlStr\":\"select ccodeid from hr_ct007\"}") + "\"}", s.Requests["/common/query"]);
                Assert.Equal("body", dt.TableName);
                Assert.Equal("01", dt.Rows[0]["ccodeid"]);

                // A code of 0 with null data stands for a failed query.
                s.Replies["/common/query"] = "\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"code\":0,\"msg\":\"bad sql\",\"data\":null}")) + "\"";
                // A failed query yields an empty table instead of an exception.
                Assert.Equal(0, PubFuncList.GetDataTable("x", "t").Rows.Count);
            }
        }

        [Fact]
        public void ServerSettingWritesClientUrlAndCreatesAMissingUpdateUrl()
        {
            // GetTempFileName creates the file, and the next line replaces its content with a
            // config that has no othersetting section.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><EBServerCSC><loginsetting><clienturl value=\"http://old\" /></loginsetting></EBServerCSC></configuration>");
            using (var frm = new FrmServerSetting { strFilePath = file, langid = "zh" })
            {
                // Showing the form loads the file, which fills txtClientUrl from clienturl/@value.
                frm.Show();
                Assert.Equal("http://old", frm.Controls["txtClientUrl"].Text);
                frm.Controls["txtClientUrl"].Text = "http://127.0.0.1:8090";
                frm.Controls["txtUssUrl"].Text = "http://127.0.0.1:8091/Update.asmx";
                ((Button)frm.Controls["btnOK"]).PerformClick();
            }
            var doc = new XmlDocument();
            doc.Load(file);
            // OK writes the new client URL back onto the existing clienturl node.
            Assert.Equal("http://127.0.0.1:8090", doc.SelectSingleNode("/configuration/EBServerCSC/loginsetting/clienturl/@value").Value);
            // othersetting/ussurl did not exist in the file, so OK must have created both elements
            // and the value attribute.
            Assert.Equal("http://127.0.0.1:8091/Update.asmx", doc.SelectSingleNode("/configuration/EBServerCSC/othersetting/ussurl/@value").Value);
        }

        [Fact]
        public void MultiUserReturnsThePickedUserWithTheTemporaryTokenOrReenablesLogin()
        {
            // Two candidate users share the temporary token TMP, which the form hands back with
            // whichever user is picked.
            var info = new MultiUserInfo { data = new MultiUserInfo.MultiUserData { token = "TMP", userList = new List<MultiUserInfo.UserItem> {
                new MultiUserInfo.UserItem { userId = "u1", tenantName = "A" }, new MultiUserInfo.UserItem { userId = "u2", tenantName = "B" } } } };
            string picked = null;
            // Nullable so that Assert.True below fails if the event never fires.
            bool? active = null;
            var frm = new FrmMultiUser(info);
            frm.loginInfoReturnHandleEvent += (user, token) => picked = user + "/" + token;
            // Shown fires after ShowDialog has opened the form, so the focus change and click run
            // inside its modal loop and close it.
            frm.Shown += (s, e) =>
            {
                ((GridView)((GridControl)frm.Controls["gridControl1"]).MainView).FocusedRowHandle = 1;
                ((Button)frm.Controls["btnOK"]).PerformClick();
            };
            frm.ShowDialog();
            // Row handle 1 is the second user, so the event gets "u2" and the list's token.
            Assert.Equal("u2/TMP", picked);

            frm = new FrmMultiUser(info);
            frm.activeLoginBtnHandleEvent += a => active = a;
            // Cancel raises the event that lets the login screen re-enable its login button, with
            // true as the argument.
            frm.Shown += (s, e) => ((Button)frm.Controls["btnCancel"]).PerformClick();
            frm.ShowDialog();
            Assert.True(active);
        }
    }
}
