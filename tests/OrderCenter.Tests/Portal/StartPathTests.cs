/*
 * Covers the portal's start path. StartPathTests signs in against a LocalServer through
 * PubFuncYH.Login and reads the menu tree, checking the static session values TOKEN, bAdmin and
 * authCodeList. It also drives FrmLoginNew's login button, its input checks and its wait box.
 * StartPathRulesTests covers Program's argument and idle-setting helpers, FormPortal's idle timer,
 * the update check against an in-process update service, and laying out an order list in a tab.
 * Private members are reached through Call and Field, which StartPathTests imports with using
 * static, and every test that edits a config file beside the exe puts the saved text back in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using OrderCenter.Tests.HttpHelperTests;
using SelsaRo.U8.OrderCenter.Portal;
using Xunit;
using static OrderCenter.Tests.Portal.StartPathRulesTests;

namespace OrderCenter.Tests.Portal
{
    /// <summary>The portal's sign-in as FrmLoginNew runs it: its checks, PubFuncYH.Login, then the menu list, against a local server (HttpHelper's statics).</summary>
    [Collection("HttpHelper")]
    public class StartPathTests
    {
        /// <summary>
        /// A successful login: token T9, userType "1", two auth codes and one org.
        /// </summary>
        const string Login = "{\"code\":200,\"message\":\"登录成功\",\"data\":{\"token\":\"T9\",\"userType\":\"1\",\"orgId\":\"1\",\"authCodes\":[\"ECORDER0110\",\"ECORDER018\"],\"userOrgs\":[{\"org\":\"1\",\"org_name\":\"总部\"}]}}";

        [Fact]
        public void GoodLoginKeepsSessionAndReadsTheMenuList()
        {
            using (var s = new LocalServer())
            {
                s.Replies["/user/login"] = Login;
                s.Replies["/menu/getMenuTree"] = "{\"code\":200,\"data\":[{\"name\":\"订单处理\",\"isSystem\":true,\"children\":[{\"name\":\"订单客审\"},{\"name\":\"订单列表\"}]}]}";
                // The login keeps the token, the auth codes and a non-admin flag in PubFuncYH
                // statics that later requests use.
                Assert.True(new PubFuncYH().Login(s.Url, "u", "p", "", ""));
                Assert.Equal("T9", PubFuncYH.TOKEN);
                Assert.False(PubFuncYH.bAdmin);
                Assert.Equal(new[] { "ECORDER0110", "ECORDER018" }, PubFuncYH.authCodeList);
                Assert.Equal(new List<string> { "订单客审", "订单列表" }, new PubFuncYH().getMenuTree());
                // The menu request carries the session token in its query.
                Assert.Contains("token=T9", s.Requests["/menu/getMenuTree"]);

                s.Replies["/menu/getMenuTree"] = "{\"code\":500,\"message\":\"无权限\"}";
                // A non-200 menu reply gives an empty list instead of an exception.
                Assert.Empty(new PubFuncYH().getMenuTree());
            }
        }

        [Fact]
        public void WrongPasswordThrowsTheServerReplyAndKeepsTheSession()
        {
            using (var s = new LocalServer())
            {
                s.Replies["/user/login"] = Login;
                // A first good login sets TOKEN to T9, so the check below can tell whether the
                // failed login touched it.
                new PubFuncYH().Login(s.Url, "u", "p", "", "");
                s.Replies["/user/login"] = "{\"code\":999,\"message\":\"用户名或密码错误\"}";
                // A failed login throws with the server's message and leaves the earlier session
                // token unchanged.
                var e = Assert.ThrowsAny<Exception>(() => new PubFuncYH().Login(s.Url, "u", "x", "", ""));
                Assert.Contains("用户名或密码错误", e.Message);
                Assert.Equal("T9", PubFuncYH.TOKEN);
            }
        }

        [Fact]
        public void SeveralTenantsGiveTheUserListThenLoginByTheChosenUser()
        {
            using (var s = new LocalServer())
            {
                // A reply with a userList in place of a session: the account belongs to several
                // tenants, and TMP is only a temporary token.
                s.Replies["/user/login"] = "{\"code\":200,\"data\":{\"token\":\"TMP\",\"userList\":[{\"userId\":\"7\",\"tenantName\":\"甲\"},{\"userId\":\"8\",\"tenantName\":\"乙\"}]}}";
                s.Replies["/user/loginByUserId"] = Login;
                var p = new PubFuncYH();
                // Login returns false with no error message and keeps the tenant list in
                // MultiUserInfos for the user to choose from.
                Assert.False(p.Login(s.Url, "u", "p", "", ""));
                Assert.Equal(2, p.MultiUserInfos.data.userList.Count);
                Assert.True(string.IsNullOrEmpty(p.errmessage));
                // The second call passes the chosen userId 8 and the temporary token, which sends
                // the login to loginByUserId instead of /user/login.
                Assert.True(new PubFuncYH().Login(s.Url, "u", "p", "8", p.MultiUserInfos.data.token));
                Assert.Contains("\"userId\":\"8\"", s.Requests["/user/loginByUserId"]);
                Assert.Contains("token=TMP", s.Requests["/user/loginByUserId"]);
            }
        }

        [Fact]
        public void EmptyUserOrPasswordIsRefusedBeforeAnyRequest()
        {
            using (var f = new FrmLoginNew())
            {
                // An empty user id is checked before the password; each check writes its own text
                // to lbl_errmsg.
                Field<Control>(f, "txtUserId").Text = "";
                Call(typeof(FrmLoginNew), f, "btnLogin_Click", null, EventArgs.Empty);
                Assert.Equal("用户名不能空，请输入!", Field<Control>(f, "lbl_errmsg").Text);
                Field<Control>(f, "txtUserId").Text = "admin";
                Field<Control>(f, "txtPassword").Text = "";
                Call(typeof(FrmLoginNew), f, "btnLogin_Click", null, EventArgs.Empty);
                Assert.Equal("密码不能为空，请输入!", Field<Control>(f, "lbl_errmsg").Text);
                // After a refused input, the login button stays enabled for another try.
                Assert.True(Field<Control>(f, "lbl_Login").Enabled);
            }
        }

        [Fact]
        public void WaitBoxClosesWhenTheLoginEndsBeforeItIsShown()
        {
            string config = Path.Combine(Application.StartupPath, "EBSpusConfig.xml");
            string saved = File.ReadAllText(config);
            // The static lock that the wait box's thread takes while the box is open.
            object gate = typeof(FrmLoginNew).GetField("obj", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using (var s = new LocalServer())
            using (var f = new FrmLoginNew())
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(saved);
                ((XmlElement)doc.SelectSingleNode("/configuration/EBServerCSC/loginsetting/clienturl")).SetAttribute("value", s.Url);
                doc.Save(config);
                s.Replies["/user/login"] = "{\"code\":999,\"message\":\"用户名或密码错误\"}";
                Field<Control>(f, "txtUserId").Text = "u";
                Field<Control>(f, "txtPassword").Text = "x";
                // 等待框的线程在此等到登录已结束才弹出它
                lock (gate)
                    Call(typeof(FrmLoginNew), f, "btnLogin_Click", null, EventArgs.Empty);
                // The failed login's message reaches the label while the test still holds the
                // lock.
                Assert.Equal("用户名或密码错误", Field<Control>(f, "lbl_errmsg").Text);
                // 等待框开着时它的线程占着锁
                Thread.Sleep(1000);
                // Entering the lock within five seconds shows the wait-box thread gave it up after
                // the login ended.
                Assert.True(Monitor.TryEnter(gate, 5000));
                Monitor.Exit(gate);
            }
            finally { File.WriteAllText(config, saved); }
        }
    }

    /// <summary>Program's argument and idle settings and the update check, with the settings beside the exe.</summary>
    [Collection("StartupPath")]
    public class StartPathRulesTests
    {
        /// <summary>
        /// Program is found by name through reflection, since the test cannot name the type
        /// directly.
        /// </summary>
        static readonly Type Program = typeof(FormPortal).Assembly.GetType("SelsaRo.U8.OrderCenter.Portal.Program");

        /// <summary>
        /// Calls a non-public or public, static or instance method by name; pass null as o for a
        /// static one.
        /// </summary>
        internal static object Call(Type t, object o, string name, params object[] args)
        {
            return t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(o, args);
        }

        [Fact]
        public void ArgumentLosesOneTrailingSlash()
        {
            // Cases with one slash, two slashes, no slash, a lone slash and an empty string.
            foreach (var c in new[] { "start##token##T##url##http://h##end/", "start##token##T##url##http://h##end", "/", "", "a//", "a/" })
            {
                object[] a = { c };
                Call(Program, null, "FilterInvalidCharacter", a);
                // Only one trailing slash is removed, so "a//" becomes "a/" and "/" becomes empty;
                // the result can be read from a[0] because reflection copies a ref parameter's new
                // value back into the argument array.
                Assert.Equal(c.EndsWith("/") ? c.Substring(0, c.Length - 1) : c, a[0]);
            }
        }

        [Fact]
        public void IdleTicksBeyondTheSettingReturnToLoginUnlessAlreadyBack()
        {
            string config = Path.Combine(Application.StartupPath, "SelsaRo.U8.OrderCenter.Portal.exe.config");
            string saved = File.ReadAllText(config);
            try
            {
                // A value that is not a number leaves waitExitClinet at 36000.
                File.WriteAllText(config, saved.Replace("\"waitExitClinet\" value=\"36000\"", "\"waitExitClinet\" value=\"abc\""));
                Call(Program, null, "CleanExitClient");
                Assert.Equal(36000, ConstClass.waitExitClinet);
                // The value 2 is read and stays in ConstClass after the file is restored; the idle
                // checks below depend on it until it is reset at the end.
                File.WriteAllText(config, saved.Replace("\"waitExitClinet\" value=\"36000\"", "\"waitExitClinet\" value=\"2\""));
                Call(Program, null, "CleanExitClient");
                Assert.Equal(2, ConstClass.waitExitClinet);
            }
            finally { File.WriteAllText(config, saved); }

            // Uninitialized, so only the timer handler and the event are used, with no window
            // built.
            var portal = (FormPortal)FormatterServices.GetUninitializedObject(typeof(FormPortal));
            int back = 0;
            portal.eventRenewLoginHandle += f => back++;
            // The portal's nested message filter records activity.
            var filter = (IMessageFilter)Activator.CreateInstance(typeof(FormPortal).GetNestedType("MyMessager", BindingFlags.NonPublic));
            // 0x200 is WM_MOUSEMOVE, a message the filter counts as activity.
            var move = Message.Create(IntPtr.Zero, 0x200, IntPtr.Zero, IntPtr.Zero);
            ConstClass.isLoginBack = false;
            filter.PreFilterMessage(ref move);
            // With the setting at 2, two ticks after activity stay idle, and the third raises the
            // renew-login event.
            for (int i = 0; i < 2; i++) Call(typeof(FormPortal), portal, "timer1_Tick", null, EventArgs.Empty);
            Assert.Equal(0, back);
            Call(typeof(FormPortal), portal, "timer1_Tick", null, EventArgs.Empty);
            Assert.Equal(1, back);
            // Fresh activity starts the count again: three more ticks raise the event once more.
            filter.PreFilterMessage(ref move);
            for (int i = 0; i < 3; i++) Call(typeof(FormPortal), portal, "timer1_Tick", null, EventArgs.Empty);
            Assert.Equal(2, back);
            // While isLoginBack is set, an idle tick does not raise the event again.
            ConstClass.isLoginBack = true;
            Call(typeof(FormPortal), portal, "timer1_Tick", null, EventArgs.Empty);
            Assert.Equal(2, back);
            // Restores the statics that other tests read.
            ConstClass.isLoginBack = false;
            ConstClass.waitExitClinet = 36000;
        }

        [Fact]
        public void UpdateCheckGoesOnWhenTheServerIsNotNewer()
        {
            string config = Path.Combine(Application.StartupPath, "EBSpusConfig.xml");
            string saved = File.ReadAllText(config);
            // An empty temp folder from which the update service serves its copy of
            // EBSpusConfig.xml.
            string served = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(served);
            // Binding port 0 makes the OS choose a free port; the probe is stopped so HttpListener
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The update service runs on a background thread, so a hanging Serve cannot keep the
            // test process alive.
            new Thread(() => new global::UpdateService.Program(served).Serve(listener)) { IsBackground = true }.Start();
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(saved);
                XmlNode version = doc.SelectSingleNode("//version");
                // The client's own version is 2.5, and ussurl points the update check at the local
                // service.
                version.InnerText = "2.5";
                ((XmlElement)doc.SelectSingleNode("/configuration/EBServerCSC/othersetting/ussurl")).SetAttribute("value", "http://127.0.0.1:" + port + "/Update.asmx");
                doc.Save(config);
                var log = new log4net.Appender.MemoryAppender();
                // Logs of the login form's assembly go to memory, so the server version
                // UpdateClient read can be checked.
                log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(FrmLoginNew).Assembly), log);
                object f = FormatterServices.GetUninitializedObject(typeof(FrmLoginNew));
                // The server offers an equal version, an older one and an older three-part one; in
                // each case UpdateClient logs it and returns.
                foreach (string v in new[] { "2.5", "2.4", "2.4.1" })
                {
                    version.InnerText = v;
                    doc.Save(Path.Combine(served, "EBSpusConfig.xml"));
                    Call(typeof(FrmLoginNew), f, "UpdateClient");
                    Assert.Contains(log.GetEvents(), e => e.RenderedMessage == "serverVersion=【" + v + "】");
                }
            }
            finally
            {
                // Removes the memory appender from the shared log repository.
                log4net.LogManager.GetRepository(typeof(FrmLoginNew).Assembly).ResetConfiguration();
                // the GET started HttpHelper's shared client; a fresh one lets a later legacy post set its timeout
                PubFuncYH.helper.SetHandlerProxy("");
                listener.Stop();
                File.WriteAllText(config, saved);
            }
        }

        [Fact]
        public void OrderListShownInItsTabHasOneToolbarAndItsFilterLaidOut()
        {
            string layouts = Path.Combine(Application.StartupPath, "SelectFieldInfo");
            Directory.CreateDirectory(layouts);
            // Files already present are recorded, so finally deletes only the layouts this test
            // wrote.
            var kept = Directory.GetFiles(layouts);
            using (var s = new OrderCenter.Tests.HttpHelperTests.LocalServer())
            using (var host = new Form { ClientSize = new System.Drawing.Size(1100, 650) })
            try
            {
                SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = s.Url;
                // Builds a view group of that code with one column, tid.
                Func<string, string> group = g => "{\"cGroupCode\":\"" + g + "\",\"controls\":[{\"cName\":\"tid\",\"cItemName\":\"tid\",\"cCaption\":\"平台单号\",\"cShowCaption\":\"平台单号\",\"iOrder\":\"1\",\"iColWidth\":\"80\",\"bShowIt\":\"true\",\"bHidden\":\"false\",\"bMustSelect\":\"false\",\"bNeedSum\":\"false\",\"cSubId\":\"EC\",\"bEnum\":\"false\",\"cEnumString\":\"\",\"cControlType\":\"Input\",\"bCanModify\":\"false\",\"iFieldType\":\"1\"}]}";
                // Gives the view a filter group (Table_3) and the trade list's two body groups.
                s.Replies["/bill/getview"] = "{\"code\":200,\"data\":{\"viewApplication\":{\"view\":{\"containers\":[" + group("Table_3") + "," + group("ec_tradeorder_body_page_base_data") + "," + group("ec_tradeorder_body_page_promotion_data") + "]}}}}";
                s.Replies["/billoperation/doaction"] = "{\"code\":200,\"data\":\"0\"}";
                // 如门户的预加载：先建好列表（工具栏、过滤条件），再放进标签页显示
                var frm = new FrmMain(SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.tradelist);
                // Builds the list for the trade list card before it is placed in a tab, matching
                // the order of the portal's preload.
                frm.InitForm(PubFuncYH.helper, SelsaRo.U8.OrderCenter.CommonCls.Enum.enumCardType.tradelist, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", s.Url, "");
                frm.loadFrm();
                var tabs = new DevExpress.XtraTab.XtraTabControl { Dock = DockStyle.Fill };
                host.Controls.Add(tabs);
                tabs.TabPages.Add(new DevExpress.XtraTab.XtraTabPage { Text = "首页" });
                host.Show();
                // FormPortal.NewPage hosts the prepared list in a tab that is added after the host
                // form is shown.
                tabs.TabPages.Add(FormPortal.NewPage(frm, "AllDoc", "订单列表"));
                tabs.SelectedTabPageIndex = 1;
                Application.DoEvents();

                // Placing the list in the tab must not add a second toolbar.
                Assert.Single(Field<TableLayoutPanel>(frm, "tableLayoutPanel1").Controls.OfType<SelsaRo.U8.OrderCenter.RibbonToolBar>());
                var filter = Field<Control>(frm, "ebFilterCtrl1");
                var advs = Field<Control>(filter, "panelHeader").Controls.OfType<SelsaRo.U8.OrderCenter.EBFilter.AdvCondition>().Where(a => a.Visible).ToList();
                // Seven conditions on the served filter are visible in the header.
                Assert.Equal(7, advs.Count);
                // 条件排成行（每行至多四个），不是一个压一个地叠在左边
                Assert.Equal(2, advs.Select(a => a.Top).Distinct().Count());
                // Every condition fits inside the filter control.
                Assert.True(advs.Max(a => a.Bottom) <= filter.Height);
            }
            finally
            {
                // 列表按服务端栏目写下的本地栏目文件，留给别的用例会换掉它们的栏目
                foreach (string f in Directory.GetFiles(layouts).Except(kept)) File.Delete(f);
            }
        }

        internal static T Field<T>(object o, string name)
        {
            // Looks the field up on the object's runtime type; this lookup does not find private
            // fields declared on its base classes.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
