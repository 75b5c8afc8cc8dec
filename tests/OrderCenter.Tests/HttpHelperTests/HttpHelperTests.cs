/*
 * Tests for HttpHelper.Login and the legacy post, run against a LocalServer. Login reads a reply
 * whose code is the string "200" and fills static and instance state: token, web URL, auth codes,
 * organisations, sensitive-column rights and card edit rights. A reply that carries a user list
 * either logs in by that user's id or keeps the choices for a picker. The legacy post wraps the
 * Asc form of its JSON in a "body" property, and ParseTools.Parsemsg turns the reply into typed
 * results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using SelsaRo.U8.OrderCenter.HttpHelper;
using Xunit;
using Helper = SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper;

namespace OrderCenter.Tests.HttpHelperTests
{
    /// <summary>HttpHelper.Login and the legacy encrypted post, as the portal calls them, against a local server.</summary>
    [Collection("HttpHelper")]
    public class HttpHelperTests
    {
        /// <summary>
        /// A full successful login reply; the second organisation has org_code but no org_name.
        /// </summary>
        const string Ok = "{\"code\":\"200\",\"message\":\"ok\",\"data\":{\"token\":\"T1\",\"userType\":\"1\",\"orgId\":\"9\",\"omsWebUrl\":\"http://web\",\"authCodes\":[\"ECORDER0120\",\"A2\"],"
            + "\"userOrgs\":[{\"org\":\"1\",\"org_name\":\"Org1\"},{\"org\":\"2\",\"org_code\":\"O2\"}],\"sensDataAuths\":{\"ds.price\":\"0\"}}}";
        /// <summary>
        /// A multi-user reply: a temporary token and a user list, where USERS is replaced by extra
        /// users or nothing.
        /// </summary>
        const string Multi = "{\"code\":\"200\",\"data\":{\"token\":\"TMP\",\"userList\":[{\"userId\":\"u1\",\"tenantName\":\"A\"}USERS]}}";

        [Fact]
        public void GoodLoginSetsTokenAuthCodesOrgsAndCardEditRights()
        {
            using (var s = new LocalServer())
            {
                s.Replies["/user/login"] = Ok;
                var h = new Helper();
                // The last two arguments, a user id and a token, are empty for a first login by
                // name and password.
                Assert.True(h.Login(s.Url, "u", "p", "", ""));
                Assert.Equal("T1", Helper.TOKEN);
                Assert.Equal("http://web", Helper.WebURL);
                Assert.Equal(new[] { "ECORDER0120", "A2" }, h.GetAuthCodes());
                Assert.False(h.bAdmin());
                Assert.Equal("9", h.LoginOrgId);
                // The organisation list is rebuilt with isdefault true on the first entry only,
                // and org_code standing in for a missing org_name.
                Assert.Equal("[{\"org\":\"1\",\"isdefault\":true,\"org_name\":\"Org1\"},{\"org\":\"2\",\"isdefault\":false,\"org_name\":\"O2\"}]", h.GetUserOrg());
                // sensDataAuths is copied into the static column rights, keyed by "table.column".
                Assert.Equal("0", Helper.AuthColInfo.colDic["ds.price"]);
                // Card edit rights are static and are filled from this login's reply.
                Assert.True(PubParams.authCardEdits.CardAndAuthEdit["cReview"]);
                Assert.False(PubParams.authCardEdits.CardAndAuthEdit["sendVoucher"]);
                Assert.Contains("\"username\":\"u\"", s.Requests["/user/login"]);
            }
        }

        [Fact]
        public void MultiUserReplyKeepsTheChoicesAndReturnsFalse()
        {
            using (var s = new LocalServer())
            {
                s.Replies["/user/login"] = Multi.Replace("USERS", ",{\"userId\":\"u2\",\"tenantName\":\"B\"}");
                var h = new Helper();
                // With more than one user, Login returns false and keeps the reply for the picker
                // instead of choosing.
                Assert.False(h.Login(s.Url, "u", "p", "", ""));
                Assert.Equal(new[] { "A", "B" }, h.MultiUserInfos.data.userList.ConvertAll(u => u.tenantName));
                Assert.False(s.Requests.ContainsKey("/user/loginByUserId"));

                // the picked user then logs in by id with the kept token
                s.Replies["/user/loginByUserId"] = Ok;
                // The picked user id and the kept temporary token are passed back into Login.
                Assert.True(new Helper().Login(s.Url, "u", "p", "u2", h.MultiUserInfos.data.token));
                // The stored request joins the body and the query, so the token travels in the
                // query string while the body holds only the user id.
                Assert.Equal("{\"userId\":\"u2\"}?token=TMP", s.Requests["/user/loginByUserId"]);
            }
        }

        [Fact]
        public void SingleUserListLogsInByThatUser()
        {
            using (var s = new LocalServer())
            {
                // An empty replacement leaves u1 as the only user.
                s.Replies["/user/login"] = Multi.Replace("USERS", "");
                s.Replies["/user/loginByUserId"] = Ok;
                // With one user, Login goes on to log in by that user's id without asking and
                // returns true.
                Assert.True(new Helper().Login(s.Url, "u", "p", "", ""));
                Assert.Equal("{\"userId\":\"u1\"}?token=TMP", s.Requests["/user/loginByUserId"]);
                Assert.Equal("T1", Helper.TOKEN);
            }
        }

        [Fact]
        public void Non200CodeGivesTheServerMessage()
        {
            using (var s = new LocalServer())
            {
                s.Replies["/user/login"] = "{\"code\":\"500\",\"message\":\"bad password\",\"data\":{\"token\":null}}";
                var h = new Helper();
                Assert.False(h.Login(s.Url, "u", "p", "", ""));
                // When data is present, a non-200 code gives false and keeps the server message in
                // errmessage.
                Assert.Equal("bad password", h.errmessage);
                s.Replies["/user/login"] = "{\"code\":\"500\",\"message\":\"down\"}";
                // Without a data member, Login throws an Exception whose message is the raw reply
                // text.
                Assert.Equal("{\"code\":\"500\",\"message\":\"down\"}", Assert.Throws<Exception>(() => h.Login(s.Url, "u", "p", "", "")).Message);
            }
        }

        [Fact]
        public void LegacyPostSendsAesBodyAndParsesTheDatasetReply()
        {
            // Two typed columns in table T; the null in the second row must come back as DBNull.
            string plain = "{\"code\":1,\"msg\":\"\",\"data\":{\"$schema\":{\"Info\":[\"T\",\"id\",\"System.Int32\",\"T\",\"name\",\"System.String\"]},\"T\":[[1,\"a\"],[2,null]]}}";
            using (var s = new LocalServer())
            {
                s.Replies["/svc/query"] = "\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(plain)) + "\"";
                // The static session key is cleared so the expected body can be built with
                // Helper.Asc as below.
                Helper.SessionKey = null;
                // The method name is added to the base URL as a path segment, giving /svc/query.
                string reply = new Helper().post(s.Url + "/svc", "query", new Dictionary<string, string> { { "SqlStr", "x" } });
                Assert.Equal("{\"body\":\"" + Helper.Asc("{\"SqlStr\":\"x\"}") + "\"}", s.Requests["/svc/query"]);
                var r = ParseTools.Parsemsg<DataTable>(reply);
                Assert.Equal(1, r.code);
                // The column type comes from the schema's System.Int32, not from the JSON numbers.
                Assert.Equal(typeof(int), r.data.Columns["id"].DataType);
                Assert.Equal(2, r.data.Rows[1]["id"]);
                Assert.Equal(DBNull.Value, r.data.Rows[1]["name"]);
            }
        }

        [Fact]
        public void ParsemsgReadsDataSetsAndFailureReplies()
        {
            // Both tables are filled from one schema list, and an ISO date string becomes a
            // DateTime in column d.
            var ds = ParseTools.Parsemsg<DataSet>("{\"code\":1,\"msg\":\"\",\"data\":{\"$schema\":{\"Info\":[\"A\",\"x\",\"System.String\",\"B\",\"d\",\"System.DateTime\"]},\"A\":[[\"1\"]],\"B\":[[\"2020-01-02T03:04:05\"]]}}").data;
            Assert.Equal("1", ds.Tables["A"].Rows[0]["x"]);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), ds.Tables["B"].Rows[0]["d"]);
            // A failure reply without data still yields its code and msg, whatever the data type
            // parameter.
            var failed = ParseTools.Parsemsg<bool>("{\"code\":-1,\"msg\":\"no right\"}");
            Assert.Equal(-1, failed.code);
            Assert.Equal("no right", failed.msg);
        }
    }
}
