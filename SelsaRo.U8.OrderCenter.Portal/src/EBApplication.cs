/*
 * Starts the order-center client in one of two modes after checking for other copies in the same
 * Windows session. Run first calls RunOnlyOneExe, which may kill other same-named processes in
 * this session or end this one. It then inspects the command line. With nothing beyond the
 * executable it opens the login form. Otherwise InitData reads seven positional values, publishes
 * them through PubFunc.loginDoc and HttpHelper.Server, applies the proxy setting and opens
 * FormPortal. KillProcess is the helper that stops a duplicate process.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class EBApplication : IEBApplication
    {
        public void Run()
        {
            // Runs before anything else, so a cancelled duplicate leaves through Environment.Exit
            // before any form is created.
            this.RunOnlyOneExe();

            // GetCommandLineArgs puts the executable path at index 0, so a length of 1 means the
            // caller supplied no arguments.
            string[] args = Environment.GetCommandLineArgs();
            Type rootType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog log = log4net.LogManager.GetLogger(rootType);
            string dllpath = System.Windows.Forms.Application.StartupPath;
            string path = System.Windows.Forms.Application.ExecutablePath;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(dllpath);
            stringBuilder.AppendLine(path);
            log.Debug(stringBuilder.ToString());
            if (args.Length == 1)
            {
                FrmLoginNew flZtLogin = new FrmLoginNew();
                System.Windows.Forms.Application.Run(flZtLogin);
            }
            else
            {
                // Any extra argument selects the direct-entry path; InitData itself rejects fewer
                // than seven values.
                this.InitData(args);
            }
        }

        /// <summary>
        /// Counts same-named processes whose SessionId equals this one's, the current process
        /// included, so a count above 1 means another copy runs in this session. Copies in other
        /// sessions do not trigger the prompt. Choosing Cancel ends this process with exit code 0.
        /// </summary>
        public void RunOnlyOneExe()
        {
            Type rootType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog log = log4net.LogManager.GetLogger(rootType);
            System.Diagnostics.Process currentLongEbProcess = System.Diagnostics.Process.GetCurrentProcess();
            // 获取所有进程
            System.Diagnostics.Process[] allLongEbProcess = System.Diagnostics.Process.GetProcessesByName(currentLongEbProcess.ProcessName);
            int indentifyOfSession = currentLongEbProcess.SessionId;
            // 运行进程 >1, 表示有多个进程运行
            if (allLongEbProcess.Length > 1)
            {
                // Only the count of this list is used, never its contents.
                List<int> results = new List<int>();
                // 遍历数组，获取所有同名进程
                foreach (System.Diagnostics.Process eachProcess in allLongEbProcess)
                {
                    log.Debug($"RunOnlyOneExe会话id：{eachProcess}");
                    // 当前进程与遍历的进程SessionId相同
                    if (eachProcess.SessionId == indentifyOfSession)
                    {
                        results.Add(eachProcess.SessionId);
                    }
                }
                // 当前进程与其他进程的SessionId一样，跳过当前进程
                if (results.Count > 1)
                {
                    System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(
                        "已经启动了一个实例，要强制结束正在运行的实例吗？", "电商通",
                        System.Windows.Forms.MessageBoxButtons.OKCancel);
                    if (dr == System.Windows.Forms.DialogResult.OK)
                    {
                        // On OK every other same-named process in the current session is killed;
                        // copies in other sessions are left running.
                        foreach (System.Diagnostics.Process eachProcess in allLongEbProcess)
                        {
                            if (currentLongEbProcess.Id != eachProcess.Id && eachProcess.SessionId == indentifyOfSession)
                            {
                                this.KillProcess(eachProcess);
                            }
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("已取消登录！");
                        Environment.Exit(0);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the process to close its main window, then kills it and releases the Process
        /// handle. A null argument is ignored. Any exception, for example one raised because the
        /// process has already exited, is swallowed, so the caller's loop goes on to the remaining
        /// duplicates.
        /// </summary>
        private void KillProcess(System.Diagnostics.Process p)
        {
            try
            {
                if (p == null)
                {
                    return;
                }
                p.CloseMainWindow();
                p.Kill();
                p.Close();
            }
            catch (Exception )
            {
                
            }
        }

        /// <summary>
        /// 初始化数据和验证
        /// </summary>
        private void InitData(string[] args)
        {
            // Index 0 is the executable, so eight entries are needed for the seven values at
            // indexes 1 to 7. With fewer, a message is shown and no form opens, so Run simply
            // returns.
            if (args.Length < 8)
            {
                System.Windows.Forms.MessageBox.Show("输入参数不正确！");
                return;
            }

            string sServer = "";
            string sUserId = "";
            string sLangId = "";
            string sAccId = "";
            string sDate = "";
            string sUserToken = "";
            string sTaskId = "";

            Type rootType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog log = log4net.LogManager.GetLogger(rootType);
            StringBuilder builder = new StringBuilder();
            sServer = args[1];
            builder.AppendLine($"sServer : {sServer}");
            sUserId = args[2];
            builder.AppendLine($"sUserId : {sUserId}");
            sAccId = args[3];
            builder.AppendLine($"sAccId : {sAccId}");
            sLangId = args[4];
            builder.AppendLine($"sLangId : {sLangId}");
            sDate = args[5];
            builder.AppendLine($"sDate : {sDate}");
            // The token goes into the dictionary unchanged, but only a mask is written to the log
            // text.
            sUserToken = args[6];
            builder.AppendLine("sUserToken : ******");
            sTaskId = args[7];
            builder.AppendLine($"sTaskId : {sTaskId}");

            log.Debug($" 参数 : {builder}");
            // Maps fixed key names to the positional arguments, e.g. args[3] becomes AccID and
            // args[6] becomes UserToken; the dictionary is assigned to PubFunc.loginDoc below.
            Dictionary<string, string> dicloginDocs = new Dictionary<string, string>();
            dicloginDocs.Add("Server", sServer);
            dicloginDocs.Add("UserID", sUserId);
            dicloginDocs.Add("LangId", sLangId);
            dicloginDocs.Add("AccID", sAccId);
            dicloginDocs.Add("Date", sDate);
            dicloginDocs.Add("UserToken", sUserToken);
            dicloginDocs.Add("TaskId", sTaskId);
            RegistryHelper rh = new RegistryHelper();
            // The proxy choice comes from the Proxy/UseProxy entry read by RegistryHelper. It is
            // applied to the shared helper before FormPortal receives that same helper.
            string resultGetValue = rh.GetValueFromIniFile("Proxy", "UseProxy");
            PubFuncYH.helper.SetHandlerProxy(resultGetValue);
            SelsaRo.U8.OrderCenter.HttpHelper.HttpHelper.Server = sServer;
            PubFunc.loginDoc = dicloginDocs; 
            FormPortal frmLogin = new FormPortal()
            {
                Helper = PubFuncYH.helper,
                OriUrl = PubFuncYH.GetUrl("")
            };
            // Application.Run blocks until the portal form closes, and that ends this start-up
            // path.
            System.Windows.Forms.Application.Run(frmLogin);
        }

    }
}
