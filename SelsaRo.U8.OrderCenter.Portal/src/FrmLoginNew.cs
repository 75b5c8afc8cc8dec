/*
 * Shows a borderless sign-in window that checks the entered credentials against the server URL in
 * EBSpusConfig.xml, can remember the user name with a DPAPI-protected password, and then opens the
 * order portal. LoginSys drives the flow. It validates the inputs, shows a wait dialog on a pool
 * thread, calls PubFuncYH.Login, saves the remembered row and the user info, runs UpdateClient,
 * fetches the menu list, and opens FormPortal through RunMethod. When the server reports several
 * matching accounts, FrmMultiUser collects a choice and feeds the chosen id and token back into
 * LoginSys through the shared _userid and _token fields. The remaining members set the captions
 * for the chosen language, clip and drag the window, and release order locks on disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using log4net;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;
using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
	public class FrmLoginNew : XtraForm
	{
		private string paramsJson;

		/// <summary>
		/// Negated form-relative position of the last mouse-down. FrmLoginNew_MouseMove adds it to
		/// the screen cursor to place the window.
		/// </summary>
		private Point mouse_offset;

		private LayoutControlGroup layoutControlGroup1;

		private LayoutControl layoutControl1;

		private LayoutControlItem layoutControlItem1;

		private Panel panel1;

		private TextEdit txtUserId;

		private TextEdit txtPassword;

		private LabelControl lbl_Login;

		private LabelControl labelClose;

		private LabelControl lbl_errmsg;

		private ComboBoxEdit cbLanguage;

		private CheckEdit chkSaveLoginInfo;

		private LabelControl labelControl2;

		private LabelControl lbl_srvSetting;

		/// <summary>
		/// Account code chosen in FrmMultiUser. Every button click resets it to empty, and an empty
		/// value means no account was picked.
		/// </summary>
		private string _userid = string.Empty;

		/// <summary>
		/// Token that comes with _userid from the account picker and is passed unchanged to
		/// PubFuncYH.Login.
		/// </summary>
		private string _token = string.Empty;

		/// <summary>
		/// Lower-cased language code. The constructor sets it from config, the language box
		/// overwrites it, and FrmServerSetting receives it.
		/// </summary>
		private string langid = "";

		/// <summary>
		/// Filled and persisted by SaveUserInfo after each successful sign-in.
		/// </summary>
		private UserInfo mUser = new UserInfo();

		private IContainer components = null;

		/// <summary>
		/// Static, so every login window, including the one reopened from the portal, uses the same
		/// lock around its wait dialog.
		/// </summary>
		private static object obj = new object();

		/// <summary>
		/// langid defaults to "zh" when the config node or its value attribute is missing. The
		/// language box is shown only for other languages.
		/// </summary>
		public FrmLoginNew()
		{
			ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
			logger.Debug("Construct FrmLoginNew begin ...");
			InitializeComponent();
			Disposed += FrmLoginNew_Disposed;
			XmlDocument xmlDocument = new XmlDocument();
			string fileName = System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml";
			logger.Debug("get client langid from EBSpusConfig.xml path=【" + fileName + "】need NodeInfo【/configuration/EBServerCSC/loginsetting/langid】");
			// Load throws if the file is missing or malformed, and that exception leaves the
			// constructor, so the form is never created.
			xmlDocument.Load(System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml");
			XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode("/configuration/EBServerCSC/loginsetting/langid");
			if (xmlNode != null && xmlNode.Attributes.GetNamedItem("value") != null)
			{
				// Lower-cased, so a configured "ZH" still counts as Simplified Chinese in the
				// check below.
				langid = xmlNode.Attributes.GetNamedItem("value").Value.ToLower();
			}
			else
			{
				langid = "zh";
			}
			logger.Debug("langid=" + langid + " ...");
			// Any code other than "zh" shows the box, for example "en-us" or "zh-tw".
			cbLanguage.Visible = (langid != "zh");
			logger.Debug("Construct FrmLoginNew end ...");
		}

		/// <summary>
		/// Releases every order lock this client holds whenever the login form is disposed.
		/// </summary>
		private void FrmLoginNew_Disposed(object sender, EventArgs e)
		{
			CommonMethod.WriteLogMsg.Write("FrmLoginNew_Disposed：调用TradeLockAndUnLock.unLockOrdeAll()");
			TradeLockAndUnLock.unLockOrdeAll();
		}

		/// <summary>
		/// Clearing _userid makes a click a plain credential sign-in, even after an account was
		/// picked in an earlier attempt. txtPassword_KeyDown also calls this on Enter.
		/// </summary>
		private void btnLogin_Click(object sender, EventArgs e)
		{
			lbl_Login.Enabled = false;
			_userid = string.Empty;
			LoginSys();
		}

		/// <summary>
		/// Reads the batch sizes from the portal exe's own config. A missing key throws on .Value
		/// and falls back to 10 and 20.
		/// </summary>
		private void GetGroupNum()
		{
			ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
			try
			{
				// OpenExeConfiguration takes the exe path and opens the matching .config file
				// beside it.
				Configuration configuration = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.StartupPath + "\\SelsaRo.U8.OrderCenter.Portal.exe");
				string value = configuration.AppSettings.Settings["groupNum"].Value;
				ConstClass.groupReqNum = PubFuncVoucher.ConvertToInt16(value);
				// If this second key is missing, the catch also resets groupReqNum to 10 and
				// overwrites the value just read.
				value = configuration.AppSettings.Settings["groupNum_ReGift"].Value;
				ConstClass.groupReqNum_ReGift = PubFuncVoucher.ConvertToInt16(value);
			}
			catch (Exception ex)
			{
				ConstClass.groupReqNum = 10;
				ConstClass.groupReqNum_ReGift = 20;
				logger.Info("读取配置文件:" + ex.Message);
			}
		}

		/// <summary>
		/// Runs the whole sign-in on the calling thread. The server URL is reread from
		/// EBSpusConfig.xml on every attempt, so changes made in the server settings dialog apply
		/// without restarting. Any early return re-enables the login label, because the click
		/// handler disabled it.
		/// </summary>
		private void LoginSys()
		{
			ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
			log.Debug("LoginSys begin ...");
			FrmWait WaitBeforeLogin = null;
			// Each call creates its own event, and only this call's finally sets it, so it is
			// never reset.
			System.Threading.ManualResetEventSlim loginFinished = new System.Threading.ManualResetEventSlim(false);
			XmlDocument xmlDocument = new XmlDocument();
			string fileName = System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml";
			log.Debug("get client Login URL from EBSpusConfig.xml path=【" + fileName + "】need NodeInfo【/configuration/EBServerCSC/loginsetting/clienturl】");
			xmlDocument.Load(System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml");
			string clientLoginUrl = "";
			XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode("/configuration/EBServerCSC/loginsetting/clienturl");
			// A missing node or value attribute gives an empty URL, which the first check below
			// reports.
			clientLoginUrl = ((xmlNode == null || xmlNode.Attributes.GetNamedItem("value") == null) ? "" : xmlNode.Attributes.GetNamedItem("value").Value);
			log.Debug("clientLoginUrl=【" + clientLoginUrl + "】");
			// Runs before input validation, so the batch sizes are refreshed even when the attempt
			// stops on an empty field.
			GetGroupNum();
			string userName = txtUserId.Text;
			string password = txtPassword.Text;
			if (clientLoginUrl == "")
			{
				lbl_errmsg.Text = "应用服务器URL不能空，请点击登录界面服务器设置配置服务器信息!";
				lbl_Login.Enabled = true;
				return;
			}
			// The helper's static URL is set before the name and password checks, so it changes
			// even when the attempt is rejected for empty input.
			SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.URL = clientLoginUrl;
			// Only the exact empty string is rejected, so a name of spaces is sent to the server.
			if (userName == "")
			{
				lbl_errmsg.Text = "用户名不能空，请输入!";
				lbl_Login.Enabled = true;
				return;
			}
			if (password == "")
			{
				lbl_errmsg.Text = "密码不能为空，请输入!";
				lbl_Login.Enabled = true;
				return;
			}
			try
			{
				try
				{
					// The wait dialog is shown modally on a pool thread so it does not block this
					// form's thread. It is closed by setting its DialogResult through RunMethod,
					// or when it appears after sign-in has already finished. The finally block
					// sets the DialogResult again on every path, so a branch that
					// skips it still leaves no dialog hanging.
					if (WaitBeforeLogin == null)
					{
						WaitBeforeLogin = new FrmWait("请稍候", "登录中 ...");
						System.Threading.Tasks.Task.Run(delegate
						{
							// The lock keeps two wait dialogs from being open at once when
							// LoginSys re-enters from the account picker.
							lock (obj)
							{
								WaitBeforeLogin.Shown += delegate
								{
									if (loginFinished.IsSet)
									{
										WaitBeforeLogin.DialogResult = DialogResult.OK;
									}
								};
								WaitBeforeLogin.ShowDialog();
							}
						});
					}
					// Holds the outcome of this attempt. Its errmessage and MultiUserInfos are
					// read in the branches below.
					PubFuncYH pubFuncYH = new PubFuncYH();
					// The password is masked here because this string goes to the debug log.
					string inputLoginInfo = "url=" + clientLoginUrl + "; username=" + userName + "; password=******; ";
					try
					{
						log.Debug("LoginSys call Login ...\r\n inputLoginInfo=【" + inputLoginInfo + "】");
						// _userid and _token are empty on a button click. They are filled only
						// when the user picks an account in FrmMultiUser, which calls back into
						// this method.
						if (pubFuncYH.Login(clientLoginUrl, userName, password, _userid, _token))
						{
							log.Debug("LoginSys Login sucess...");
							// Only one saved entry exists, with id "oms", and FrmLoginNew_Load
							// reads only that id. Unticking the box deletes the cache file instead
							// of clearing the fields.
							if (chkSaveLoginInfo.Checked)
							{
								DataTable dataTable = new DataTable("loginInfo");
								dataTable.Columns.Add("id");
								dataTable.Columns.Add("url");
								dataTable.Columns.Add("username");
								dataTable.Columns.Add("password");
								dataTable.Columns.Add("status");
								DataRow dataRow = dataTable.NewRow();
								dataRow["id"] = "oms";
								dataRow["url"] = clientLoginUrl;
								dataRow["username"] = userName;
								// Stored encrypted with DPAPI for the current Windows user, so the
								// file cannot be read back under another account or on another
								// machine.
								dataRow["password"] = ProtectPassword(password);
								// Always true in this branch. FrmLoginNew_Load restores the
								// checkbox from this column.
								dataRow["status"] = chkSaveLoginInfo.Checked;
								dataTable.Rows.Add(dataRow);
								// The updater path below keeps loginInfo.xml when it clears
								// SelectFieldInfo, so this entry survives an update.
								CardFormFunc.WriteXml("loginInfo", "\\SelectFieldInfo\\", dataTable);
							}
							else
							{
								CardFormFunc.DeleteCacheFile("loginInfo", "\\SelectFieldInfo\\");
							}
							// The account id is always saved as empty here.
							SaveUserInfo(clientLoginUrl, userName, "");
							log.Debug("LoginSys call UpdateClient...");
							// Runs before the menus are fetched. If the server version is newer,
							// this starts the updater and exits the process, so the portal never
							// opens.
							UpdateClient();
							log.Debug("LoginSys UpdateClient sucess...");
							log.Debug("LoginSys call getMenuTree...");
							List<string> menuCodeList = pubFuncYH.getMenuTree();
							log.Debug("LoginSys getMenuTree sucess...");
							// Signing in alone is not enough. A user with no client menus stays on
							// this form with an error.
							if (menuCodeList != null && menuCodeList.Count > 0)
							{
								log.Debug("LoginSys menuCodeList.Count = " + menuCodeList.Count + "...");
								// LoginSys runs on the UI thread when started by a click, so
								// RunMethod calls these delegates directly, in the order written.
								RunMethod(delegate
								{
									log.Debug("LoginSys call show FormPortal...");
									FrmIndexNew frmIndexNew = new FrmIndexNew();
									// The helper, base URL and user org come from PubFuncYH's
									// static members, so the portal uses the same session state as
									// this sign-in.
									FormPortal portal = new FormPortal(frmIndexNew)
									{
										m_authMenuList = menuCodeList,
										Helper = PubFuncYH.helper,
										OriUrl = PubFuncYH.GetUrl(""),
										m_UserOrg = PubFuncYH.userOrg,
										dsform1 = frmIndexNew
									};
									// Lets the portal send the user back to a fresh sign-in
									// window.
									portal.eventRenewLoginHandle += Portal_eventRenewLoginHandle;
									portal.Show();
									log.Debug("LoginSys show FormPortal sucess...");
								}, this);
								// Hidden, not closed, so the portal stays attached to this form's
								// message loop.
								RunMethod(delegate
								{
									Hide();
									WaitBeforeLogin.DialogResult = DialogResult.OK;
								}, this);
							}
							else
							{
								log.Debug("LoginSys menuCodeList.Count = 0 ...");
								RunMethod(delegate
								{
									WaitBeforeLogin.DialogResult = DialogResult.OK;
									lbl_errmsg.Text = "该用户没有客户端菜单的权限，请检查!";
									lbl_Login.Enabled = true;
								}, this);
							}
						}
						else if (pubFuncYH.MultiUserInfos != null)
						{
							// Closed directly, not through RunMethod, before the modal picker
							// opens.
							WaitBeforeLogin.DialogResult = DialogResult.OK;
							FrmMultiUser frmMultiUser = new FrmMultiUser(pubFuncYH.MultiUserInfos);
							frmMultiUser.loginInfoReturnHandleEvent += Frmuser_loginInfoReturnHandleEvent;
							frmMultiUser.activeLoginBtnHandleEvent += Frmuser_activeLoginBtnHandleEvent;
							// Blocks until the picker closes. Choosing an account runs a nested
							// LoginSys inside this call, and that attempt finishes before this
							// call's finally runs.
							frmMultiUser.ShowDialog();
						}
						else
						{
							log.Debug("LoginSys Login fail...");
							RunMethod(delegate
							{
								WaitBeforeLogin.DialogResult = DialogResult.OK;
								if (pubFuncYH.errmessage != "")
								{
									lbl_errmsg.Text = pubFuncYH.errmessage;
									lbl_Login.Enabled = true;
								}
							}, this);
						}
					}
					catch (Exception ex)
					{
						log.Debug("LoginSys Login exception:" + ex.Message + ";" + ex.StackTrace + "...");
						RunMethod(delegate
						{
							WaitBeforeLogin.DialogResult = DialogResult.OK;
							ResultMsg resultMsg = new ResultMsg();
							// Server errors can arrive as a JSON body inside the exception
							// message. Any message holding both "code" and "message" is parsed as
							// ResultMsg; anything else is shown as it is.
							resultMsg = ((ex.Message.Contains("code") && ex.Message.Contains("message")) ? (resultMsg = JsonConvert.DeserializeObject<ResultMsg>(ex.Message)) : new ResultMsg
							{
								message = ex.Message
							});
							lbl_errmsg.Text = resultMsg.message;
							lbl_Login.Enabled = true;
						}, this);
					}
				}
				catch (Exception ex2)
				{
					// Reached for failures outside the inner try, such as building FrmWait or
					// starting its task. Also reached when the inner catch itself throws, for
					// example when a message holding "code" and "message" is not valid JSON.
					log.Debug("LoginSys Login exception:" + ex2.Message + ";" + ex2.StackTrace + "...");
					WaitBeforeLogin.DialogResult = DialogResult.OK;
					lbl_errmsg.Text = ex2.Message;
					lbl_Login.Enabled = true;
				}
			}
			finally
			{
				// Set before the close below. If the dialog is shown late, its Shown handler sees
				// the flag and closes it, and if it is already up, the RunMethod call closes it.
				loginFinished.Set();
				RunMethod(delegate
				{
					WaitBeforeLogin.DialogResult = DialogResult.OK;
				}, this);
			}
		}

		/// <summary>
		/// Lets the account picker enable or disable the login label while it is open.
		/// </summary>
		private void Frmuser_activeLoginBtnHandleEvent(bool isActive)
		{
			lbl_Login.Enabled = isActive;
		}

		/// <summary>
		/// Called when the user picks an account. The stored id and token make the next Login call
		/// sign in as that account, and LoginSys runs nested inside the picker's ShowDialog.
		/// </summary>
		private void Frmuser_loginInfoReturnHandleEvent(string userCode, string token)
		{
			_userid = userCode;
			_token = token;
			LoginSys();
		}

		/// <summary>
		/// Flags the return to login, then disposes the portal. Closing this second login window
		/// ends the whole application.
		/// </summary>
		private void Portal_eventRenewLoginHandle(XtraForm frm)
		{
			// Set before the new window opens, so any code that reads ConstClass.isLoginBack
			// during the new sign-in sees the return to login.
			ConstClass.isLoginBack = true;
			frm.Dispose();
			// A new instance reads EBSpusConfig.xml again, so its language and URL reflect the
			// current file.
			FrmLoginNew frmLoginNew = new FrmLoginNew();
			frmLoginNew.FormClosed += Frmlogin_FormClosed;
			// Modal, so this handler does not return until the new login window closes.
			frmLoginNew.ShowDialog();
		}

		private void Frmlogin_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Application.Exit closes every open form, including the hidden first login window and
			// any portal the new window opened.
			System.Windows.Forms.Application.Exit();
		}

		/// <summary>
		/// Marshals to the UI thread when needed. InvokeRequired is checked on this form, but the
		/// call goes through the given control, and every caller passes this form.
		/// InvalidOperationException, which Invoke throws when the handle is gone, is ignored, so
		/// closing the form during sign-in does not surface an error.
		/// </summary>
		private void RunMethod(Action action, Control contol)
		{
			try
			{
				if (base.InvokeRequired)
				{
					// Invoke waits until the action finishes on the UI thread, so code after
					// RunMethod sees its effects.
					contol.Invoke(action);
				}
				else
				{
					action();
				}
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Compares the local &lt;version&gt; with the one reported by the USS service. It does
		/// nothing when either side is missing or the service fails, and errors here never stop the
		/// sign-in.
		/// </summary>
		private void UpdateClient()
		{
			ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
			XmlDocument xmlDocument = new XmlDocument();
			string clientVersion = string.Empty;
			string serverVersion = string.Empty;
			string fileName = System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml";
			log.Debug("client EBSpusConfig.xml path=【" + fileName + "】");
			xmlDocument.Load(fileName);
			// "//version" matches the first version element anywhere in the document, not only
			// under a fixed path.
			XmlNode xmlNode = xmlDocument.DocumentElement.SelectSingleNode("//version");
			if (xmlNode == null)
			{
				// The method goes on after this message. With no client version it returns at the
				// empty-version check after the server query.
				lbl_errmsg.Text = "获取客户端版本失败！";
			}
			else
			{
				clientVersion = xmlNode.InnerText;
				log.Debug("clientVersion=【" + clientVersion + "】");
			}
			try
			{
				xmlNode = xmlDocument.DocumentElement.SelectSingleNode("/configuration/EBServerCSC/othersetting/ussurl");
				// A missing ussurl node or value attribute throws here. The catch below logs it
				// and the update is skipped.
				string ussUrl = xmlNode.Attributes.GetNamedItem("value").Value;
				log.Debug("clientcofigUrl=【" + ussUrl + "】");
				if (string.IsNullOrEmpty(ussUrl))
				{
					log.Debug("url为空，退出更新");
					return;
				}
				// The path and type=CSC are appended directly to the configured base, so the base
				// must not already carry a query string.
				ussUrl += "/GetSeverVersion?type=CSC";
				log.Debug("constructUrl=【" + ussUrl + "】");
				JsonResult<string> jsonResult = new JsonResult<string>();
				// Uses the static PubFuncYH.helper, the same HTTP helper that is handed to the
				// portal.
				string response = PubFuncYH.helper.get(ussUrl);
				log.Debug("call GetSeverVersion rtnMsg=【" + response + "】");
				// The raw text is checked for a failure code before parsing, so an error reply is
				// logged and not parsed.
				if (response.Contains("\"code\":-1"))
				{
					log.Debug("获取服务器版本失败，退出更新！");
				}
				else
				{
					// An empty reply or the literal "error" ends the method at once, inside the
					// try.
					if (response == "" || response == "error")
					{
						return;
					}
					jsonResult = ParseTools.Parsemsg<string>(response);
					if (jsonResult == null || jsonResult.code == -1)
					{
						log.Debug("获取服务器版本失败，退出更新！");
					}
					else
					{
						serverVersion = jsonResult.data;
						log.Debug("serverVersion=【" + serverVersion + "】");
					}
				}
			}
			catch (Exception ex)
			{
				log.Info("更新出现异常：" + ex.Message);
			}
			if (string.IsNullOrEmpty(clientVersion) || string.IsNullOrEmpty(serverVersion))
			{
				return;
			}
			// Both versions are parsed as numbers. For example, a local "2.3" and a server "2.4"
			// start the updater, while equal or older versions return. Text that is not numeric
			// skips the update.
			double clientVersionNumber;
			double serverVersionNumber;
			if (!double.TryParse(clientVersion, out clientVersionNumber) || !double.TryParse(serverVersion, out serverVersionNumber))
			{
				log.Info("版本号无法解析，退出更新");
				return;
			}
			// Equal versions, for example 2.4 and 2.4, fall through both branches and the method
			// ends without updating.
			if (!(clientVersionNumber < serverVersionNumber))
			{
				if (clientVersionNumber > serverVersionNumber)
				{
					return;
				}
			}
			else
			{
				RunMethod(delegate
				{
					// The updater gets the single argument "menu".
					string filename = System.Windows.Forms.Application.StartupPath + "\\WebUpdateClient.exe";
					string[] args = new string[1]
					{
						"menu"
					};
					// The result is ignored. If the start fails, StartProcess shows its message
					// and the cache is still cleared and the process still exits.
					StartProcess(filename, args);
					try
					{
						// The remembered login and the print cache are kept. Everything else under
						// SelectFieldInfo is cleared before exiting, so the new client starts with
						// fresh cached layouts.
						List<string> list = new List<string>();
						list.Add(System.Windows.Forms.Application.StartupPath + "\\SelectFieldInfo\\loginInfo.xml");
						list.Add(System.Windows.Forms.Application.StartupPath + "\\SelectFieldInfo\\CacheDtPrintInfo.xml");
						FileUtilHelper.ClearDirectory(System.Windows.Forms.Application.StartupPath + "\\SelectFieldInfo", list);
					}
					catch (Exception ex3)
					{
						log.Info("删除缓存文件出错：" + ex3.Message);
					}
					// Ends the process from inside the UI-thread delegate, so LoginSys never
					// reaches getMenuTree after an update starts.
					PubFunc.ExitEnvironment();
				}, this);
			}
		}

		/// <summary>
		/// Arguments are joined with single spaces without quoting, so an argument that contains a
		/// space is split. Returns false after showing the error.
		/// </summary>
		public bool StartProcess(string filename, string[] args)
		{
			try
			{
				string arguments = "";
				foreach (string arg in args)
				{
					// For {"menu"} this builds "menu ", and the Trim below turns it into "menu".
					arguments = arguments + arg + " ";
				}
				arguments = arguments.Trim();
				Process process = new Process();
				ProcessStartInfo startInfo = new ProcessStartInfo(filename, arguments);
				process.StartInfo = startInfo;
				// With UseShellExecute false the exe is started directly and inherits this
				// process's current directory as its working directory.
				process.StartInfo.UseShellExecute = false;
				process.Start();
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("启动应用程序时出错！原因：" + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Overwrites the fields of the shared mUser and persists them.
		/// </summary>
		private void SaveUserInfo(string sServer, string sUserId, string sAccId)
		{
			mUser.Server = sServer;
			mUser.AccId = sAccId;
			mUser.UserId = sUserId;
			mUser.SaveToFile();
		}

		private void SetLanguageControl()
		{
			ListItem listItem = null;
			DevExpress.XtraEditors.Controls.ComboBoxItemCollection items = cbLanguage.Properties.Items;
			items.BeginUpdate();
			try
			{
				// Each ListItem pairs the shown text with a language code, which
				// cbLanguage_SelectedIndexChanged reads back.
				listItem = new ListItem("简", "zh");
				items.Add(listItem);
				listItem = new ListItem("繁", "zh-TW");
				items.Add(listItem);
				listItem = new ListItem("En", "en-US");
				items.Add(listItem);
			}
			finally
			{
				items.EndUpdate();
			}
			// Selects the "zh" entry, index 0, which also fires cbLanguage_SelectedIndexChanged
			// and sets the Simplified Chinese captions.
			string defaultLangId = "zh";
			ListItem selectedItem = null;
			int selectedIndex = -1;
			// The counter is raised before the compare, so a match on the first item gives 0. If
			// nothing matched, it would end on the last item, index 2, and that item would be
			// selected.
			foreach (ListItem item in items)
			{
				selectedIndex++;
				if (item.Value.ToLower() == defaultLangId.ToLower())
				{
					selectedItem = item;
					break;
				}
			}
			cbLanguage.SelectedIndex = selectedIndex;
		}

		private void FrmLoginNew_Load(object sender, EventArgs e)
		{
			// Clips the window and the login and close labels at their designer sizes. Later size
			// changes to the labels do not update their regions.
			SetWindowRegion();
			DrawRoundRect(lbl_Login, 3);
			DrawRoundRect(labelClose, 4);
			// Starts unchecked, so a missing or unreadable cache leaves remember-login off.
			// Setting Checked raises chkIsUseProxy_CheckedChanged, so restoring a saved true also
			// writes the proxy setting during load.
			chkSaveLoginInfo.Checked = false;
			try
			{
				DataTable dataTable = CardFormFunc.ReadXml("loginInfo", "\\SelectFieldInfo\\");
				if (dataTable.Rows.Count != 0)
				{
					foreach (DataRow row in dataTable.Rows)
					{
						if (row["id"].ToString() == "oms")
						{
							chkSaveLoginInfo.Checked = Convert.ToBoolean(row["status"]);
							txtUserId.Text = row["username"].ToString();
							// UnprotectPassword returns the text unchanged when it is not a
							// readable DPAPI blob.
							txtPassword.Text = UnprotectPassword(row["password"].ToString());
						}
					}
				}
			}
			catch (Exception)
			{
			}
			// Runs last, so the captions it selects replace the designer text.
			SetLanguageControl();
		}

		private static string ProtectPassword(string password)
		{
			// Uses no extra entropy and CurrentUser scope. Base64 keeps the encrypted bytes
			// storable as XML text.
			byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(data);
		}

		private static string UnprotectPassword(string stored)
		{
			try
			{
				byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
				return Encoding.UTF8.GetString(data);
			}
			catch (FormatException)
			{
				// Text that is not Base64 is returned as it is.
				return stored;
			}
			catch (CryptographicException)
			{
				// Data that cannot be decrypted is returned as the stored Base64 text, so that
				// text fills the password box.
				return stored;
			}
		}

		private void FrmLoginNew_FormClosed(object sender, FormClosedEventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		private void btnUpdate_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Wired to labelClose, the only close control, since ControlBox is off.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnMinimize_Click(object sender, EventArgs e)
		{
			base.WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// Wired to the remember-login checkbox, so ticking it also writes UseProxy as "1" to the
		/// ini file and applies it to the HTTP helper.
		/// </summary>
		private void chkIsUseProxy_CheckedChanged(object sender, EventArgs e)
		{
			// Sets the static proxy flag that PubFuncYH reads. Unticking writes "0" and turns the
			// proxy off the same way.
			PubFuncYH.IsUseProxy = chkSaveLoginInfo.Checked;
			string value = (chkSaveLoginInfo.Checked ? "1" : "0");
			new RegistryHelper().SaveInfoToIniFile("Proxy", "UseProxy", value);
			PubFuncYH.helper.SetHandlerProxy(value);
		}

		/// <summary>
		/// Unrecognized values fall back to the Simplified Chinese captions.
		/// </summary>
		private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
		{
			ListItem listItem = (ListItem)cbLanguage.SelectedItem;
			string value = listItem.Value;
			// Lower-cased, so the codes "en-US" and "zh-TW" from the list match "en-us" and
			// "zh-tw" below.
			langid = value.ToLower();
			if (langid == "en-us")
			{
				lbl_Login.Text = "Login";
				chkSaveLoginInfo.Text = "Remember User Name";
				labelControl2.Text = "Login User and Password";
				lbl_srvSetting.Text = "Login Server Setting";
			}
			else if (langid == "zh")
			{
				lbl_Login.Text = "登录";
				chkSaveLoginInfo.Text = "记住用户名";
				labelControl2.Text = "电商通登录";
				lbl_srvSetting.Text = "服务器设置";
			}
			else if (langid == "zh-tw")
			{
				lbl_Login.Text = "登錄";
				chkSaveLoginInfo.Text = "記住用戶名";
				labelControl2.Text = "電商通登錄";
				lbl_srvSetting.Text = "服務器設置";
			}
			else
			{
				lbl_Login.Text = "登录";
				chkSaveLoginInfo.Text = "记住用户名";
				labelControl2.Text = "电商通登录";
				lbl_srvSetting.Text = "服务器设置";
			}
		}

		/// <summary>
		/// Clips the label to an octagon whose corners are cut delta pixels along each edge, with a
		/// minimum of 2. For example, the 381×72 login label with delta 3 loses a 3-pixel triangle
		/// at each corner.
		/// </summary>
		private void DrawRoundRect(LabelControl label, int delta)
		{
			// Any delta below 2, including zero or a negative value, becomes 2.
			if (delta < 2)
			{
				delta = 2;
			}
			float width = label.Width;
			float height = label.Height;
			PointF[] points = new PointF[8]
			{
				new PointF(delta, 0f),
				new PointF(width - delta, 0f),
				new PointF(width, delta),
				new PointF(width, height - delta),
				new PointF(width - delta, height),
				new PointF(delta, height),
				new PointF(0f, height - delta),
				new PointF(0f, delta)
			};
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// AddLines joins the eight points into an open figure. Building a Region from it fills
			// the figure as if it were closed.
			graphicsPath.AddLines(points);
			label.Region = new Region(graphicsPath);
		}

		/// <summary>
		/// The rounded region is rebuilt only in the normal state and removed when minimized or
		/// maximized.
		/// </summary>
		private void Form1_Resize(object sender, EventArgs e)
		{
			if (base.WindowState == FormWindowState.Normal)
			{
				SetWindowRegion();
				return;
			}
			base.Region = null;
		}

		public void SetWindowRegion()
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// Covers the whole form at its current size, 806×691 from the designer.
			Rectangle rect = new Rectangle(0, 0, base.Width, base.Height);
			graphicsPath = GetRoundedRectPath(rect, 10);
			base.Region = new Region(graphicsPath);
		}

		/// <summary>
		/// radius is used as the side of each arc's bounding box, so 10 gives corners with a
		/// 5-pixel radius.
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
		{
			Rectangle arcRect = new Rectangle(rect.Location, new Size(radius, radius));
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			// The arcs run clockwise: top-left from 180°, top-right from 270°, bottom-right from
			// 0°, bottom-left from 90°. For 806×691 and 10, the right boxes start at x = 796 and
			// the bottom boxes at y = 681.
			graphicsPath.AddArc(arcRect, 180f, 90f);
			arcRect.X = rect.Right - radius;
			graphicsPath.AddArc(arcRect, 270f, 90f);
			arcRect.Y = rect.Bottom - radius;
			graphicsPath.AddArc(arcRect, 0f, 90f);
			arcRect.X = rect.Left;
			graphicsPath.AddArc(arcRect, 90f, 90f);
			// CloseFigure joins the last arc back to the first, and the straight edges between
			// arcs are added implicitly.
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		private void FrmLoginNew_MouseDown(object sender, MouseEventArgs e)
		{
			// Stores the negated click point, so adding it to the screen cursor keeps the same
			// spot of the form under the mouse while dragging.
			mouse_offset = new Point(-e.X, -e.Y);
		}

		private void FrmLoginNew_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Point mousePosition = Control.MousePosition;
				mousePosition.Offset(mouse_offset.X, mouse_offset.Y);
				// For example, a press at form point (20,15) stores (-20,-15). A cursor at screen
				// point (520,315) then puts the form at (500,300).
				base.Location = mousePosition;
			}
		}

		/// <summary>
		/// Wired to lbl_srvSetting. Opening it re-enables the login label, and the dialog edits the
		/// same EBSpusConfig.xml that LoginSys reads on its next attempt.
		/// </summary>
		private void btnSrvSetting_Click(object sender, EventArgs e)
		{
			lbl_Login.Enabled = true;
			new FrmServerSetting
			{
				strFilePath = System.Windows.Forms.Application.StartupPath + "\\EBSpusConfig.xml",
				langid = langid
			}.ShowDialog();
		}

		/// <summary>
		/// Activated fires each time the window regains focus, so focus returns to the user-name
		/// box even if the password box had it.
		/// </summary>
		private void FrmLoginNew_Activated(object sender, EventArgs e)
		{
			txtUserId.Focus();
		}

		private void txtUserId_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				txtPassword.Focus();
			}
		}

		private void txtPassword_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Acts exactly like a click on the login label, including clearing _userid.
				btnLogin_Click(sender, e);
			}
		}

		/// <summary>
		/// base.Dispose raises the Disposed event, which runs FrmLoginNew_Disposed and releases the
		/// order locks.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a fixed 806×691 layout in which one panel with the background image fills the
		/// single table cell and holds every input at fixed coordinates. cbLanguage starts hidden,
		/// and the constructor sets its visibility after this runs. The login, close and
		/// server-setting labels act on Click, and the remember checkbox is wired to
		/// chkIsUseProxy_CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLoginNew));
			this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbl_srvSetting = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.chkSaveLoginInfo = new DevExpress.XtraEditors.CheckEdit();
			this.cbLanguage = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbl_errmsg = new DevExpress.XtraEditors.LabelControl();
			this.labelClose = new DevExpress.XtraEditors.LabelControl();
			this.lbl_Login = new DevExpress.XtraEditors.LabelControl();
			this.txtPassword = new DevExpress.XtraEditors.TextEdit();
			this.txtUserId = new DevExpress.XtraEditors.TextEdit();
			this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkSaveLoginInfo.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbLanguage.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserId.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
			this.layoutControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// layoutControlGroup1
			// 
			this.layoutControlGroup1.BestFitWeight = 0;
			this.layoutControlGroup1.CaptionImagePadding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			this.layoutControlGroup1.GroupBordersVisible = false;
			this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
			this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
			this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup1.Name = "layoutControlGroup1";
			this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            new DevExpress.XtraLayout.ColumnDefinition()});
			((DevExpress.XtraLayout.ColumnDefinition)(this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0])).SizeType = System.Windows.Forms.SizeType.Absolute;
			((DevExpress.XtraLayout.ColumnDefinition)(this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0])).Width = 564D;
			this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            new DevExpress.XtraLayout.RowDefinition()});
			((DevExpress.XtraLayout.RowDefinition)(this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[0])).Height = 440D;
			((DevExpress.XtraLayout.RowDefinition)(this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[0])).SizeType = System.Windows.Forms.SizeType.Absolute;
			this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutControlGroup1.Size = new System.Drawing.Size(806, 691);
			this.layoutControlGroup1.TextVisible = false;
			// 
			// layoutControlItem1
			// 
			this.layoutControlItem1.Control = this.panel1;
			this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem1.Name = "layoutControlItem1";
			this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.layoutControlItem1.Size = new System.Drawing.Size(806, 691);
			this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem1.TextVisible = false;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BackgroundImage = global::SelsaRo.U8.OrderCenter.Portal.Properties.Resources.登录;
			this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panel1.Controls.Add(this.lbl_srvSetting);
			this.panel1.Controls.Add(this.labelControl2);
			this.panel1.Controls.Add(this.chkSaveLoginInfo);
			this.panel1.Controls.Add(this.cbLanguage);
			this.panel1.Controls.Add(this.lbl_errmsg);
			this.panel1.Controls.Add(this.labelClose);
			this.panel1.Controls.Add(this.lbl_Login);
			this.panel1.Controls.Add(this.txtPassword);
			this.panel1.Controls.Add(this.txtUserId);
			this.panel1.ForeColor = System.Drawing.Color.White;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(806, 691);
			this.panel1.TabIndex = 0;
			// 
			// lbl_srvSetting
			// 
			this.lbl_srvSetting.Appearance.BackColor = System.Drawing.Color.White;
			this.lbl_srvSetting.Appearance.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl_srvSetting.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
			this.lbl_srvSetting.Appearance.Options.UseBackColor = true;
			this.lbl_srvSetting.Appearance.Options.UseFont = true;
			this.lbl_srvSetting.Appearance.Options.UseForeColor = true;
			this.lbl_srvSetting.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbl_srvSetting.Location = new System.Drawing.Point(501, 622);
			this.lbl_srvSetting.Margin = new System.Windows.Forms.Padding(0);
			this.lbl_srvSetting.Name = "lbl_srvSetting";
			this.lbl_srvSetting.Size = new System.Drawing.Size(90, 27);
			this.lbl_srvSetting.TabIndex = 9;
			this.lbl_srvSetting.Text = "服务器设置";
			this.lbl_srvSetting.Click += new System.EventHandler(this.btnSrvSetting_Click);
			// 
			// labelControl2
			// 
			this.labelControl2.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControl2.Appearance.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelControl2.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
			this.labelControl2.Appearance.Options.UseBackColor = true;
			this.labelControl2.Appearance.Options.UseFont = true;
			this.labelControl2.Appearance.Options.UseForeColor = true;
			this.labelControl2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl2.Location = new System.Drawing.Point(369, 107);
			this.labelControl2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(139, 38);
			this.labelControl2.TabIndex = 2;
			this.labelControl2.Enabled = false;
			this.labelControl2.Text = "电商通登录";
			// 
			// chkSaveLoginInfo
			// 
			this.chkSaveLoginInfo.Location = new System.Drawing.Point(366, 365);
			this.chkSaveLoginInfo.Margin = new System.Windows.Forms.Padding(0);
			this.chkSaveLoginInfo.Name = "chkSaveLoginInfo";
			this.chkSaveLoginInfo.Properties.Appearance.BackColor = System.Drawing.Color.White;
			this.chkSaveLoginInfo.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.chkSaveLoginInfo.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(137)))), ((int)(((byte)(137)))), ((int)(((byte)(137)))));
			this.chkSaveLoginInfo.Properties.Appearance.Options.UseBackColor = true;
			this.chkSaveLoginInfo.Properties.Appearance.Options.UseFont = true;
			this.chkSaveLoginInfo.Properties.Appearance.Options.UseForeColor = true;
			this.chkSaveLoginInfo.Properties.Caption = "记住用户名";
			this.chkSaveLoginInfo.Properties.FullFocusRect = true;
			this.chkSaveLoginInfo.Properties.PictureChecked = ((System.Drawing.Image)(resources.GetObject("chkSaveLoginInfo.Properties.PictureChecked")));
			this.chkSaveLoginInfo.Size = new System.Drawing.Size(126, 21);
			this.chkSaveLoginInfo.TabIndex = 5;
			this.chkSaveLoginInfo.CheckedChanged += new System.EventHandler(this.chkIsUseProxy_CheckedChanged);
			// 
			// cbLanguage
			// 
			this.cbLanguage.Location = new System.Drawing.Point(681, 363);
			this.cbLanguage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.cbLanguage.Name = "cbLanguage";
			this.cbLanguage.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.cbLanguage.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(137)))), ((int)(((byte)(137)))), ((int)(((byte)(137)))));
			this.cbLanguage.Properties.Appearance.Options.UseFont = true;
			this.cbLanguage.Properties.Appearance.Options.UseForeColor = true;
			this.cbLanguage.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.cbLanguage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbLanguage.Size = new System.Drawing.Size(56, 24);
			this.cbLanguage.TabIndex = 6;
			this.cbLanguage.Visible = false;
			this.cbLanguage.SelectedIndexChanged += new System.EventHandler(this.cbLanguage_SelectedIndexChanged);
			// 
			// lbl_errmsg
			// 
			this.lbl_errmsg.Appearance.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl_errmsg.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(34)))), ((int)(((byte)(35)))));
			this.lbl_errmsg.Appearance.Options.UseFont = true;
			this.lbl_errmsg.Appearance.Options.UseForeColor = true;
			this.lbl_errmsg.Location = new System.Drawing.Point(373, 413);
			this.lbl_errmsg.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.lbl_errmsg.Name = "lbl_errmsg";
			this.lbl_errmsg.Size = new System.Drawing.Size(0, 17);
			this.lbl_errmsg.TabIndex = 7;
			// 
			// labelClose
			// 
			this.labelClose.Appearance.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelClose.Appearance.ForeColor = System.Drawing.Color.White;
			this.labelClose.Appearance.Options.UseFont = true;
			this.labelClose.Appearance.Options.UseForeColor = true;
			this.labelClose.Appearance.Options.UseTextOptions = true;
			this.labelClose.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelClose.AppearanceHovered.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelClose.AppearanceHovered.Options.UseFont = true;
			this.labelClose.AppearanceHovered.Options.UseTextOptions = true;
			this.labelClose.AppearanceHovered.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelClose.AppearancePressed.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.labelClose.AppearancePressed.Options.UseFont = true;
			this.labelClose.AppearancePressed.Options.UseTextOptions = true;
			this.labelClose.AppearancePressed.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.labelClose.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelClose.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.labelClose.Location = new System.Drawing.Point(756, 31);
			this.labelClose.Margin = new System.Windows.Forms.Padding(0);
			this.labelClose.Name = "labelClose";
			this.labelClose.Size = new System.Drawing.Size(21, 24);
			this.labelClose.TabIndex = 10;
			this.labelClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// lbl_Login
			// 
			this.lbl_Login.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(76)))), ((int)(((byte)(47)))));
			this.lbl_Login.Appearance.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl_Login.Appearance.ForeColor = System.Drawing.Color.White;
			this.lbl_Login.Appearance.Options.UseBackColor = true;
			this.lbl_Login.Appearance.Options.UseFont = true;
			this.lbl_Login.Appearance.Options.UseForeColor = true;
			this.lbl_Login.Appearance.Options.UseTextOptions = true;
			this.lbl_Login.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbl_Login.AppearanceHovered.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(34)))), ((int)(((byte)(35)))));
			this.lbl_Login.AppearanceHovered.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl_Login.AppearanceHovered.Options.UseBackColor = true;
			this.lbl_Login.AppearanceHovered.Options.UseFont = true;
			this.lbl_Login.AppearanceHovered.Options.UseTextOptions = true;
			this.lbl_Login.AppearanceHovered.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbl_Login.AppearancePressed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(34)))), ((int)(((byte)(35)))));
			this.lbl_Login.AppearancePressed.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.lbl_Login.AppearancePressed.Options.UseBackColor = true;
			this.lbl_Login.AppearancePressed.Options.UseFont = true;
			this.lbl_Login.AppearancePressed.Options.UseTextOptions = true;
			this.lbl_Login.AppearancePressed.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbl_Login.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbl_Login.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.lbl_Login.Location = new System.Drawing.Point(366, 459);
			this.lbl_Login.Margin = new System.Windows.Forms.Padding(0);
			this.lbl_Login.Name = "lbl_Login";
			this.lbl_Login.Size = new System.Drawing.Size(381, 72);
			this.lbl_Login.TabIndex = 8;
			this.lbl_Login.Text = "登录";
			this.lbl_Login.Click += new System.EventHandler(this.btnLogin_Click);
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(411, 299);
			this.txtPassword.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtPassword.Properties.Appearance.Options.UseFont = true;
			this.txtPassword.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.txtPassword.Properties.NullValuePrompt = "请输入密码";
			this.txtPassword.Properties.NullValuePromptShowForEmptyValue = true;
			this.txtPassword.Properties.ShowNullValuePromptWhenFocused = true;
			this.txtPassword.Properties.UseSystemPasswordChar = true;
			this.txtPassword.Size = new System.Drawing.Size(326, 24);
			this.txtPassword.TabIndex = 4;
			this.txtPassword.ToolTip = "请输入密码";
			this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
			// 
			// txtUserId
			// 
			this.txtUserId.Location = new System.Drawing.Point(411, 204);
			this.txtUserId.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.txtUserId.Name = "txtUserId";
			this.txtUserId.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.txtUserId.Properties.Appearance.Options.UseFont = true;
			this.txtUserId.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.txtUserId.Properties.NullValuePrompt = "请输入用户名";
			this.txtUserId.Properties.NullValuePromptShowForEmptyValue = true;
			this.txtUserId.Properties.ShowNullValuePromptWhenFocused = true;
			this.txtUserId.Size = new System.Drawing.Size(326, 24);
			this.txtUserId.TabIndex = 3;
			this.txtUserId.ToolTip = "请输入用户名";
			this.txtUserId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtUserId_KeyDown);
			// 
			// layoutControl1
			// 
			this.layoutControl1.BackColor = System.Drawing.Color.White;
			this.layoutControl1.Controls.Add(this.panel1);
			this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutControl1.Location = new System.Drawing.Point(0, 0);
			this.layoutControl1.Margin = new System.Windows.Forms.Padding(0);
			this.layoutControl1.Name = "layoutControl1";
			this.layoutControl1.Root = this.layoutControlGroup1;
			this.layoutControl1.Size = new System.Drawing.Size(806, 691);
			this.layoutControl1.TabIndex = 1;
			this.layoutControl1.Text = "layoutControl1";
			// 
			// FrmLoginNew
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(248)))), ((int)(((byte)(248)))));
			this.Appearance.ForeColor = System.Drawing.Color.White;
			this.Appearance.Options.UseBackColor = true;
			this.Appearance.Options.UseForeColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 22F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(806, 691);
			this.ControlBox = false;
			this.Controls.Add(this.layoutControl1);
			this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Shadow;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MaximizeBox = false;
			this.Name = "FrmLoginNew";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "登录";
			this.Activated += new System.EventHandler(this.FrmLoginNew_Activated);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmLoginNew_FormClosed);
			this.Load += new System.EventHandler(this.FrmLoginNew_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FrmLoginNew_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FrmLoginNew_MouseMove);
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkSaveLoginInfo.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbLanguage.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtUserId.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
			this.layoutControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
