/*
 * Entry point with two start-up paths, both of which first load the client wait setting into
 * ConstClass. With arguments, the first one is stripped of a trailing slash and stored in the
 * current user's registry, and a named event decides whether this is the first instance. A later
 * instance only signals that event and returns, while the first opens FormPortal with the
 * parameter. Without arguments, Main installs exception logging, loads localization, checks for
 * duplicate copies through EBApplication.RunOnlyOneExe and then opens the login form.
 */
using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.CodeDom.Compiler;

using SelsaRo.U8.OrderCenter.Portal.Common;
using Microsoft.Win32;
using System.Windows.Forms;

using System.Management;

namespace SelsaRo.U8.OrderCenter.Portal
{
    static class Program
    {
        /// <summary>
        /// An auto-reset event that instances share through the name OraAnsClient. The first
        /// instance creates it and later ones set it.
        /// </summary>
        public static EventWaitHandle ProgramStarted;

        [DllImport(@"HchSafe.dll", EntryPoint = "SyncReportActionV2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int SyncReportActionV2(Byte[] strSessionId, Byte[] strAppId, Byte[] strAction);
        [DllImport(@"HchSafe.dll", EntryPoint = "GetSessionId", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetSessionId(Byte[] strSessionId, ref int strAction);
        [STAThread]
        static void Main(string[] args)
        {
            CleanExitClient();

            if (args.Length != 0)
            {
                string commandLine_sResult = args[0];
                FilterInvalidCharacter(ref commandLine_sResult);
                // The value is written before the instance check, so a later instance still leaves
                // its parameter in the registry even though it only signals the running one.
                Registry.SetValue(
                    "HKEY_CURRENT_USER\\Software\\OraAnsParameters", "",
                    commandLine_sResult);
                bool createdNew;
                ProgramStarted = new EventWaitHandle(
                    false, EventResetMode.AutoReset, "OraAnsClient",
                    out createdNew);

                // createdNew is false when another process already owns the event name; setting
                // the event is then all this instance does.
                if (!createdNew)
                {
                    ProgramStarted.Set();
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    DevExpress.UserSkins.BonusSkins.Register();
                    DevExpress.Skins.SkinManager.EnableFormSkins();
                    DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle("DevExpress Style");

                    FormPortal frmPortal = new FormPortal(commandLine_sResult);
                    Application.Run(frmPortal);
                }
            }
            else
            {
                Application.EnableVisualStyles();
                // 界面线程未处理的异常
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                //非窗体线程异常处理
                System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.SetCompatibleTextRenderingDefault(false);
                DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;
                
                //加载本地语言配置
                EvWinLocalization.DXActive.Localization();

                // Only the duplicate check of EBApplication is used here; Run and its argument
                // parsing are not called on this path.
                EBApplication eb = new EBApplication();
                eb.RunOnlyOneExe();
                FrmLoginNew lgEntry = new FrmLoginNew();
                Application.Run(lgEntry);
            }
        }


        /// <summary>
        /// If reading waitExitClinet or converting it to a 64-bit integer throws, the fallback
        /// 36000 is stored instead.
        /// </summary>
        private static void CleanExitClient()
        {
            try
            {
                string waitExit = ReadConfig.GetConfig("waitExitClinet");
                long waitExitClient = Convert.ToInt64(waitExit);
                ConstClass.waitExitClinet = waitExitClient;
            }
            catch (Exception)
            {
                ConstClass.waitExitClinet = 36000;
            }
        }

        /// <summary>
        /// Removes at most one trailing slash: "abc/" becomes "abc", "/" becomes "", "a//" becomes
        /// "a/", and an empty string is left as is.
        /// </summary>
        private static void FilterInvalidCharacter(ref String sParameterValue)
        {
            //去掉自定义协议尾部的非法字符（例如：末尾的 /）
            int nLength = sParameterValue.Length;
            if (nLength > 0)
            {
                if ('/' == sParameterValue[nLength - 1])
                {
                    if (1 == nLength)
                    {
                        sParameterValue = "";
                    }
                    else
                    {
                        sParameterValue = sParameterValue.Substring(0, nLength - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Handles unhandled exceptions on the UI thread by logging them; with this handler
        /// attached, Windows Forms keeps running instead of showing its own error dialog.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Type rootType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog log = log4net.LogManager.GetLogger(rootType);

            log.Error(e.Exception);
        }

        /// <summary>
        /// Logs the text of an exception from any thread, then shows the same text in a message
        /// box.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Type rootType = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType;
            log4net.ILog log = log4net.LogManager.GetLogger(rootType);

            log.Error(e.ExceptionObject.ToString());
            if (MessageBox.Show(e.ExceptionObject.ToString()) == DialogResult.OK)
            {
            }
        }
    }
}
