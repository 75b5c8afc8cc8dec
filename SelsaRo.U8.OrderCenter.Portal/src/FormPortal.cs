/*
 * Runs the main portal window. It can finish a login from parameters left in the registry, shows
 * or hides navigation items by the granted authorization codes, and opens each function as a
 * borderless form embedded in a page of outerTabControl. SetMenuVisible starts background workers
 * that build list forms in advance into per-type dictionaries, and later clicks reuse those forms
 * after RenewInit. Pages are found and closed by caption, and the global ConstClass.EnumCardType
 * is set before forms are built and again whenever the active page changes. A message filter
 * resets an idle counter that timer1 advances, and past a limit the counter raises
 * eventRenewLoginHandle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraNavBar;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using log4net;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.CommonCls.Enum;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.Portal.Common;
using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
using SelsaRo.U8.OrderCenter.Portal.Inspection;
using SelsaRo.U8.OrderCenter.Portal.MenumTree;
using SelsaRo.U8.OrderCenter.Portal.Model;
using SelsaRo.U8.OrderCenter.Portal.Weight;
using SelsaRo.U8.OrderCenter.Portal.YD;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FormPortal : XtraForm
    {
        /// <summary>
        /// Receives the whole registry string once both the token and the URL have been cut out of
        /// it. In the shown code only the string constructor assigns it.
        /// </summary>
        private string paramsJson = null;
        /// <summary>
        /// Raised by timer1_Tick with this form once the idle counter passes
        /// ConstClass.waitExitClinet, so a subscriber can return to the login screen. With no
        /// subscriber the idle check does nothing.
        /// </summary>
        public delegate void RenewLogin(XtraForm frm);
        public event RenewLogin eventRenewLoginHandle;

        /// <summary>
        /// Set by LoginFromWeb from PubFuncYH.helper and passed into every FrmMain and FrmYD
        /// InitForm call. The forms built by the preload workers get whatever value it holds when
        /// FormPortal_Load starts them.
        /// </summary>
        public HttpHelper.HttpHelper Helper { get; set; }
        /// <summary>
        /// Base URL from PubFuncYH.GetUrl(""). It is set next to Helper and handed to the same
        /// InitForm calls.
        /// </summary>
        public string OriUrl { get; set; }
        /// <summary>
        /// Menu codes returned by getMenuTree during the registry login. LoginFromWeb assigns them
        /// once before the organization check and again after it succeeds.
        /// </summary>
        public List<string> m_authMenuList { get; set; }

        /// <summary>
        /// Organization list text from getUserOrgs. The same value also goes to PubFuncYH.userOrg,
        /// which FormPortal_Load feeds to userOrgCtrl1.
        /// </summary>
        public string m_UserOrg { get; set; }

        /// <summary>
        /// Assigned only by the FrmIndexNew constructor. loadIndex declares a local of the same
        /// name, so the home form embedded in the first page is a separate instance from this
        /// property.
        /// </summary>
        public FrmIndexNew dsform1 { get; set; }

        /// <summary>
        /// Caches of embedded list forms, keyed by an enumCardType name. A form enters a cache from
        /// a preload worker's RunWorkerCompleted or from the first click that opened it, and later
        /// opens take it from here and call RenewInit instead of building it again. Each add is
        /// guarded by ContainsKey because either path may fill the key first.
        /// </summary>
        private Dictionary<string, FrmMain> cardFrm = new Dictionary<string, FrmMain>();
        /// <summary>
        /// Filled only by the InspectionThread handlers. Inspection() itself builds new forms at
        /// each open.
        /// </summary>
        private Dictionary<string, FrmInspection> inspectionCardFrm = new Dictionary<string, FrmInspection>();
        private Dictionary<string, FrmWeight> WeightCardFrm = new Dictionary<string, FrmWeight>();
        private Dictionary<string, FrmYD> ydCardFrm = new Dictionary<string, FrmYD>();
        /// <summary>
        /// Holds the refund list forms and also the TMexchange form. Both its preload worker and
        /// navBarTMExchange_LinkClicked store that form under the refundorderTMExchange key.
        /// </summary>
        private Dictionary<string, FrmRefundList> refundCardFrm = new Dictionary<string, FrmRefundList>();
        
        /// <summary>
        /// URL and token cut from the registry string by the string constructor and consumed by
        /// LoginFromWeb. Both stay empty with the other constructors.
        /// </summary>
        private string url_web = "";
        private string token_web = "";
        /// <summary>
        /// Starts the portal without the registry login. The designer's placeholder pages are
        /// cleared before loadIndex, so the home page becomes page 0, which SelectTab falls back
        /// to.
        /// </summary>
        public FormPortal()
        {
            InitializeComponent();
            //删除模板TabControl中的页
            outerTabControl.TabPages.Clear();
            loadIndex();

            // Installs an application-wide filter that clears the static idle counter on input.
            // Each constructed portal adds one more filter, and all of them clear the same
            // counter.
            MyMessager mm = new MyMessager();
            Application.AddMessageFilter(mm);
            // The designer sets no Interval, so the WinForms default of 100 ms applies and
            // ConstClass.waitExitClinet counts ticks of that length. For example, a threshold of
            // 6000 would mean about ten minutes without input.
            timer1.Start();
            // Here InitCon runs after the home page is loaded. The string constructor calls it
            // before clearing the pages and loading the home page.
            InitCon();
        }

        /// <summary>
        /// Same sequence as the parameterless constructor, except that the passed home form is
        /// first kept in dsform1.
        /// </summary>
        public FormPortal(FrmIndexNew dsform)
        {
            InitializeComponent();
            dsform1 = dsform;
            //删除模板TabControl中的页
            outerTabControl.TabPages.Clear();
            loadIndex();

            MyMessager mm = new MyMessager();
            Application.AddMessageFilter(mm);
            timer1.Start();
            InitCon();
        }
        /// <summary>
        /// 取两个指定字符串，中间的字符串
        /// </summary>
        /// <param name="sourse"></param>
        /// <param name="startstr"></param>
        /// <param name="endstr"></param>
        /// <returns></returns>
        public string MidStrEx_New(string sourse, string startstr, string endstr)
        {
            // The pattern puts a lazy any-character run between a lookbehind and a lookahead. The
            // result is the shortest text after the first startstr that ends before the next
            // endstr. Example: source "start##token##abc##url##x##end", start "start##token##" and
            // end "##url##" yield "abc". startstr and endstr are inserted unescaped, so any regex
            // metacharacters in them act as pattern syntax. With no match, Match.Value is the
            // empty string, which the callers treat as missing.
            string result;
            string pattern = "(?<=(" + startstr + "))[.\\s\\S]*?(?=(" + endstr + "))";
            Regex rg = new Regex(pattern, RegexOptions.Multiline | RegexOptions.Singleline);
            result = rg.Match(sourse).Value;
            return result;
        }
        /// <summary>
        /// Entry point for a launch from the web page. It starts the timer before anything else,
        /// reads the registry string, logs in with it, and only then runs InitCon, clears the
        /// placeholder pages and loads the home page.
        /// </summary>
        public FormPortal(string josnStr)
        {
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);

            InitializeComponent();
            //解析穿透登陆传入的参数
            timer1.Start();
            // Registry.GetValue returns null when the key is absent, and the string.Empty default
            // when the key exists without a default value. Null skips the login entirely. An empty
            // string reaches the token check below and ends the process.
            try
            {
                // 从注册表中获取传递过来的参数
                object r = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\OraAnsParameters", "", string.Empty);
                // Only whether a value exists is logged. The value itself is masked because it
                // carries the token.
                log.Info("穿透登陆 注册表中获取页面传递过来的参数 Obj=[" + (r == null ? "" : "******") + "]");
                if (r != null)
                {

                    string paramstr = r as string;

                    // The token is the text between the start marker and the URL marker. An empty
                    // result, from a missing marker or from nothing between the markers, shows an
                    // error and ends the process through Environment.Exit, so the return after it
                    // is not reached.
                    token_web = this.MidStrEx_New(paramstr, "start##token##", "##url##");
                    if (string.IsNullOrEmpty(token_web))
                    {
                        DevTips.ShowMsg("yxyToken不能为空！", DevTips.MsgType.ERROR);
                        Environment.Exit(0);
                        return;
                    }

                    // The URL runs from the URL marker to the end marker and gets the same empty
                    // check and exit.
                    url_web = this.MidStrEx_New(paramstr, "##url##", "##end");
                    if (string.IsNullOrEmpty(url_web))
                    {
                        DevTips.ShowMsg("服务端地址不能为空！", DevTips.MsgType.ERROR);
                        Environment.Exit(0);
                        return;
                    }

                    paramsJson = paramstr;
                    // The login happens inside the constructor before InitCon, so initMenu and the
                    // later FormPortal_Load see the PubFuncYH state it sets.
                    LoginFromWeb();
                }
                if (Program.ProgramStarted != null)
                {
                    // Waits on Program.ProgramStarted with no timeout (-1). Because
                    // executeOnlyOnce is false, the registration stays active and OnProgramStarted
                    // runs on a pool thread each time the handle is signaled.
                    ThreadPool.RegisterWaitForSingleObject(
                    Program.ProgramStarted, OnProgramStarted, this, -1, false);
                }
            }
            catch (Exception e)
            {
                // Any exception from the registry read or the login is dropped here, and
                // construction goes on with InitCon.
                e.ToString();
            }
            // InitCon and the page setup run whether or not a registry value was found.
            InitCon();

            //删除模板TabControl中的页
            outerTabControl.TabPages.Clear();
            loadIndex();
        }

        /// <summary>
        /// Finishes the control setup shared by all constructors: title image, tab and organization
        /// events, fixed starting menu visibility, version text and the server-defined menu groups.
        /// </summary>
        private void InitCon()
        {
            pictureEdit1.Properties.SizeMode = PictureSizeMode.Stretch;
            // Image.FromFile reads the title picture from the startup folder. A missing or
            // unreadable file throws out of InitCon, and no constructor catches that call.
            pictureEdit1.Image = Image.FromFile(PubFuncYH.StartupPath + "/Pictures/Portal/title.png");
            // The organization picker's CloseTabPageEvent closes all work pages; see
            // UserOrgCtrl1_CloseTabPageEvent1.
            userOrgCtrl1.CloseTabPageEvent += UserOrgCtrl1_CloseTabPageEvent1;
            // SelectedPageChanged keeps ConstClass.EnumCardType in step with the active page.
            // CloseButtonClick sends every page close button through ClosedTapge.
            outerTabControl.SelectedPageChanged += this.OuterTabControlOnSelectedPageChanged;
            outerTabControl.CloseButtonClick += this.OuterTabControlOnCloseButtonClick;
            // Overrides the designer's splitter distance of 116 for the navigation panel.
            splitContainer1.SplitterDistance = 50;
            navBarGroupOrder.Expanded = true;
            navBarGroupRefund.Expanded = false;
            // Placeholder text. initVersion replaces it with the configured version unless reading
            // the configuration throws.
            this.toolStripLabelVer.Text = "版本号:oms3.0.ver20200114001";
            initVersion();
            //多线程操作时，不支持跨线程请求
            Control.CheckForIllegalCrossThreadCalls = false;

            // Fixed starting visibility. SetMenuVisible later recalculates the items it handles,
            // so navBarTMExchange, navRefundSourceJD and navRefundOrderJD shown here can be hidden
            // again. The delivery and refund integration items and navRefundOrderTMExchange stay
            // hidden, because nothing later shows them.
            navBarGroupExosystem.Visible = true;
            navBarTMExchange.Visible = true;
            navRefundOrderTMExchange.Visible = false;
            navRefundSourceJD.Visible = true;
            navRefundOrderJD.Visible = true;
            navQMWMS.Visible = false;
            navQMRefundWMS.Visible = false;
            navSFRefundWMS.Visible = false;
            navSFWMSDelivey.Visible = false;
            navChannelRefund.Visible = false;
            navChannelTrade.Visible = false;
            // Appends the server-defined menu groups after the fixed ones. In the string
            // constructor this happens after LoginFromWeb has run.
            initMenu();
        }

        /// <summary>
        /// 初始化版本号
        /// </summary>
        private void initVersion()
        {
            try
            {
                // Despite its name, the variable holds the versionNo setting, which becomes the
                // status bar version text.
                string isDebug = ReadConfig.GetConfig("versionNo");
                this.toolStripLabelVer.Text = isDebug;
            }
            catch (Exception e)
            {
                // A failure is only logged, and the label keeps the placeholder set in InitCon.
                Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
                ILog log = LogManager.GetLogger(mt);
                log.Info("读取配置：" + e.Message);
            }
        }

        /// <summary>
        /// 初始化调用
        /// </summary>
        /// <param name="state"></param>
        /// <param name="timeout"></param>
        private  void OnProgramStarted(object state, bool timeout)
        {
            try
            {
                // The wait callback runs on a thread-pool thread. It therefore posts to the UI
                // thread with BeginInvoke and returns without waiting.
                MyInvoke my = new MyInvoke(UIinitial);
                this.BeginInvoke(my);
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }
        public delegate void MyInvoke();
        private void UIinitial()
        {
        }
        #region 从前端Web参数登陆
        /// <summary>
        ///  自动登陆oms
        /// </summary>
        private void LoginFromWeb()
        {
            // Completes the login with token_web and url_web. It shows a loading message, lets
            // UpdateClient check the client version, logs in, then loads the menu codes and
            // organization data. On success the results go into PubFuncYH statics and this form's
            // properties. If getUserOrgs returns error text, the text is shown and the process
            // exits.
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);

            // 等待U8穿透登陆
            WaitForm_SetDescription.Loading frmL = new WaitForm_SetDescription.Loading(this);
            // Shown before any network call so the user sees progress during the login. The
            // finally block hides it again on every path that does not end the process.
            frmL.ShowMessage();
            log.Debug("LoginSysFromWeb begin ...");
            string url;
            string token;

            token = token_web;
            url = url_web;

            try
            {
                PubFuncYH pubfuncyh = new PubFuncYH();
                {
                    try
                    {
                        // The token is masked in this log line; only the URL is written.
                        log.Debug("LoginSysLoginSysFromWeb call Login ..." + "\r\n" + " inputLoginInfo=【" + "url=" + url + "; yxtToken=" + "******" + "; " + "】");

                        // Runs before setLogin. When the server reports a higher version, it
                        // starts the updater and calls PubFunc.ExitEnvironment.
                        UpdateClient();
                        pubfuncyh.setLogin(url, token);

                        List<String> menuTreeList = pubfuncyh.getMenuTree();
                        this.m_authMenuList = menuTreeList;

                        bool bAdmin = false;
                        string userOrgList = "";
                        List<string> authCodeList = new List<string>();

                        // getUserOrgs fills the three ref values and returns error text. An empty
                        // or null return means success.
                        string retErrMsg = pubfuncyh.getUserOrgs(ref bAdmin, ref userOrgList, ref authCodeList);

                        if (string.IsNullOrEmpty(retErrMsg))
                        {
                            // SetMenuVisible and FormPortal_Load read these statics later. They
                            // are set here, within the constructor, before the form loads.
                            PubFuncYH.bAdmin = bAdmin;
                            PubFuncYH.authCodeList = authCodeList;
                            // The edit permissions are built from the same codes and admin flag
                            // that control menu visibility.
                            PubParams.authCardEdits = new AuthCardEdit(authCodeList, bAdmin);
                            PubFuncYH.userOrg = userOrgList;
                            this.m_authMenuList = menuTreeList;
                            Helper = PubFuncYH.helper;

                            OriUrl = PubFuncYH.GetUrl("");
                            m_UserOrg = userOrgList;
                            PubFuncYH.userOrg = userOrgList;
                        }
                        else
                        {
                            DevTips.ShowMsg(retErrMsg, DevTips.MsgType.ERROR);
                            // Environment.Exit ends the process from inside the try block. On this
                            // path the finally that hides the loading message does not run.
                            Environment.Exit(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A login failure is logged at debug level and the constructor goes on.
                        // The menus then depend on whatever PubFuncYH state exists.
                        log.Debug("LoginSysLoginSysFromWeb Login exception:" + ex.Message + ";" + ex.StackTrace + "...");
                    }
                }
            }
            catch (Exception ex)
            {
                log.Debug("LoginSysLoginSysFromWeb Login exception:" + ex.Message + ";" + ex.StackTrace + "...");
            }
            finally
            {
                frmL.HideMessage();
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// Runs when the organization picker raises CloseTabPageEvent. It refreshes the account
        /// label, closes every page except the home page, then refreshes the home page's to-do and
        /// exception panels for the new organization.
        /// </summary>
        private void UserOrgCtrl1_CloseTabPageEvent1(object sender, EventArgs e)
        {
            toolStripLabelAcc.Text = userOrgCtrl1.OrgName;
            Control cTearOutTargetHostControl;
            FrmIndexNew frmIndexForm = null;
            // Walks from the last page to the first because ClosedTapge removes pages, and going
            // downward keeps the pages not yet visited at their indexes. Example: pages [首页, 订单客审,
            // 订单列表] close index 2, then index 1, and index 0 is kept as the home page.
            for (int i = outerTabControl.TabPages.Count - 1; i >= 0; i--)
            {
                XtraTabPage xTpCardTjd = outerTabControl.TabPages[i];
                if (xTpCardTjd.Name == "首页")
                {
                    // The home page's first control is the FrmIndexNew that loadIndex embedded
                    // through NewPage, so the cast holds for that page.
                    cTearOutTargetHostControl = xTpCardTjd.Controls[0];
                    frmIndexForm = (FrmIndexNew)cTearOutTargetHostControl;
                }
                else
                    //关闭所有Tab页
                    ClosedTapge(xTpCardTjd.Name);
            }
            // Skipped when no home page exists. The two refresh calls depend on the page that
            // loadIndex adds.
            if (frmIndexForm != null)
            {
                //账套所绑定的经销商发生变化，关闭所有Tab页
                frmIndexForm.RereshWaitDo();
                frmIndexForm.RereshBindException();
            }

        }

        /// <summary>
        /// Keeps ConstClass.EnumCardType matched to the page that has just become active, keyed by
        /// page name. Names not listed, such as the home page or 订单验货, leave the previous value in
        /// place, and any exception is dropped.
        /// </summary>
        private void OuterTabControlOnSelectedPageChanged(object sender, TabPageChangedEventArgs tabPageChangedEventArgs)
        {
            try
            {
                // A null page or an empty name returns at once and leaves the value unchanged.
                if (string.IsNullOrEmpty(tabPageChangedEventArgs.Page?.Name))
                {
                    return;
                }
                switch (tabPageChangedEventArgs.Page.Name)
                {
                    case "原单管理":
                        ConstClass.EnumCardType = enumCardType.on;
                        break;
                    case "订单客审":
                        ConstClass.EnumCardType = enumCardType.tradeaudit;
                        break;
                    case "订单财审":
                        ConstClass.EnumCardType = enumCardType.tradefin;
                        break;
                    case "单据打印":
                        ConstClass.EnumCardType = enumCardType.tradeprint;
                        break;
                    case "订单称重":
                        ConstClass.EnumCardType = enumCardType.WeightBill;
                        break;
                    case "订单发货":
                        // The shipping page holds an inner pair of pages, so the type depends on
                        // the selected inner page. The test reads the innerTabControl field, which
                        // ShowTwoTabControl reassigns to whichever pair it built most recently.
                        if (innerTabControl.SelectedTabPage.Name == "待发货")
                        {
                            ConstClass.EnumCardType = enumCardType.tradeship;
                        }
                        else
                        {
                            ConstClass.EnumCardType = enumCardType.ShippedDoc;
                        }
                        break;
                    case "订单列表":
                    // Customer-service search shares the tradelist type with the full order list.
                    case "客服查单":
                        ConstClass.EnumCardType = enumCardType.tradelist;
                        break;
                    case "退换货单列表":
                        ConstClass.EnumCardType = enumCardType.refundorder;
                        break;
                    case "退款原单":
                        ConstClass.EnumCardType = enumCardType.refundsource;
                        break;
                    case "天猫换货原单":
                        ConstClass.EnumCardType = enumCardType.TMexchange;
                        break;
                    case "京东售后原单":
                        ConstClass.EnumCardType = enumCardType.refundsourceJD;
                        break;
                    case "京东售后单列表":
                        ConstClass.EnumCardType = enumCardType.refundorderJD;
                        break;

                    case "订单处理日志":
                        break;

                }
            }
            catch (Exception e)
            {
            }
        }
        #endregion


        /// <summary>
        /// The order matters. The configuration files are restored first, and the organization
        /// picker is filled before SetToolStripInfo reads its OrgName. SetMenuVisible comes last
        /// because it starts the preload workers.
        /// </summary>
        private void FormPortal_Load(object sender, EventArgs e)
        {
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);
            FileCopy();
            log.Debug("FormPortal_Load");
            // Both values come from PubFuncYH statics set during the login.
            userOrgCtrl1.LoginOrgId = PubFuncYH.LoginOrg;
            userOrgCtrl1.SetDataSource(PubFuncYH.userOrg);
            SetToolStripInfo();
            SetMenuVisible();
            log.Debug("FormPortal_Load end");

        }

        /// <summary>
        /// 检录使用文件，文件不存在或文件为空则进行copy
        /// </summary>
        private void FileCopy()
        {
            // Copies each _Bak file over its working file byte by byte, and does so on every call.
            // FileMode.Create truncates an existing target, so changes saved to the working files
            // are replaced at each load. If a backup is missing, FileMode.Open throws before its
            // target is opened, the error is logged and the remaining copy is skipped.
            try
            {
                //筛选框配置文件
                var oraFltCtrlSetXmlPath = Application.StartupPath +
                                           ("//ConfigFiles//" + "SelsaRo.U8.OrderCenter.FltCtrlSet.xml");
                string oraFltCtrlSetBakXmlPath = Application.StartupPath + "//ConfigFiles//" + "SelsaRo.U8.OrderCenter.FltCtrlSet_Bak.xml"; //系统配置
                FileStream fs = new FileStream(oraFltCtrlSetBakXmlPath, FileMode.Open);
                FileStream myFs = new FileStream(oraFltCtrlSetXmlPath, FileMode.Create);
                int incomingByte;
                while ((incomingByte = fs.ReadByte()) != -1)
                {
                    byte myByte = (byte)incomingByte;
                    myFs.WriteByte(myByte);
                }
                fs.Close();
                myFs.Close();

                //过滤条件配置文件
                var oraFltConditionSetXmlPath = Application.StartupPath +
                                                ("//ConfigFiles//" + "SelsaRo.U8.OrderCenter.FltItemSet.xml");
                string oraFltConditionSetBakXmlPath = Application.StartupPath + "//ConfigFiles//" + "SelsaRo.U8.OrderCenter.FltItemSet_Bak.xml"; //系统配置
                FileStream fs1 = new FileStream(oraFltConditionSetBakXmlPath, FileMode.Open);
                FileStream myFs1 = new FileStream(oraFltConditionSetXmlPath, FileMode.Create);
                int incomingByte1;
                while ((incomingByte1 = fs1.ReadByte()) != -1)
                {
                    byte myByte1 = (byte)incomingByte1;
                    myFs1.WriteByte(myByte1);
                }
                fs1.Close();
                myFs1.Close();
            }
            catch (Exception E)
            {
                WriteLogMsg.Write("文件复制出现异常：" + E.StackTrace);
            }
        }

        /// <summary>
        /// 设置状态栏，显示当前账套编码名称，注册日期，当前操作员，IP地址，总租约
        /// </summary>
        private void SetToolStripInfo()
        {
            // Fills the status bar from the loginInfo table and the tenancy data. Live PubFuncYH
            // values win over the stored row, which only supplies a fallback when url or userName
            // is empty.
            try
            {
                var dtLoginInfo = CardFormFunc.ReadXml("loginInfo", @"\SelectFieldInfo\");
                if (dtLoginInfo.Rows.Count != 0)
                {
                    foreach (DataRow dr in dtLoginInfo.Rows)
                    {
                        // Only rows whose id is "oms" are used. If there are several such rows,
                        // the last one processed sets the labels.
                        if (dr["id"].ToString() == "oms")
                        {
                            toolStripLabelServer.Text = !String.IsNullOrEmpty(PubFuncYH.url) ? PubFuncYH.url : dr["url"].ToString();
                            toolStripLabelUser.Text = !String.IsNullOrEmpty(PubFuncYH.userName) ? PubFuncYH.userName : dr["username"].ToString();
                            // The date label shows the date at load time and is not updated
                            // afterwards in this code.
                            toolStripLabelDate.Text = DateTime.Now.ToShortDateString();
                            toolStripLabelAcc.Text = userOrgCtrl1.OrgName;
                        }
                    }
                }

                // The warning appears only when fewer than 30 days remain. Example: leftTime "11"
                // with an overTime value shows the formatted notice, while leftTime "45" clears
                // the label.
                Dictionary<string, string> tenancyDic = PubFuncYH.GetTenancyInfo();
                if (tenancyDic != null && tenancyDic.Count > 0)
                {
                    // int.Parse throws on a non-numeric leftTime, and the dictionary indexer
                    // throws on a missing key. The catch below drops that exception, which leaves
                    // the label with the designer's sample text.
                    if (tenancyDic["leftTime"] != null && int.Parse(tenancyDic["leftTime"]) < 30)
                    {
                        string tenancyStr = string.Format("贵公司的租约将于{0}过期，还有{1}天到期，如需继续使用，请联系客服续约！联系电话： 010-12345678 / 转1", tenancyDic["overTime"], tenancyDic["leftTime"]);
                        toolStripLabelTenancy.Text = tenancyStr;
                    }
                    else
                    {
                        toolStripLabelTenancy.Text = "";
                    }
                }
                else
                {
                    toolStripLabelTenancy.Text = "";
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 设置菜单显示
        /// </summary>
        public void SetMenuVisible()
        {
            // Shows each menu item when the user is an administrator or the authorization code
            // list contains the matching MenumEnum name, and starts a preload worker for most
            // granted items. A group is shown when at least one of its items is granted.
            bool bAdmin = false;
            if (PubFuncYH.bAdmin)
            {
                bAdmin = true;
            }

            bool isHaveOrderAuth = false;
            #region 订单处理
            // The non-short-circuit | still calls Contains when the user is an administrator.
            // PubFuncYH.authCodeList therefore has to be non-null even for an administrator.
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECSourceOrder001.ToString()) | bAdmin)
            {
                navBarTradeVouch.Visible = true;
                isHaveOrderAuth = true;
                // Each granted menu starts a worker that has its form built in advance on the UI
                // thread, where the form is shown later. The Completed handler then stores the form
                // in a cache, and the click handler reuses it from there.
                BackgroundWorker tradeYDThread = new BackgroundWorker();
                tradeYDThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(TradeYDThread_DoWork), s, e);
                tradeYDThread.RunWorkerCompleted += TradeYDThread_RunWorkerCompleted;
                tradeYDThread.RunWorkerAsync();
            }
            else
            {
                navBarTradeVouch.Visible = false;
            }
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER0110.ToString()) | bAdmin)
            {
                navBarApprove.Visible = true;
                isHaveOrderAuth = true;
                BackgroundWorker unBizApprovedDocThread = new BackgroundWorker();
                unBizApprovedDocThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(UnBizApprovedDocThread_DoWork), s, e);
                unBizApprovedDocThread.RunWorkerCompleted += UnBizApprovedDocThread_RunWorkerCompleted;
                unBizApprovedDocThread.RunWorkerAsync();
            }
            else
            {
                navBarApprove.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER0210.ToString()) | bAdmin)
            {
                navBarApprove_fin.Visible = true;
                isHaveOrderAuth = true;
                BackgroundWorker unFinApprovedDocThread = new BackgroundWorker();
                unFinApprovedDocThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(UnFinApprovedDocThread_DoWork), s, e);
                unFinApprovedDocThread.RunWorkerCompleted += UnFinApprovedDocThread_RunWorkerCompleted;
                unFinApprovedDocThread.RunWorkerAsync();
            }
            else
            {
                navBarApprove_fin.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER0310.ToString()) | bAdmin)
            {
                navBarPrint.Visible = true;
                isHaveOrderAuth = true;
                BackgroundWorker printDocThread = new BackgroundWorker();
                printDocThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(PrintDocThread_DoWork), s, e);
                printDocThread.RunWorkerCompleted += PrintDocThread_RunWorkerCompleted;
                printDocThread.RunWorkerAsync();
            }
            else
            {
                navBarPrint.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER0710.ToString()) | bAdmin)
            {
                navBarShip.Visible = true;
                isHaveOrderAuth = true;
                // Shipping needs two forms, one per inner page. Two workers therefore run here,
                // one for tradeship and one for ShippedDoc.
                BackgroundWorker unShippedDocThread = new BackgroundWorker();
                unShippedDocThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(UnShippedDocThread_DoWork), s, e);
                unShippedDocThread.RunWorkerCompleted += UnShippedDocThread_RunWorkerCompleted;
                unShippedDocThread.RunWorkerAsync();
                BackgroundWorker ShippedDocThread = new BackgroundWorker();
                ShippedDocThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(ShippedDocThread_DoWork), s, e);
                ShippedDocThread.RunWorkerCompleted += ShippedDocThread_RunWorkerCompleted;
                ShippedDocThread.RunWorkerAsync();
            }
            else
            {
                navBarShip.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER018.ToString()) | bAdmin)
            {
                navBarAll.Visible = true;
                isHaveOrderAuth = true;
                BackgroundWorker allDocThread = new BackgroundWorker();
                allDocThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(AllDocThread_DoWork), s, e);
                allDocThread.RunWorkerCompleted += AllDocThread_RunWorkerCompleted;
                allDocThread.RunWorkerAsync();
            }
            else
            {
                navBarAll.Visible = false;
            }

            //客服查单
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER15_serach.ToString()) | bAdmin)
            {
                navBarServicecustomerSearchTrade.Visible = true;
                isHaveOrderAuth = true;
                BackgroundWorker servicecustomerSearchThread = new BackgroundWorker();
                servicecustomerSearchThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(ServicecustomerSearchThread_DoWork), s, e);
                servicecustomerSearchThread.RunWorkerCompleted += ServicecustomerSearchThread_RunWorkerCompleted;
                servicecustomerSearchThread.RunWorkerAsync();
            }

            else
            {
                navBarServicecustomerSearchTrade.Visible = false;
            }

            //订单验货
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER0510.ToString()) | bAdmin)
            {
                // Inspection gets no preload worker. Inspection() builds its two forms at each
                // open.
                nBItemInspection.Visible = true;
                isHaveOrderAuth = true;
            }
            else
            {
                nBItemInspection.Visible = false;
            }

            //订单称重
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECORDER04.ToString()) | bAdmin)
            {
                navBarWeighing.Visible = true;
                isHaveOrderAuth = true;
                BackgroundWorker weightThread = new BackgroundWorker();
                weightThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(WeightThread_DoWork), s, e);
                weightThread.RunWorkerCompleted += WeightThread_RunWorkerCompleted;
                weightThread.RunWorkerAsync();
            }
            else
            {
                navBarWeighing.Visible = false;
            }
            // The order group is visible only if at least one of the items above was granted.
            navBarGroupOrder.Visible = isHaveOrderAuth;
            #endregion
            #region 退换货
            bool isHaveRefundAuth = false;
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECRefundDeal0110.ToString()) | bAdmin)
            {
                NavRefundSource.Visible = true;
                isHaveRefundAuth = true;
                BackgroundWorker refundsourceThread = new BackgroundWorker();
                refundsourceThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(RefundsourceThread_DoWork), s, e);
                refundsourceThread.RunWorkerCompleted += RefundsourceThread_RunWorkerCompleted;
                refundsourceThread.RunWorkerAsync();
            }
            else
            {
                NavRefundSource.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECRefundDeal0210.ToString()) | bAdmin)
            {
                navBarRefundList.Visible = true;
                isHaveRefundAuth = true;
                BackgroundWorker refundList = new BackgroundWorker();
                refundList.DoWork += (s, e) => Invoke(new DoWorkEventHandler(RefundList_DoWork), s, e);
                refundList.RunWorkerCompleted += RefundList_RunWorkerCompleted;
                refundList.RunWorkerAsync();
            }
            else
            {
                navBarRefundList.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECRefundDeal031.ToString()) | bAdmin)
            {
                navRefundSourceJD.Visible = true;
                isHaveRefundAuth = true;
                BackgroundWorker refundsourceJDThread = new BackgroundWorker();
                refundsourceJDThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(RefundSourceJDThread_DoWork), s, e);
                refundsourceJDThread.RunWorkerCompleted += RefundSourceJDThread_RunWorkerCompleted;
                refundsourceJDThread.RunWorkerAsync();
            }
            else
            {
                navRefundSourceJD.Visible = false;
            }

            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECRefundDeal041.ToString()) | bAdmin)
            {
                navRefundOrderJD.Visible = true;
                isHaveRefundAuth = true;
                BackgroundWorker refundOrderJD = new BackgroundWorker();
                refundOrderJD.DoWork += (s, e) => Invoke(new DoWorkEventHandler(RefundOrderJD_DoWork), s, e);
                refundOrderJD.RunWorkerCompleted += RefundOrderJD_RunWorkerCompleted;
                refundOrderJD.RunWorkerAsync();
            }
            else
            {
                navRefundOrderJD.Visible = false;
            }
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECRefundDeal05006.ToString()) | bAdmin)
            {
                navBarTMExchange.Visible = true;
                isHaveRefundAuth = true;
                BackgroundWorker TMExchangeThread = new BackgroundWorker();
                TMExchangeThread.DoWork += (s, e) => Invoke(new DoWorkEventHandler(TMExchangeThread_DoWork), s, e);
                TMExchangeThread.RunWorkerCompleted += TMExchangeThread_RunWorkerCompleted;
                TMExchangeThread.RunWorkerAsync();
            }
            else
            {
                navBarTMExchange.Visible = false;
            }
            // Same rule for the refund group. navRefundOrderTMExchange is not part of this
            // calculation and keeps the hidden state set in InitCon.
            navBarGroupRefund.Visible = isHaveRefundAuth;
            #endregion

            //WMS交换信息
            if (PubFuncYH.authCodeList.Contains(MenumEnum.ECWmsExchangeInfo_search.ToString()) | bAdmin)
            {
                // navBarItem2 belongs to navBarGroupExosystem. InitCon sets that group visible,
                // and no grant check here changes it.
                navBarItem2.Visible = true;
            }
            else
            {
                navBarItem2.Visible = false;
            }
        }

        private void TMExchangeThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Takes the form from e.Result only when the worker raised no error and no click has
            // already cached a form under this key. The guard keeps Dictionary.Add from throwing
            // on a duplicate key.
            if (e.Error == null && !refundCardFrm.ContainsKey(enumCardType.refundorderTMExchange.ToString()))
            {
                FrmRefundList frmCard;
                frmCard = e.Result as FrmRefundList;
                refundCardFrm.Add(enumCardType.refundorderTMExchange.ToString(), frmCard);
            }
        }

        private void TMExchangeThread_DoWork(object sender, DoWorkEventArgs e)
        {
            // If a click has cached this form before the worker runs, nothing is built and
            // e.Result stays null. The Completed handler then finds the key and adds nothing.
            if (!refundCardFrm.ContainsKey(enumCardType.refundorderTMExchange.ToString()))
            {
                // ConstClass.EnumCardType is one global. Several DoWork handlers write it one after
                // another, so the value after preloading depends on which handler ran last.
                ConstClass.EnumCardType = enumCardType.TMexchange;
                FrmRefundList frmCard = new FrmRefundList(enumCardType.TMexchange);
                // The form's card type is TMexchange, but the cache key is refundorderTMExchange,
                // which is the key navBarTMExchange_LinkClicked reads.
                frmCard.InitForm(enumCardType.TMexchange, "EB30", "EB_RefundList_NewEB_TM", "eb_view_refunddetails");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void RefundOrderJD_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !refundCardFrm.ContainsKey(enumCardType.refundorderJD.ToString()))
            {
                FrmRefundList frmCard;
                frmCard = e.Result as FrmRefundList;
                refundCardFrm.Add(enumCardType.refundorderJD.ToString(), frmCard);
            }
        }

        private void RefundOrderJD_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!refundCardFrm.ContainsKey(enumCardType.refundorderJD.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.refundorderJD;
                FrmRefundList frmCard = new FrmRefundList(enumCardType.refundorderJD);
                // Uses the same _JD list code as the source worker below; the two calls differ
                // only in the card type passed.
                frmCard.InitForm(enumCardType.refundorderJD, "EB30", "EB_RefundList_NewEB_JD", "eb_view_refunddetails");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void RefundSourceJDThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !refundCardFrm.ContainsKey(enumCardType.refundsourceJD.ToString()))
            {
                FrmRefundList frmCard;
                frmCard = e.Result as FrmRefundList;
                refundCardFrm.Add(enumCardType.refundsourceJD.ToString(), frmCard);
            }
        }

        private void RefundSourceJDThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!refundCardFrm.ContainsKey(enumCardType.refundsourceJD.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.refundsourceJD;
                FrmRefundList frmCard = new FrmRefundList(enumCardType.refundsourceJD);
                frmCard.InitForm(enumCardType.refundsourceJD, "EB30", "EB_RefundList_NewEB_JD", "eb_view_refunddetails");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void RefundList_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !refundCardFrm.ContainsKey(enumCardType.refundorder.ToString()))
            {
                FrmRefundList frmCard;
                frmCard = e.Result as FrmRefundList;
                refundCardFrm.Add(enumCardType.refundorder.ToString(), frmCard);
            }
        }

        private void RefundList_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!refundCardFrm.ContainsKey(enumCardType.refundorder.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.refundorder;
                FrmRefundList frmCard = new FrmRefundList(enumCardType.refundorder);
                // refundorder and refundsource use the same list code and detail view; they differ
                // only in the card type.
                frmCard.InitForm(enumCardType.refundorder, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void RefundsourceThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !refundCardFrm.ContainsKey(enumCardType.refundsource.ToString()))
            {
                FrmRefundList frmCard;
                frmCard = e.Result as FrmRefundList;
                refundCardFrm.Add(enumCardType.refundsource.ToString(), frmCard);
            }
        }

        private void RefundsourceThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!refundCardFrm.ContainsKey(enumCardType.refundsource.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.refundsource;
                FrmRefundList frmCard = new FrmRefundList(enumCardType.refundsource);
                frmCard.InitForm(enumCardType.refundsource, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void TradeYDThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unlike the other Completed handlers, this one logs a preload error with its stack
            // trace before returning. The form is then built on the first click instead.
            if (e.Error != null)
            {
                WriteLogMsg.Write("原单管理预加载异常：" + e.Error.StackTrace);
                return;
            }
            if (!ydCardFrm.ContainsKey(enumCardType.on.ToString()))
            {
                FrmYD frmCard;
                frmCard = e.Result as FrmYD;
                ydCardFrm.Add(enumCardType.on.ToString(), frmCard);
            }
        }

        private void TradeYDThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!ydCardFrm.ContainsKey(enumCardType.on.ToString()))
            {
                // This worker does not set ConstClass.EnumCardType, and neither does TradeYD. The
                // outer page-change handler sets on once the 原单管理 page is selected.
                FrmYD frmCard = new FrmYD(TradeEnum.原单);
                frmCard.InitForm(Helper, enumCardType.on, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        //称重
        private void WeightThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !WeightCardFrm.ContainsKey(enumCardType.WeightBill.ToString()))
            {
                FrmWeight frmWeight;
                frmWeight = e.Result as FrmWeight;
                WeightCardFrm.Add(enumCardType.WeightBill.ToString(), frmWeight);
            }
        }
        private void WeightThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!WeightCardFrm.ContainsKey(enumCardType.WeightBill.ToString()))
            {
                // The weighing form is built with loadForm and takes no card type or helper,
                // unlike the list forms.
                FrmWeight frmWeight = new FrmWeight();
                frmWeight.loadForm();
                e.Result = frmWeight;
            }
        }

        //验货
        private void InspectionThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!inspectionCardFrm.ContainsKey(enumCardType.Inspection.ToString()))
            {
                FrmInspection frmWeight;
                frmWeight = e.Result as FrmInspection;
                inspectionCardFrm.Add(enumCardType.Inspection.ToString(), frmWeight);
            }
        }
        private void InspectionThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!inspectionCardFrm.ContainsKey(enumCardType.Inspection.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.Inspection;
                FrmInspection frmWeight = new FrmInspection();
                e.Result = frmWeight;
            }
        }

        /// <summary>
        /// 客服查单
        /// </summary>
        private void ServicecustomerSearchThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.ServicecustomerSearchTrade.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.ServicecustomerSearchTrade.ToString(), frmCard);
            }
        }

        private void ServicecustomerSearchThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.ServicecustomerSearchTrade.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.ServicecustomerSearchTrade;
                FrmMain frmCard = new FrmMain(enumCardType.ServicecustomerSearchTrade);
                // Uses the same list codes as the tradelist preload; only the card type and the
                // cache key differ.
                frmCard.InitForm(Helper, enumCardType.ServicecustomerSearchTrade,"EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }



        /// <summary>
        /// 查询全部处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllDocThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.tradelist.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.tradelist.ToString(), frmCard);
            }
        }

        private void AllDocThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.tradelist.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.tradelist;
                FrmMain frmCard = new FrmMain(enumCardType.tradelist);
                frmCard.InitForm(Helper, enumCardType.tradelist, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void ShippedDocThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.ShippedDoc.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.ShippedDoc.ToString(), frmCard);
            }
        }

        private void ShippedDocThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.ShippedDoc.ToString()))
            {
                // This preload leaves ConstClass.EnumCardType untouched, unlike the tradeship
                // worker started beside it.
                FrmMain frmCard = new FrmMain(enumCardType.ShippedDoc);
                frmCard.InitForm(Helper, enumCardType.ShippedDoc, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void UnShippedDocThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.tradeship.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.tradeship.ToString(), frmCard);
            }
        }

        private void UnShippedDocThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.tradeship.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.tradeship;
                FrmMain frmCard = new FrmMain(enumCardType.tradeship);
                // tradeship and ShippedDoc share the tradedeliver list code and differ in card
                // type.
                frmCard.InitForm(Helper, enumCardType.tradeship, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void PrintDocThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.tradeprint.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.tradeprint.ToString(), frmCard);
            }
        }

        private void PrintDocThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.tradeprint.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.tradeprint;
                FrmMain frmCard = new FrmMain(enumCardType.tradeprint);
                frmCard.InitForm(Helper, enumCardType.tradeprint, "EB07", "eb_tradelist_tradeprint", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void UnFinApprovedDocThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.tradefin.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.tradefin.ToString(), frmCard);
            }
        }

        private void UnFinApprovedDocThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.tradefin.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.tradefin;
                FrmMain frmCard = new FrmMain(enumCardType.tradefin);
                // tradefin and tradeaudit share the tradeapprove list code; only the card type and
                // the cache key differ.
                frmCard.InitForm(Helper, enumCardType.tradefin, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void UnBizApprovedDocThread_DoWork(object sender, DoWorkEventArgs e)
        {
            if (!cardFrm.ContainsKey(enumCardType.tradeaudit.ToString()))
            {
                ConstClass.EnumCardType = enumCardType.tradeaudit;
                FrmMain frmCard = new FrmMain(enumCardType.tradeaudit);
                frmCard.InitForm(Helper, enumCardType.tradeaudit, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
                e.Result = frmCard;
            }
        }

        private void UnBizApprovedDocThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !cardFrm.ContainsKey(enumCardType.tradeaudit.ToString()))
            {
                FrmMain frmCard;
                frmCard = e.Result as FrmMain;
                cardFrm.Add(enumCardType.tradeaudit.ToString(), frmCard);
            }
        }

        /// <summary>
        /// 首页跳转
        /// </summary>
        public void loadIndex()
        {
            // Creates the home form, wires its two navigation events to this portal, and adds it
            // as a page without a close button, so the user cannot close it from its header.
            FrmIndexNew dsform1 = new FrmIndexNew();
            dsform1.RefreshCardEvent += Dsform1_RefreshCardEvent;
            dsform1.WaitDoToCardHandleEvent += Dsform1_WaitDoToCardHandleEvent;
            // NewPage names the page "首页". UserOrgCtrl1_CloseTabPageEvent1 uses that name to
            // recognize and keep the home page.
            XtraTabPage xTabPage1 = NewPage(dsform1, "", "首页");
            xTabPage1.ShowCloseButton = DevExpress.Utils.DefaultBoolean.False;
            outerTabControl.TabPages.Add(xTabPage1);
            outerTabControl.SelectedTabPage = xTabPage1;
            if (outerTabControl.TabPages.Count > 0)
            {
                outerTabControl.Visible = true;
            }
            // outerTabControl is docked Fill in the designer, so layout recomputes its bounds, and
            // these explicit values apply only until the next layout pass.
            outerTabControl.Width = this.Width - navBarControl1.Width - 18;
            outerTabControl.Left = this.navBarControl1.Width;
        }

        /// <summary>
        /// 首页待办跳转到相应页面
        /// </summary>
        /// <param name="solutionName"></param>
        /// <param name="reserveDic"></param>
        private void Dsform1_WaitDoToCardHandleEvent(string solutionName, Dictionary<string, object> reserveDic)
        {
            // Opens the page that matches a to-do entry picked on the home page. Each branch first
            // closes an open page with the same caption, then builds a fresh, uncached form and
            // passes solutionName into InitForm. The branches test distinct names, so at most one
            // runs, and an unknown name does nothing.
            if (solutionName == "UnFinancialExamination")
            {
                // ShowExistPage selects the old page and returns true, then ClosedTapge unlocks
                // and removes it. The page added below is then the only one with this caption.
                if (ShowExistPage("订单财审")) { ClosedTapge("订单财审"); };
                ConstClass.EnumCardType = enumCardType.tradefin;
                FrmMain frmCard = new FrmMain(enumCardType.tradefin);
                frmCard.InitForm(solutionName, Helper, enumCardType.tradefin, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnApprovedDoc", "订单财审");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
                if (outerTabControl.TabPages.Count > 0)
                {
                    outerTabControl.Visible = true;
                }
            }
            // The WMS list is a web page. The query conditions are posted to the server cache
            // under a new GUID, and only that GUID is passed to the page.
            if (solutionName == "wmsWaitIn" || solutionName == "wmsWaitConfirm" || solutionName == "wmsWaitHouseIn")
            {
                if (ShowExistPage("WMS交换信息"))
                {
                    ClosedTapge("WMS交换信息");
                }
                ConstClass.EnumCardType = enumCardType.WMSExchangeInfo;
                string guidWms = string.Empty;
                guidWms = Guid.NewGuid().ToString("D");
                Dictionary<string, object> rDic = new Dictionary<string, object>();
                rDic.Add("exchangeStatus", 1);
                rDic.Add("type", "wmsWaitDoQuery");
                // The exchangeItem lists differ by to-do kind; exchangeStatus and type are the
                // same for all three.
                if (solutionName == "wmsWaitIn")
                    rDic.Add("exchangeItem", "5,12,14");
                if (solutionName == "wmsWaitConfirm")
                    rDic.Add("exchangeItem", "9,11,18");
                if (solutionName == "wmsWaitHouseIn")
                    rDic.Add("exchangeItem", "10,19");
                // Serialized with Json.NET into a JSON object with three keys. For wmsWaitIn it
                // holds exchangeStatus 1, type wmsWaitDoQuery and exchangeItem "5,12,14".
                string jsonStr = JsonConvert.SerializeObject(rDic);
                PubFuncYH.PostWriteCache(jsonStr, guidWms);
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("guidWms", guidWms);
                InvokeWebFrom p = new InvokeWebFrom(this, "WMS交换信息", "/meta/voucherlist/ec_exchangeinfo_wms", dic);
                p.ShowWebFrom();
            }
            if (solutionName == "unapprove")
            {
                if (ShowExistPage("订单客审")) { ClosedTapge("订单客审"); };
                ConstClass.EnumCardType = enumCardType.tradeaudit;
                FrmMain frmCard = new FrmMain(enumCardType.tradeaudit);
                frmCard.InitForm(solutionName, Helper, enumCardType.tradeaudit, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnApprovedDoc", "订单客审");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
                if (outerTabControl.TabPages.Count > 0)
                {
                    outerTabControl.Visible = true;
                }
            }
            // Two-page shipping view. The 待发货 form receives solutionName, and the 已发货未上传 form
            // opens with default settings. The default showIndex "1" keeps the first page
            // selected.
            if (solutionName == "finapprvoe" || solutionName == "wmsCutOrderFalse")
            {
                if (ShowExistPage("订单发货")) { ClosedTapge("订单发货"); };
                ConstClass.EnumCardType = enumCardType.tradeship;
                FrmMain frmCard = new FrmMain(enumCardType.tradeship);
                frmCard.InitForm(solutionName, Helper, enumCardType.tradeship, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnShippedDoc", "待发货");
                //已发货未上传
                FrmMain frmCard1 = new FrmMain(enumCardType.ShippedDoc);
                frmCard1.InitForm(Helper, enumCardType.ShippedDoc, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard1.loadFrm();
                XtraTabPage xTabPage2 = NewPage(frmCard1, "ShippedDoc", "已发货未上传");
                ShowTwoTabControl(xTabPage1, xTabPage2, "订单发货", null, null);
            }

            // Mirror of the branch above. Here the 已发货未上传 form receives solutionName, and
            // showIndex "2" selects it.
            if (solutionName == "shipConfirm")
            {
                if (ShowExistPage("订单发货")) { ClosedTapge("订单发货"); };
                ConstClass.EnumCardType = enumCardType.tradeship;
                FrmMain frmCard = new FrmMain(enumCardType.tradeship);
                frmCard.InitForm(Helper, enumCardType.tradeship, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb",
                    "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnShippedDoc", "待发货");
                //已发货未上传
                FrmMain frmCard1 = new FrmMain(enumCardType.ShippedDoc);
                frmCard1.InitForm(solutionName, Helper, enumCardType.ShippedDoc, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage2 = NewPage(frmCard1, "ShippedDoc", "已发货未上传");
                ShowTwoTabControl(xTabPage1, xTabPage2, "订单发货", null, null, "2");
            }

            // The list page is added directly rather than through ShowFormInTabPage; both ways add
            // the page and select it.
            if (solutionName == "hold" || solutionName == "deliveryWarning")
            {
                if (ShowExistPage("订单列表"))
                {
                    ClosedTapge("订单列表");
                }

                ConstClass.EnumCardType = enumCardType.tradelist;
                FrmMain frmCard = new FrmMain(enumCardType.tradelist);

                frmCard.InitForm(solutionName, Helper, enumCardType.tradelist, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "AllDoc", "订单列表");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
            }
            //退换货未审核，入库
            if (solutionName == "refundunAudit" || solutionName == "refunduninbound" || solutionName == "exchange")
            {
                if (ShowExistPage("退换货单列表")) { ClosedTapge("退换货单列表"); };
                ConstClass.EnumCardType = enumCardType.refundorder;
                FrmListBase frmCardList = new FrmRefundList(enumCardType.refundorder);
                // ConstClass.INDEXTOCARDFlAG stays "toCardList" after this call.
                // Dsform1_RefreshCardEvent later passes the current value of this global to
                // InitForm.
                ConstClass.INDEXTOCARDFlAG = "toCardList";
                frmCardList.InitForm(solutionName, enumCardType.refundorder, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                ShowFormInTabPage(frmCardList, "RefundList", "退换货单列表");
            }
            // This branch does not set INDEXTOCARDFlAG, so the flag keeps whatever value an
            // earlier call left.
            if (solutionName == "refundmoney" || solutionName == "refundgood")
            {
                if (ShowExistPage("退款原单")) { ClosedTapge("退款原单"); };
                ConstClass.EnumCardType = enumCardType.refundsource;
                FrmListBase frmCardList = new FrmRefundList(enumCardType.refundsource);
                frmCardList.InitForm(solutionName, enumCardType.refundsource, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                ShowFormInTabPage(frmCardList, "RefundList", "退款原单");
            }
            //原单管理未付款
            if (solutionName == "unpayment")
            {
                if (ShowExistPage("原单管理")) { ClosedTapge("原单管理"); };
                // FrmYD is built with TradeEnum.原单 and card type on. No ConstClass.EnumCardType
                // assignment happens here; the page-change handler sets on when the page becomes
                // active.
                FrmYD frmCard = new FrmYD(TradeEnum.原单);
                frmCard.InitForm(solutionName, Helper, enumCardType.on, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "AllDoc", "原单管理");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
            }
            //京东售后未审核，入库
            if (solutionName == "refundjdauditi" || solutionName == "refundjduninbound" || solutionName == "refundjdexchange")
            {
                if (ShowExistPage("京东售后单列表")) { ClosedTapge("京东售后单列表"); };
                ConstClass.EnumCardType = enumCardType.refundorderJD;
                FrmRefundList frmCardList = new FrmRefundList(enumCardType.refundorderJD);
                ConstClass.INDEXTOCARDFlAG = "toCardList";
                frmCardList.InitForm(solutionName, enumCardType.refundorderJD, "EB30", "EB_RefundList_NewEB_JD", "eb_view_refunddetails");
                ShowFormInTabPage(frmCardList, "RefundList", "京东售后单列表");
            }
        }

        /// <summary>
        /// 从首页跳转到特定页面
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="cardName"></param>
        private void Dsform1_RefreshCardEvent(List<string> ids, string cardName)
        {
            // Opens a list page for records chosen on the home page's exception panel. cardName is
            // compared with ExceptionToCardEnum names, and ids go into InitForm together with the
            // global ConstClass.INDEXTOCARDFlAG. As in the to-do handler, an open page with the
            // same caption is closed first.
            if (ExceptionToCardEnum.tradelist.ToString() == cardName)
            {
                if (ShowExistPage("订单列表")) { ClosedTapge("订单列表"); };
                ConstClass.EnumCardType = enumCardType.tradelist;
                FrmMain frmCard = new FrmMain(enumCardType.tradelist);

                frmCard.InitForm(ConstClass.INDEXTOCARDFlAG, ids, Helper, enumCardType.tradelist, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "AllDoc", "订单列表");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
            }

            if (ExceptionToCardEnum.tradeaudit.ToString() == cardName)
            {
                if (ShowExistPage("订单客审")) { ClosedTapge("订单客审"); };
                ConstClass.EnumCardType = enumCardType.tradeaudit;
                FrmMain frmCard = new FrmMain(enumCardType.tradeaudit);
                frmCard.InitForm(ConstClass.INDEXTOCARDFlAG, ids, Helper, enumCardType.tradeaudit, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnApprovedDoc", "订单客审");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
                if (outerTabControl.TabPages.Count > 0)
                {
                    outerTabControl.Visible = true;
                }
            }
            if (ExceptionToCardEnum.tradefin.ToString() == cardName)
            {
                if (ShowExistPage("订单财审")) { ClosedTapge("订单财审"); };
                ConstClass.EnumCardType = enumCardType.tradefin;
                FrmMain frmCard = new FrmMain(enumCardType.tradefin);
                frmCard.InitForm(ConstClass.INDEXTOCARDFlAG, ids, Helper, enumCardType.tradefin, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnApprovedDoc", "订单财审");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
                if (outerTabControl.TabPages.Count > 0)
                {
                    outerTabControl.Visible = true;
                }
            }
            // The ids go to the 已发货未上传 form, and showIndex "2" selects that inner page. The 待发货
            // form opens with defaults.
            if (ExceptionToCardEnum.tradeship.ToString() == cardName)
            {
                if (ShowExistPage("订单发货")) { ClosedTapge("订单发货"); };
                ConstClass.EnumCardType = enumCardType.tradeship;
                FrmMain frmCard = new FrmMain(enumCardType.tradeship);
                frmCard.InitForm(Helper, enumCardType.tradeship, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                frmCard.loadFrm();
                XtraTabPage xTabPage1 = NewPage(frmCard, "UnShippedDoc", "待发货");
                //已发货未上传
                FrmMain frmCard1 = new FrmMain(enumCardType.ShippedDoc);
                frmCard1.InitForm(ConstClass.INDEXTOCARDFlAG, ids, Helper, enumCardType.ShippedDoc, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");

                XtraTabPage xTabPage2 = NewPage(frmCard1, "ShippedDoc", "已发货未上传");
                ShowTwoTabControl(xTabPage1, xTabPage2, "订单发货", null, null, "2");
            }

            if (ExceptionToCardEnum.tradesource.ToString() == cardName)
            {
                if (ShowExistPage("原单管理")) { ClosedTapge("原单管理"); };

                FrmYD frmCard = new FrmYD(TradeEnum.原单);
                frmCard.InitForm(ConstClass.INDEXTOCARDFlAG, ids, Helper, enumCardType.on, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                XtraTabPage xTabPage1 = NewPage(frmCard, "AllDoc", "原单管理");
                outerTabControl.TabPages.Add(xTabPage1);
                outerTabControl.SelectedTabPage = xTabPage1;
            }
            if (ExceptionToCardEnum.refundorder.ToString() == cardName)
            {
                if (ShowExistPage("退换货单列表")) { ClosedTapge("退换货单列表"); };
                ConstClass.EnumCardType = enumCardType.refundorder;
                FrmListBase frmCardList = new FrmRefundList(enumCardType.refundorder);
                // The flag is set right before it is passed, so this branch always sends
                // "toCardList". The refund source branch below passes the flag's current value.
                ConstClass.INDEXTOCARDFlAG = "toCardList";
                frmCardList.InitForm(ConstClass.INDEXTOCARDFlAG, ids, enumCardType.refundorder, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                ShowFormInTabPage(frmCardList, "RefundList", "退换货单列表");
            }
            if (ExceptionToCardEnum.refundsource.ToString() == cardName)
            {
                if (ShowExistPage("退款原单")) { ClosedTapge("退款原单"); };
                ConstClass.EnumCardType = enumCardType.refundsource;
                FrmListBase frmCardList = new FrmRefundList(enumCardType.refundsource);
                frmCardList.InitForm(ConstClass.INDEXTOCARDFlAG, ids, enumCardType.refundsource, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                ShowFormInTabPage(frmCardList, "RefundList", "退款原单");
            }
        }

        /// <summary>
        /// 未审核订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void navBarApprove_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            UnBizApprovedDoc();
        }

        /// <summary>
        /// Opens the customer review list. If the page is already open, it is only brought to the
        /// front. Otherwise a cached form is reused or a new one is built and cached. Exceptions
        /// are logged, and the page may then stay unopened.
        /// </summary>
        private void UnBizApprovedDoc()
        {
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);
            try
            {
                if (ShowExistPage("订单客审"))
                    return;

                ConstClass.EnumCardType = enumCardType.tradeaudit;
                FrmMain frmCard = null;
                // A cached form is reused after RenewInit. Closing its page only hides the form,
                // so the same instance comes back on the next open.
                if (cardFrm.ContainsKey(enumCardType.tradeaudit.ToString()))
                {
                    frmCard = cardFrm[enumCardType.tradeaudit.ToString()];
                    frmCard.RenewInit();
                }
                else
                {
                    frmCard = new FrmMain(enumCardType.tradeaudit);
                    frmCard.InitForm(Helper, enumCardType.tradeaudit, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                    frmCard.loadFrm();
                }

                ShowFormInTabPage(frmCard, "UnApprovedDoc", "订单客审");
                if (outerTabControl.TabPages.Count > 0)
                {
                    outerTabControl.Visible = true;
                }

                // Runs after ShowFormInTabPage, so a form built here is cached only if showing it
                // did not throw.
                if (!cardFrm.ContainsKey(enumCardType.tradeaudit.ToString()))
                {
                    cardFrm.Add(enumCardType.tradeaudit.ToString(), frmCard);
                }
            }
            catch (Exception ex)
            {
                log.Debug("err end" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 未财务审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void navBarApprove_fin_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            UnFinApprovedDoc();
        }




        /// <summary>
        /// Same open-or-reuse steps for financial review, keyed by tradefin. Exceptions are logged
        /// at debug level.
        /// </summary>
        private void UnFinApprovedDoc()
        {
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);
            try
            {
                if (ShowExistPage("订单财审"))
                    return;
                string checkCondition = string.Empty;

                if (checkCondition != "")
                {
                    MessageBox.Show(checkCondition);
                    return;
                }

                ConstClass.EnumCardType = enumCardType.tradefin;
                FrmMain frmFin = null;
                if (cardFrm.ContainsKey(enumCardType.tradefin.ToString()))
                {
                    frmFin = cardFrm[enumCardType.tradefin.ToString()];
                    frmFin.RenewInit();
                }
                else
                {
                    frmFin = new FrmMain(enumCardType.tradefin);
                    frmFin.InitForm(Helper, enumCardType.tradefin, "EB07", "eb_tradelist_tradeapprove", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl, "");
                    frmFin.loadFrm();
                }

                ShowFormInTabPage(frmFin, "UnApprovedDoc", "订单财审");
                if (this.outerTabControl.TabPages.Count > 0)
                {
                    this.outerTabControl.Visible = true;
                }

                if (!cardFrm.ContainsKey(enumCardType.tradefin.ToString()))
                {
                    cardFrm.Add(enumCardType.tradefin.ToString(), frmFin);
                }
            }
            catch (Exception ex)
            {
                log.Debug("err end" + ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// 打印单据处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void navBarItem2_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            // The designer wires navBarPrint to this handler. The WMS exchange item uses
            // navBarItem2_LinkClicked_1 instead.
            PrintDoc();
        }

        /// <summary>
        /// Same open-or-reuse steps as UnBizApprovedDoc but without a try/catch, so exceptions
        /// reach the caller. Closing this page goes through ClosedTapge's first branch, which
        /// removes the page without hiding the form.
        /// </summary>
        private void PrintDoc()
        {
            if (ShowExistPage("单据打印"))
                return;

            ConstClass.EnumCardType = enumCardType.tradeprint;
            FrmMain frmCard = null;

            if (cardFrm.ContainsKey(enumCardType.tradeprint.ToString()))
            {
                frmCard = cardFrm[enumCardType.tradeprint.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmMain(enumCardType.tradeprint);
                frmCard.InitForm(Helper, enumCardType.tradeprint, "EB07", "eb_tradelist_tradeprint", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
            }

            ShowFormInTabPage(frmCard, "PrintDoc", "单据打印");
            if (this.outerTabControl.TabPages.Count > 0)
            {
                this.outerTabControl.Visible = true;
            }

            if (!cardFrm.ContainsKey(enumCardType.tradeprint.ToString()))
            {
                cardFrm.Add(enumCardType.tradeprint.ToString(), frmCard);
            }
        }

        private void navBarItem5_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            // The designer wires navBarAll, the 订单列表 item, to this handler.
            AllDoc();
        }

        /// <summary>
        /// Caches the form before showing it, unlike the review handlers. A successful open ends
        /// the same way.
        /// </summary>
        private void AllDoc()
        {
            if (ShowExistPage("订单列表"))
                return;


            ConstClass.EnumCardType = enumCardType.tradelist;
            FrmMain frmCard = null;
            if (cardFrm.ContainsKey(enumCardType.tradelist.ToString()))
            {
                frmCard = cardFrm[enumCardType.tradelist.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmMain(enumCardType.tradelist);
                frmCard.InitForm(Helper, enumCardType.tradelist, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
            }

            if (!cardFrm.ContainsKey(enumCardType.tradelist.ToString()))
            {
                cardFrm.Add(enumCardType.tradelist.ToString(), frmCard);
            }

            ShowFormInTabPage(frmCard, "AllDoc", "订单列表");
        }

        private void navBarShip_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            UnShippedDoc();
        }

        /// <summary>
        /// Builds or reuses two cached forms, tradeship and ShippedDoc, and shows them as one 订单发货
        /// page with two inner pages. ShowExistPage checks the outer caption, so an open shipping
        /// page is only brought to the front.
        /// </summary>
        private void UnShippedDoc()
        {
            if (ShowExistPage("订单发货"))
                return;
            ConstClass.EnumCardType = enumCardType.tradeship;
            FrmMain frmCard = null;
            if (cardFrm.ContainsKey(enumCardType.tradeship.ToString()))
            {
                frmCard = cardFrm[enumCardType.tradeship.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmMain(enumCardType.tradeship);
                frmCard.InitForm(Helper, enumCardType.tradeship, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
                // A freshly built tradeship form also gets RenewInit right after loadFrm. The
                // other handlers call RenewInit only on cached forms.
                frmCard.RenewInit();
            }

            if (!cardFrm.ContainsKey(enumCardType.tradeship.ToString()))
            {
                cardFrm.Add(enumCardType.tradeship.ToString(), frmCard);
            }

            //待发货
            XtraTabPage xTabPage1 = NewPage(frmCard, "UnShippedDoc", "待发货");
            //已发货未上传

            FrmMain frmCard1 = null;
            if (cardFrm.ContainsKey(enumCardType.ShippedDoc.ToString()))
            {
                frmCard1 = cardFrm[enumCardType.ShippedDoc.ToString()];
                frmCard1.RenewInit();
            }
            else
            {
                frmCard1 = new FrmMain(enumCardType.ShippedDoc);
                frmCard1.InitForm(Helper, enumCardType.ShippedDoc, "EB07", "eb_tradelist_tradedeliver", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard1.loadFrm();
            }

            if (!cardFrm.ContainsKey(enumCardType.ShippedDoc.ToString()))
            {
                cardFrm.Add(enumCardType.ShippedDoc.ToString(), frmCard1);
            }

            XtraTabPage xTabPage2 = NewPage(frmCard1, "ShippedDoc", "已发货未上传");
            ShowTwoTabControl(xTabPage1, xTabPage2, "订单发货");
            // Sets tradeship again after ShowTwoTabControl, whose page-change events may have
            // written another value. The shipping page therefore starts with the 待发货 type.
            ConstClass.EnumCardType = enumCardType.tradeship;
        }


        /// <summary>
        /// 关闭程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormPortal_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Hides the window first, then calls TradeLockAndUnLock.unLockOrdeAll, then ends the
            // process. Ending the process also closes any other windows and threads.
            WriteLogMsg.Write("FormPortal_FormClosed：调用TradeLockAndUnLock.unLockOrdeAll()");
            this.Hide();
            TradeLockAndUnLock.unLockOrdeAll();
            Environment.Exit(0);
        }

        /// <summary>
        /// Embeds any form as a tab page. frmName becomes the form's Name, and pageName becomes the
        /// page's Name, Text and Tag. Because Name equals Text, lookups by Name (tradeUnlock, the
        /// home page check) and by Text (ShowExistPage, OuterTabControlClosePage) agree.
        /// </summary>
        public static XtraTabPage NewPage(Form frm, string frmName, string pageName)
        {
            InitForm(frm, frmName);
            return AddFormToPage(frm, pageName);
        }

        private static XtraTabPage AddFormToPage(Form frm, string pageName)
        {
            XtraTabPage xTpCardTjd = new XtraTabPage();

            xTpCardTjd.Name = pageName;
            xTpCardTjd.Text = pageName;
            xTpCardTjd.Tag = pageName;

            xTpCardTjd.Controls.Add(frm);

            return xTpCardTjd;
        }

        private static void InitForm(Form frm, string frmName)
        {
            // TopLevel has to be false before the form joins a page's Controls, because WinForms
            // rejects a top-level form as a child control. That is why InitForm runs before
            // AddFormToPage.
            frm.TopLevel = false;
            frm.Name = frmName;
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.WindowState = FormWindowState.Normal;
            frm.Dock = DockStyle.Fill;
            // An embedded form stays invisible inside its page until Show is called.
            frm.Show();
        }

        /// <summary>
        /// 双标签页,showIndex=1：表示默认打开第一个标签页,showIndex=2：表示默认打开第二个标签页
        /// </summary>
        /// <param name="xpage1"></param>
        /// <param name="xpage2"></param>
        private void ShowTwoTabControl(XtraTabPage xpage1, XtraTabPage xpage2, string pageName,
            XtraTabPage xpage3 = null, XtraTabPage xpage4 = null, string showIndex = "1")
        {
            // Builds a new inner XtraTabControl on each call and stores it in the innerTabControl
            // field in place of the previous one. The control gets two to four pages and is
            // wrapped in an outer page named pageName. showIndex "2" selects the second inner
            // page; any other value, including the default, selects the first.
            outerTabControl.Dock = DockStyle.Fill;
            innerTabControl = new XtraTabControl();
            // Each new inner control gets its own subscription, so this handler runs for page
            // changes in every pair built so far.
            innerTabControl.SelectedPageChanged += this.InnerTabControl_SelectedPageChanged; ;
            innerTabControl.Dock = DockStyle.Fill;
            innerTabControl.TabPages.Clear();
            innerTabControl.TabPages.Add(xpage1);
            innerTabControl.TabPages.Add(xpage2);
            if (xpage3 != null)
            {
                innerTabControl.TabPages.Add(xpage3);
            }
            if (xpage4 != null)
            {
                innerTabControl.TabPages.Add(xpage4);
            }

            if (showIndex == "2")
            {
                innerTabControl.SelectedTabPage = xpage2;
            }
            else
            {
                innerTabControl.SelectedTabPage = xpage1;
            }

            XtraTabPage xTabPage_TwopageControl = new XtraTabPage();

            xTabPage_TwopageControl.Name = pageName;
            xTabPage_TwopageControl.Text = pageName;
            xTabPage_TwopageControl.Tag = pageName;
            innerTabControl.Show();
            xTabPage_TwopageControl.Controls.Add(innerTabControl);

            outerTabControl.TabPages.Add(xTabPage_TwopageControl);
            // A page was just added, so the count is at least one and the new outer page always
            // becomes selected.
            if (outerTabControl.TabPages.Count > 0)
            {
                outerTabControl.Visible = true;
                outerTabControl.SelectedTabPage = xTabPage_TwopageControl;
            }
        }

        //记录tab切换是否打开普通验货，分拣验货tab
        private void InnerTabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // Every inner page other than 待发货 sets ShippedDoc, including the inspection pages,
            // because this test looks only at that one name.
            if (e.Page.Name == "待发货")
            {
                ConstClass.EnumCardType = enumCardType.tradeship;
            }
            else
            {
                ConstClass.EnumCardType = enumCardType.ShippedDoc;
            }

            // Stores the last inspection page chosen in the ec_open_inspection text file.
            // Inspection() reads the file to decide which page to show next time.
            if (e.Page.Name == "普通验货")
            {
                CardFormFunc.WriteText("ec_open_inspection", @"\SelectFieldInfo\", "普通验货");
            }

            if (e.Page.Name == "分拣验货")
            {
                CardFormFunc.WriteText("ec_open_inspection", @"\SelectFieldInfo\", "分拣验货");
            }
        }

        /// <summary>
        /// 判断页面是否已存在
        /// </summary>
        /// <param name="caption"></param>
        /// <returns></returns>
        internal bool ShowExistPage(string caption)
        {
            // Searches by page Text and returns on the first match. It also selects that page, so
            // callers use a true result both to mean "already open" and as the step that brings
            // the page to the front.
            foreach (XtraTabPage tPage in outerTabControl.TabPages)
            {
                if (tPage.Text == caption)
                {
                    this.outerTabControl.SelectedTabPage = tPage;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the processing log list, embedding the form by hand with the same settings NewPage
        /// applies. The page caption is 订单处理日志, not the menu caption, and the page-change handler's
        /// case for that name leaves the card type unchanged.
        /// </summary>
        private void navBarItem10_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            // The designer wires navBarLog to this handler.
            string caption = "订单处理日志";
            if (ShowExistPage(caption))
                return;
            XtraTabPage xTpCardTjd = new XtraTabPage();
            xTpCardTjd.Name = caption;
            xTpCardTjd.Text = caption;
            xTpCardTjd.Tag = caption;

            FrmFilterList frmCard = new FrmFilterList(Helper);
            frmCard.TopLevel = false;
            frmCard.InitListPara(EnumListType.日志, "1=2");
            frmCard.Name = "ErrLog";
            xTpCardTjd.Controls.Add(frmCard);
            frmCard.WindowState = FormWindowState.Normal;
            frmCard.Dock = DockStyle.Fill;
            frmCard.Show();
            outerTabControl.TabPages.Add(xTpCardTjd);
            outerTabControl.SelectedTabPage = xTpCardTjd;
            if (outerTabControl.TabPages.Count > 0)
            {
                outerTabControl.Visible = true;
            }
        }

        /// <summary>
        /// Uses the refund list cache. The caption 退换货单列表 is not the exact name that ClosedTapge's
        /// refund voucher branch checks, so closing this page takes the generic hide-and-remove
        /// branch.
        /// </summary>
        private void navBarRefundList_LinkClicked(object sender, EventArgs e)
        {
            if (ShowExistPage("退换货单列表"))
                return;

            ConstClass.EnumCardType = enumCardType.refundorder;
            FrmRefundList frmCard = null;
            if (refundCardFrm.ContainsKey(enumCardType.refundorder.ToString()))
            {
                frmCard = refundCardFrm[enumCardType.refundorder.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmRefundList(enumCardType.refundorder);
                frmCard.InitForm(enumCardType.refundorder, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                frmCard.loadFrm();
            }

            if (!refundCardFrm.ContainsKey(enumCardType.refundorder.ToString()))
            {
                refundCardFrm.Add(enumCardType.refundorder.ToString(), frmCard);
            }

            ShowFormInTabPage(frmCard, "RefundList", "退换货单列表");
        }

        private void NavRefundSource_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("退款原单"))
                return;

            ConstClass.EnumCardType = enumCardType.refundsource;
            FrmRefundList frmCard = null;
            if (refundCardFrm.ContainsKey(enumCardType.refundsource.ToString()))
            {
                frmCard = refundCardFrm[enumCardType.refundsource.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmRefundList(enumCardType.refundsource);
                frmCard.InitForm(enumCardType.refundsource, "EB30", "EB_RefundList_NewEB", "eb_view_refunddetails");
                frmCard.loadFrm();
            }

            if (!refundCardFrm.ContainsKey(enumCardType.refundsource.ToString()))
            {
                refundCardFrm.Add(enumCardType.refundsource.ToString(), frmCard);
            }

            ShowFormInTabPage(frmCard, "RefundList", "退款原单");
        }

        /// <summary>
        /// The form's card type is TMexchange, while its cache key is refundorderTMExchange, the
        /// same key the preload worker uses.
        /// </summary>
        private void navBarTMExchange_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("天猫换货原单"))
                return;

            ConstClass.EnumCardType = enumCardType.TMexchange;
            FrmRefundList frmCard = null;
            if (refundCardFrm.ContainsKey(enumCardType.refundorderTMExchange.ToString()))
            {
                frmCard = refundCardFrm[enumCardType.refundorderTMExchange.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmRefundList(enumCardType.TMexchange);
                frmCard.InitForm(enumCardType.TMexchange, "EB30", "EB_RefundList_NewEB_TM", "eb_view_refunddetails");
                frmCard.loadFrm();
            }

            if (!refundCardFrm.ContainsKey(enumCardType.refundorderTMExchange.ToString()))
            {
                refundCardFrm.Add(enumCardType.refundorderTMExchange.ToString(), frmCard);
            }

            ShowFormInTabPage(frmCard, "RefundList", "天猫换货原单");
        }

        /// <summary>
        /// Always creates a new form, with no loadFrm call and no caching. InitCon hides its menu
        /// item.
        /// </summary>
        private void navRefundOrderTMExchange_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("天猫换货单"))
                return;

            ConstClass.EnumCardType = enumCardType.refundorderTMExchange;
            FrmRefundList frmCard = new FrmRefundList(enumCardType.refundorderTMExchange);
            frmCard.InitForm(enumCardType.refundorderTMExchange, "EB30", "EB_RefundList_NewEB_TM", "eb_view_refunddetails");
            ShowFormInTabPage(frmCard, "RefundList", "天猫换货单");
        }

        private void navRefundSourceJD_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("京东售后原单"))
                return;

            ConstClass.EnumCardType = enumCardType.refundsourceJD;
            FrmRefundList frmCard = null;
            if (refundCardFrm.ContainsKey(enumCardType.refundsourceJD.ToString()))
            {
                frmCard = refundCardFrm[enumCardType.refundsourceJD.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmRefundList(enumCardType.refundsourceJD);
                frmCard.InitForm(enumCardType.refundsourceJD, "EB30", "EB_RefundList_NewEB_JD", "eb_view_refunddetails");
                frmCard.loadFrm();
            }

            if (!refundCardFrm.ContainsKey(enumCardType.refundsourceJD.ToString()))
            {
                refundCardFrm.Add(enumCardType.refundsourceJD.ToString(), frmCard);
            }
            ShowFormInTabPage(frmCard, "RefundList", "京东售后原单");
        }

        private void navRefundOrderJD_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("京东售后单列表"))
                return;

            ConstClass.EnumCardType = enumCardType.refundorderJD;
            FrmRefundList frmCard = null;
            if (refundCardFrm.ContainsKey(enumCardType.refundorderJD.ToString()))
            {
                frmCard = refundCardFrm[enumCardType.refundorderJD.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmRefundList(enumCardType.refundorderJD);
                frmCard.InitForm(enumCardType.refundorderJD, "EB30", "EB_RefundList_NewEB_JD", "eb_view_refunddetails");
                frmCard.loadFrm();
            }

            if (!refundCardFrm.ContainsKey(enumCardType.refundorderJD.ToString()))
            {
                refundCardFrm.Add(enumCardType.refundorderJD.ToString(), frmCard);
            }

            ShowFormInTabPage(frmCard, "RefundList", "京东售后单列表");
        }

        private void navBarTradeVouch_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            TradeYD();
        }

        /// <summary>
        /// Opens the source order list from ydCardFrm. Unlike most handlers it does not set
        /// ConstClass.EnumCardType and leaves that to the page-change handler.
        /// </summary>
        private void TradeYD()
        {
            if (ShowExistPage("原单管理"))
                return;

            FrmYD frmCard = null;
            if (ydCardFrm.ContainsKey(enumCardType.on.ToString()))
            {
                frmCard = ydCardFrm[enumCardType.on.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmYD(TradeEnum.原单);
                frmCard.InitForm(Helper, enumCardType.on, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
            }
            if (!ydCardFrm.ContainsKey(enumCardType.on.ToString()))
            {
                ydCardFrm.Add(enumCardType.on.ToString(), frmCard);
            }

            XtraTabPage tPage1 = NewPage(frmCard, "AllDoc", "原单管理");
            outerTabControl.TabPages.Add(tPage1);
            outerTabControl.SelectedTabPage = tPage1;
        }

        #region UI(页面展示)



        /// <summary>
        /// 在新标签页打开相应的窗体
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="frmCode"></param>
        /// <param name="frmName"></param>
        public void ShowFormInTabPage(Form frm, string frmCode, string frmName)
        {
            // Adds the page at the end and selects index Count - 1, which is the page just added.
            XtraTabPage tPage = NewPage(frm, frmCode, frmName);
            outerTabControl.TabPages.Add(tPage);
            outerTabControl.SelectedTabPageIndex = outerTabControl.TabPages.Count - 1;
        }

        #endregion



        /// <summary>
        /// Finds every page with this Name and, for the five listed order captions, lets each
        /// embedded FrmMain run DoActionBefore before its page closes.
        /// </summary>
        private void tradeUnlock(string name)
        {
            try
            {
                XtraTabPage xTpCardTjd;
                // The loop does not stop at the first match, so each page with a duplicate name
                // gets DoActionBefore.
                for (int i = outerTabControl.TabPages.Count - 1; i >= 0; i--)
                {
                    xTpCardTjd = outerTabControl.TabPages[i];
                    if (xTpCardTjd.Name == name)
                    {
                        // Only these captions get DoActionBefore. Each page's first control is
                        // cast to FrmMain, or, for a two-page tab, each inner page's form is used.
                        // A cast failure is caught and logged below.
                        if (name == "订单客审" || name == "订单列表" || name == "订单财审" || name == "单据打印" || name == "订单发货")
                        {
                            Control cTearOutTargetHostControl = xTpCardTjd.Controls[0];
                            if (cTearOutTargetHostControl is XtraTabControl)
                            {
                                foreach (XtraTabPage innerPage in ((XtraTabControl)cTearOutTargetHostControl).TabPages)
                                {
                                    FrmMain innerFrm = innerPage.Controls.Count > 0 ? innerPage.Controls[0] as FrmMain : null;
                                    if (innerFrm != null)
                                        innerFrm.DoActionBefore();
                                }
                            }
                            else
                            {
                                FrmMain frm = (FrmMain)cTearOutTargetHostControl;
                                frm.DoActionBefore();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WriteLogMsg.Write("protal解锁异常：" + e.StackTrace);
            }
        }

        #region 页面初始化
        /// <summary>
        /// 自定义关闭Tab页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OuterTabControlOnCloseButtonClick(object sender, EventArgs args)
        {

            // A close button passes ClosePageButtonEventArgs, so the cast gives the page whose
            // button was pressed. Its Text is the name ClosedTapge works with.
            ClosePageButtonEventArgs et = (ClosePageButtonEventArgs)args;
            string name = et.Page.Text;
            ClosedTapge(name);

        }

        /// <summary>
        /// 关闭当前TabPage
        /// </summary>
        /// <param name="name"></param>
        public void ClosedTapge(string name)
        {
            // Closes a page by name after tradeUnlock has run for it. Print and stock pages are
            // just removed, and voucher pages may ask whether to save. Refund voucher pages ask
            // only for new records of two source types, and all other pages hide their form before
            // removal.
            tradeUnlock(name);

            // Tested before the Contains("单据") branch because "单据打印" also contains "单据". If this
            // test came later, the print page would be treated as a voucher form.
            if (name == "单据打印" || name == "查看存量")
            {
                OuterTabControlClosePage(name);
            }
            else if ((name.Contains("单据") || name.Contains("新增")))
            {
                // SelectTab makes the named page current, so SelectedTabPage is the page being
                // closed. If no page matches, SelectTab falls back to index 0, and the cast below
                // then meets that page's control.
                SelectTab(name);
                XtraTabPage tPage = this.outerTabControl.SelectedTabPage;
                Control cTearOutTargetHostControl = tPage.Controls[0];
                FrmVoucher frm = (FrmVoucher)cTearOutTargetHostControl;
                // SaveVoucherClosePageJson fills dataJson, and a value containing "id" brings up
                // the save prompt. Choosing OK calls SaveVoucherClosePage and does not remove the
                // page here; any other answer removes it.
                frm.SaveVoucherClosePageJson();
                if (frm.dataJson.Contains("id"))
                {
                    if (DialogResult.OK == DevTips.ShowMsg("是否要保存单据？", DevTips.MsgType.QUERY))
                    {
                        frm.SaveVoucherClosePage();
                    }
                    else
                        OuterTabControlClosePage(name);
                }
                else
                    OuterTabControlClosePage(name);

                // Returns to the page that opened the voucher, or to page 0 if that page is gone.
                SelectTab(frm.ParentName);
            }
            else if (name == "退换货单" || name == "京东售后单")
            {
                SelectTab(name);
                XtraTabPage tPage = this.outerTabControl.SelectedTabPage;
                Control cTearOutTargetHostControl = tPage.Controls[0];
                FrmRefundVoucher frm = (FrmRefundVoucher)cTearOutTargetHostControl;
                DataTable dtHead = frm.dtHeadData;
                // The save prompt applies only to a new record (bAdd) whose head row has srctype
                // "3" or "5". Other refund vouchers close at once and return to their parent page.
                if (dtHead != null && dtHead.Rows.Count > 0 && frm.bAdd)
                {
                    if (dtHead.Columns.Contains("srctype") && dtHead.Rows[0]["srctype"].ToString() == "3")//退款退货
                    {
                        if (DialogResult.OK == DevTips.ShowMsg("是否要保存单据？", DevTips.MsgType.QUERY))
                        {
                            frm.SaveJson();
                        }
                        else
                        {
                            OuterTabControlClosePage(name);
                            SelectTab(frm.ParentName);
                        }
                    }
                    else if (dtHead.Columns.Contains("srctype") && dtHead.Rows[0]["srctype"].ToString() == "5")//换货
                    {
                        if (DialogResult.OK == DevTips.ShowMsg("是否要保存单据？", DevTips.MsgType.QUERY))
                        {
                            frm.SaveJsonRef();
                        }
                        else
                        {
                            OuterTabControlClosePage(name);
                            SelectTab(frm.ParentName);
                        }
                    }
                    else
                    {
                        OuterTabControlClosePage(name);
                        SelectTab(frm.ParentName);
                    }
                }
                else
                {
                    OuterTabControlClosePage(name);
                    SelectTab(frm.ParentName);
                }
            }
            else
            {
                try
                {
                    // Hiding keeps the form alive for the caches. If the page is missing or its
                    // first control is not an XtraForm, this throws and the error is ignored, so
                    // the page is still removed.
                    SelectTab(name);
                    XtraTabPage tpage = this.outerTabControl.SelectedTabPage;
                    Control c = tpage.Controls[0];
                    XtraForm frm = (XtraForm)c;
                    frm.Hide();
                }
                catch (Exception e)
                {
                }
                OuterTabControlClosePage(name);
            }
        }

        /// <summary>
        /// 自动保存关闭
        /// </summary>
        /// <param name="name"></param>
        public void SaveClosedTapge(string name)
        {
            // Closes a page after an automatic save, with no prompt. It reads the currently
            // selected page instead of looking the name up, so the voucher page has to be the
            // selected one. Only "单据打印" is special-cased here, not the stock view.
            if (name == "单据打印")
            {
                OuterTabControlClosePage(name);
            }
            else if ((name.Contains("单据") || name.Contains("新增")))
            {
                XtraTabPage tPage = this.outerTabControl.SelectedTabPage;
                Control cTearOutTargetHostControl = tPage.Controls[0];
                FrmVoucher frm = (FrmVoucher)cTearOutTargetHostControl;
                OuterTabControlClosePage(name);
                SelectTab(frm.ParentName);
            }
            else if (name == "退换货单")
            {
                XtraTabPage tPage = this.outerTabControl.SelectedTabPage;
                Control cTearOutTargetHostControl = tPage.Controls[0];
                FrmRefundVoucher frm = (FrmRefundVoucher)cTearOutTargetHostControl;
                OuterTabControlClosePage(name);
                SelectTab(frm.ParentName);
            }
            else
            {
                OuterTabControlClosePage(name);
            }
        }

        /// <summary>
        /// 主TABpage关闭页面
        /// </summary>
        /// <param name="name"></param>
        public void OuterTabControlClosePage(string name)
        {
            // Removes the first page whose Text matches and returns at once. Returning right after
            // Remove means the loop never continues over a collection it has changed.
            foreach (XtraTabPage tPage in this.outerTabControl.TabPages)
            {
                if (tPage.Text == name)
                {
                    this.outerTabControl.TabPages.Remove(tPage);
                    return;
                }
            }
        }

        /// <summary>
        /// 选中相应的
        /// </summary>
        /// <param name="tabPageName"></param>
        private void SelectTab(string tabPageName)
        {
            // Selects the first page whose Text matches. When none does, page 0 is selected, which
            // is the home page when loadIndex ran after the pages were cleared.
            bool isSelect = false;
            foreach (XtraTabPage tPage in this.outerTabControl.TabPages)
            {
                if (tPage.Text == tabPageName)
                {
                    this.outerTabControl.SelectedTabPage = tPage;
                    isSelect = true;
                    break;
                }
            }

            if (!isSelect && this.outerTabControl.TabPages.Count > 0)
                this.outerTabControl.SelectedTabPageIndex = 0;
        }
        #endregion


        #region 菜单和按钮

        /// <summary>
        /// The integration list pages are created new at each open, with no cache and no load call.
        /// InitCon hides their menu items.
        /// </summary>
        private void navQMWMS_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("奇门发货单"))
                return;
            ConstClass.EnumCardType = enumCardType.QMWMSDelivery;
            FrmDeliveryOrderList frmCard = new FrmDeliveryOrderList(enumCardType.QMWMSDelivery);
            ShowFormInTabPage(frmCard, "DeliveryOrderQM", "奇门发货单");
        }

        private void navQMRefundWMS_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("奇门退货单"))
                return;
            ConstClass.EnumCardType = enumCardType.QMWMSRefund;
            FrmDeliveryOrderList frmCard = new FrmDeliveryOrderList(enumCardType.QMWMSRefund);
            ShowFormInTabPage(frmCard, "RefundWMS", "奇门退货单");
        }

        private void navChannelTrade_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("渠道云发货单"))
                return;
            ConstClass.EnumCardType = enumCardType.QMWMSRefund;
            FrmDeliveryOrderList frmCard = new FrmDeliveryOrderList(enumCardType.ChannelCloud);
            ShowFormInTabPage(frmCard, "ChannelCloud", "渠道云发货单");
        }

        private void navChannelRefund_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("渠道云退货单"))
                return;
            ConstClass.EnumCardType = enumCardType.QMWMSRefund;
            FrmDeliveryOrderList frmCard = new FrmDeliveryOrderList(enumCardType.ChannelCloudRefund);
            ShowFormInTabPage(frmCard, "ChannelCloudRefund", "渠道云退货单");
        }

        //长时间无操作，退出系统
        private static int iOperCount = 0;
        /// <summary>
        /// The static iOperCount above counts timer ticks since the last matching input message.
        /// Every portal instance and every filter share this one counter, and both this filter and
        /// the WinForms timer run on the UI thread.
        /// </summary>
        internal class MyMessager : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                // Only these four message codes reset the counter. Returning false lets every
                // message continue to its control.
                if (m.Msg == 0x200 || m.Msg == 0x201 || m.Msg == 0x204 || m.Msg == 0x207)
                {
                    iOperCount = 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Advances the idle counter on each tick. Once the counter passes
        /// ConstClass.waitExitClinet and a handler is registered, all order locks are released and
        /// the event gets this form, unless ConstClass.isLoginBack is set. The counter is not reset
        /// here, so without input each later tick repeats this. Example: with a threshold of 3, the
        /// event first fires on tick 4 and again on tick 5.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);
            iOperCount++;
            //长时间没有操作，回到登录界面
            if (iOperCount > ConstClass.waitExitClinet)
            {
                if (eventRenewLoginHandle != null)
                {
                    //ConstClass.isLoginBack用于判断如果此时正在操作导出操作，先等待导出结束后回到登录界面
                    if (!ConstClass.isLoginBack)
                    {
                        WriteLogMsg.Write("timer1_Tick：调用TradeLockAndUnLock.unLockOrdeAll()");
                        TradeLockAndUnLock.unLockOrdeAll();
                        log.Debug(DateTime.Now.ToString() + "长时间未操作，返回登录界面");
                        eventRenewLoginHandle(this);
                    }
                }
            }
        }

        /// <summary>
        /// 客户端更新
        /// </summary>
        private void UpdateClient() {
            // Compares the version in the local EBSpusConfig.xml with the version the server
            // reports, and starts the updater when the server's is higher. A missing setting or a
            // failed server call leaves serverVersion empty, and the method returns without
            // updating.
            Type mt = MethodInfo.GetCurrentMethod().DeclaringType;
            ILog log = LogManager.GetLogger(mt);
            XmlDocument XmlDoc = new XmlDocument();
            string clientVersion = string.Empty;
            string serverVersion = string.Empty;
            string clientEBSpusConfig = Application.StartupPath + "\\EBSpusConfig.xml";
            log.Debug("client EBSpusConfig.xml path=【"+clientEBSpusConfig+"】");
            // Load and the //version lookup run outside the try, so a missing or malformed file
            // throws to the caller, LoginFromWeb, whose catch logs it.
            XmlDoc.Load(clientEBSpusConfig);
            // //version matches the first version element anywhere in the document. If there is
            // none, clientVersion stays empty and the comparison is skipped later.
            XmlNode node = XmlDoc.DocumentElement.SelectSingleNode("//version"); 
            if (node == null)
            {
            }
            else
            {
                clientVersion = node.InnerText;
                log.Debug("clientVersion=【" + clientVersion + "】");
            }
            //先获取EBServerCSC/othersetting中的url值
            try {
                node = XmlDoc.DocumentElement.SelectSingleNode("/configuration/EBServerCSC/othersetting/ussurl");
                // If the ussurl element or its value attribute is missing, this line throws. The
                // empty catch below swallows the error, and the comparison is skipped because
                // serverVersion is still empty.
                string configUrl = node.Attributes.GetNamedItem("value").Value;
                log.Debug("clientcofigUrl=【" + configUrl + "】");
                if (string.IsNullOrEmpty(configUrl))
                {
                    log.Debug("url为空，退出更新");
                    return;
                }
                //取其中的CSC客户端版本
                configUrl += "/GetSeverVersion?type=CSC";
                // The request URL is the configured value with /GetSeverVersion?type=CSC appended.
                log.Debug("constructUrl=【" + configUrl + "】");
                Dictionary<string, string> paramData = new Dictionary<string, string>() { };
                JsonResult<string> retResult = new JsonResult<string>();
                // The next check looks for a -1 code in the raw text before any parsing, so that
                // failure reply never reaches Parsemsg.
                string rtnMsg = PubFuncYH.helper.get(configUrl);
                log.Debug("call GetSeverVersion rtnMsg=【" + rtnMsg + "】");
                //获取服务器版本失败，退出
                if (rtnMsg.Contains("\"code\":-1")) {
                    log.Debug("获取服务器版本失败，退出更新！");
                    return;
                }
                // An empty reply or the literal "error" ends the check without an update.
                if (rtnMsg != "" && rtnMsg != "error")
                {
                    retResult = SelsaRo.U8.OrderCenter.HttpHelper.ParseTools.Parsemsg<string>(rtnMsg);
                }
                else
                {
                    return;
                }
                if (retResult == null || retResult.code == -1)
                {
                    log.Debug("获取服务器版本失败，退出更新！");
                    return;
                }
                serverVersion = retResult.data;  
                log.Debug("serverVersion=【" + serverVersion + "】");
            }
            catch (Exception e) { };
            //判断服务端的CSC版本和当前本地EBSpusConfig.xml中的值是否一致
            if (!string.IsNullOrEmpty(clientVersion) && !string.IsNullOrEmpty(serverVersion)) {
                // double.Parse uses the current culture and sits outside the try. Example: client
                // "1.5" and server "1.6" start the updater. "1.6" against "1.6", or "1.7" against
                // "1.6", returns with no action.
                double cv = double.Parse(clientVersion);
                double sv = double.Parse(serverVersion);
                if (cv < sv)
                {
                    // RunMethod runs the message box and the process start on the UI thread when
                    // this is called from another thread.
                    RunMethod(() => {
                        MessageBox.Show("服务端版本与客户端版本不一致，正在启动客户端升级程序！");
                        //启动客户端进行升级操作
                        string filename = System.Windows.Forms.Application.StartupPath + "\\WebUpdateClient.exe";
                        // The updater in the startup folder is started with the single argument
                        // menu. PubFunc.ExitEnvironment is then called whether or not the start
                        // succeeded.
                        string[] args = { "menu" };
                        StartProcess(filename, args);
                        PubFunc.ExitEnvironment();
                    }, this);
                }
                else if (cv > sv)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 启动进程
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool StartProcess(string filename, string[] args)
        {
            // Joins the arguments with single spaces and starts the file directly. With
            // UseShellExecute false, the file has to be an executable. Arguments that contain
            // spaces are not quoted, so each would split into several arguments. On failure the
            // error text is shown and false is returned.
            try
            {
                string arguments = "";
                foreach (string arg in args)
                {
                    arguments += (arg + " ");
                }
                arguments = arguments.Trim();
                Process process = new Process();
                ProcessStartInfo start = new ProcessStartInfo(filename, arguments);
                process.StartInfo = start;
                process.StartInfo.UseShellExecute = false;
                process.Start();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("启动应用程序时出错！原因：" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs the action on the UI thread: a call from another thread goes through contol.Invoke,
        /// and otherwise the action runs in place. Before the handle exists, InvokeRequired is
        /// false, so during construction the action runs directly. An InvalidOperationException is
        /// dropped.
        /// </summary>
        private void RunMethod(Action action, Control contol)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException ioe)
            { }
        }

        private void navSFWMSDelivey_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("顺丰发货单"))
                return;
            ConstClass.EnumCardType = enumCardType.SFWMSDelivery;
            FrmDeliveryOrderList frmCard = new FrmDeliveryOrderList(enumCardType.SFWMSDelivery);
            ShowFormInTabPage(frmCard, "DeliveryOrderSF", "顺丰发货单");
        }

        private void navSFRefundWMS_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            if (ShowExistPage("顺丰退货单"))
                return;
            ConstClass.EnumCardType = enumCardType.SFWMSRefund;
            FrmDeliveryOrderList frmCard = new FrmDeliveryOrderList(enumCardType.SFWMSRefund);
            ShowFormInTabPage(frmCard, "DeliveryOrderSF", "顺丰退货单");
        }


        /// <summary>
        /// 初始化菜单
        /// </summary>
        public void initMenu()
        {
            // Requests menu tree type "1" and adds its groups only when the raw reply text
            // contains ":200". The check is a substring test on the text, not on a parsed field.
            PubFuncYH pubfuncyh = new PubFuncYH();
            string menutree = "";
            menutree = pubfuncyh.GetMenuTree("1");
            if (menutree.Contains(":200")) {
                ResolveToJsonHelper resolveToJsonHelper = new ResolveToJsonHelper(menutree);
                resolveToJsonHelper.GetMenueTreeObject();
                AppendMenu(resolveToJsonHelper.menumItems);
            }
        }

        /// <summary>
        /// Adds one collapsed group for each non-system item, with a link for each child that has a
        /// menuUrl. Children without a URL are skipped, but their group is still added even if it
        /// ends up empty.
        /// </summary>
        public void AppendMenu(List<MenumItem> meunItems)
        {
            foreach (MenumItem item in meunItems)
            {
                if (item.isSystem)
                {
                    //do nothing
                }
                else {
                    NavBarGroup nGroup1 = new NavBarGroup();
                    nGroup1.Caption = item.name;
                    if (item.children != null) {
                        foreach (MenumItem citem in item.children) {
                            // The token is read when the menu is built, so each link keeps the
                            // token that was current at that time.
                            String token = HttpHelper.HttpHelper.TOKEN;
                            NavBarItem nItemInbox = new NavBarItem();
                            if (string.IsNullOrEmpty(citem.menuUrl)) {
                                continue;
                            }
                            nItemInbox.Caption = citem.name;
                            // Each <%...%> placeholder is replaced by the token in two steps: the
                            // lookaround regex swaps only the inner text, and the markers are then
                            // removed. Example with token abc: "/page?t=<%key%>" becomes
                            // "/page?t=<%abc%>" and then "/page?t=abc". Every placeholder in one
                            // URL gets the same token.
                            Regex rgx = new Regex(@"(?<=<%).*?(?=%>)", RegexOptions.IgnoreCase);
                            string tstr_1 = rgx.Replace(citem.menuUrl, token);
                            string tstr1 = Regex.Replace(tstr_1, "<%", "");
                            string tstr = Regex.Replace(tstr1, "%>", "");
                            nItemInbox.Tag = tstr;
                            nItemInbox.LinkClicked += new NavBarLinkEventHandler(ItemInbox_LinkClicked);
                            nGroup1.ItemLinks.Add(nItemInbox);
                        }
                    }
                    //添加导航页面中
                    this.navBarControl1.BeginUpdate();
                    // BeginUpdate and EndUpdate wrap the change so the navigation bar redraws once
                    // per group.
                    this.navBarControl1.Groups.Add(nGroup1);
                    nGroup1.Expanded = false;
                    this.navBarControl1.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Opens, through BrowserHelper, the link that AppendMenu stored in Tag.
        /// </summary>
        private void ItemInbox_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            NavBarItem item = sender as NavBarItem;
            BrowserHelper.OpenBrowserUrl(item.Tag.ToString());
        }


        #endregion

        private void navBarWeighing_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            TradeWeight();
        }

        /// <summary>
        /// Opens the weighing page with the same cache-or-build steps as the list pages, using
        /// FrmWeight's loadForm and RenewInit.
        /// </summary>
        private void TradeWeight()
        {
            if (ShowExistPage("订单称重"))
                return;

            ConstClass.EnumCardType = enumCardType.WeightBill;
            FrmWeight frmCard = null;
            if (WeightCardFrm.ContainsKey(enumCardType.WeightBill.ToString()))
            {
                frmCard = WeightCardFrm[enumCardType.WeightBill.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmWeight();
                frmCard.loadForm();
            }
            if (!WeightCardFrm.ContainsKey(enumCardType.WeightBill.ToString()))
            {
                WeightCardFrm.Add(enumCardType.WeightBill.ToString(), frmCard);
            }
            XtraTabPage tPage = NewPage(frmCard, "TradeWeight", "订单称重");
            outerTabControl.TabPages.Add(tPage);
            outerTabControl.SelectedTabPage = tPage;
        }

        private void navBarServicecustomerSearchTrade_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            ServicecustomerDoc();
        }
        /// <summary>
        /// 客户查询单据
        /// </summary>
        private void ServicecustomerDoc()
        {
            // Customer-service search uses the full-list codes. Its own cache key keeps its form
            // separate from the order list form.
            if (ShowExistPage("客服查单"))
                return;
            //查看窗体
            ConstClass.EnumCardType = enumCardType.ServicecustomerSearchTrade;
            FrmMain frmCard = null;
            if (cardFrm.ContainsKey(enumCardType.ServicecustomerSearchTrade.ToString()))
            {
                frmCard = cardFrm[enumCardType.ServicecustomerSearchTrade.ToString()];
                frmCard.RenewInit();
            }
            else
            {
                frmCard = new FrmMain(enumCardType.ServicecustomerSearchTrade);
                frmCard.InitForm(Helper, enumCardType.ServicecustomerSearchTrade, "EB07", "eb_tradelist_tradeall", "eb_view_tradelist_neweb", "eb_view_tradelist_neweb", "eb_view_orderlist_neweb", "zh-cn", OriUrl,"");
                frmCard.loadFrm();
            }

            if (!cardFrm.ContainsKey(enumCardType.ServicecustomerSearchTrade.ToString()))
            {
                cardFrm.Add(enumCardType.ServicecustomerSearchTrade.ToString(), frmCard);
            }
            XtraTabPage tPage = NewPage(frmCard, "AllDoc", "客服查单");
            outerTabControl.TabPages.Add(tPage);
            outerTabControl.SelectedTabPage = tPage;
        }

        /// <summary>
        /// WMS交换信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void navBarItem2_LinkClicked_1(object sender, NavBarLinkEventArgs e)
        {

            // Opens the WMS exchange web page without parameters. The home page to-do path passes
            // a cached query GUID instead.
            InvokeWebFrom p = new InvokeWebFrom(this, "WMS交换信息", "/meta/voucherlist/ec_exchangeinfo_wms", null);
            p.ShowWebFrom();

        }

        #region 订单验货
        private void nBItemInspection_LinkClicked(object sender, NavBarLinkEventArgs e)
        {
            Inspection();
        }
        /// <summary>
        /// Builds new normal and sorting inspection forms at each open and shows them as the two
        /// inner pages of 订单验货. The page to show comes from the saved ec_open_inspection text. A
        /// missing file or the text 普通验货 picks the normal page, and any other text picks the
        /// sorting page.
        /// </summary>
        private void Inspection()
        {
            if (ShowExistPage("订单验货"))
                return;

            ConstClass.EnumCardType = enumCardType.Inspection;
            FrmInspection frmCard = null;
            frmCard = new FrmInspection();
            XtraTabPage tPage = NewPage(frmCard, "Inspection", "普通验货");

            FrmInspectionSorting frmCardSorting = new FrmInspectionSorting();
            XtraTabPage tPage1 = NewPage(frmCardSorting, "Inspection", "分拣验货");

            //根据主页切换的信息判断打开普通验货还是分拣验货
            bool bOpenInspection = true;
            // The saved choice is read before ShowTwoTabControl runs, because selection changes in
            // the new pair run InnerTabControl_SelectedPageChanged, which writes the same file.
            if (CardFormFunc.ExitText("ec_open_inspection", @"\SelectFieldInfo\"))
            {
                string strOpen = CardFormFunc.ReadText("ec_open_inspection", @"\SelectFieldInfo\");
                if (strOpen != "普通验货")
                {
                    bOpenInspection = false;
                }
            }
            // ShowTwoTabControl is called with the default showIndex, so it selects the normal
            // page first. The Show calls below then act on the chosen page.
            ShowTwoTabControl(tPage, tPage1, "订单验货");
            if (bOpenInspection)
            {
                tPage.Show();
            }
            else
            {
                tPage1.Show();
            }
        }

        #endregion
        
        //菜单快捷键
        private void navBarControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // The Ctrl shortcuts work only while the navigation bar has focus, because this
            // handler is attached to navBarControl1. Each one opens the same function as its menu
            // item, for example Ctrl+K customer review, Ctrl+F shipping and Ctrl+L the order list.
            if (e.KeyCode == Keys.K && e.Control)
            {
                UnBizApprovedDoc();
            }
            else if (e.KeyCode == Keys.Y && e.Control)
            {
                TradeYD();
            }
            else if (e.KeyCode == Keys.C && e.Control)
            {
                UnFinApprovedDoc();
            }
            else if (e.KeyCode == Keys.P && e.Control)
            {
                PrintDoc();
            }
            else if (e.KeyCode == Keys.I && e.Control)
            {
                Inspection();
            }
            else if (e.KeyCode == Keys.W && e.Control)
            {
                TradeWeight();
            }
            else if (e.KeyCode == Keys.D && e.Control)
            {
                ServicecustomerDoc();
            }
            else if (e.KeyCode == Keys.F && e.Control)
            {
                UnShippedDoc();
            }
            else if (e.KeyCode == Keys.L && e.Control)
            {
                AllDoc();
            }
        }
    }
}
