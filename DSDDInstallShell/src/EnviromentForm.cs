/*
 * Shows an environment-check panel with two status rows, one for the framework runtime and one for
 * an older installed module, each with a success or failure icon and a link that appears when that
 * row fails. A click runs the checks through EnviromentCheck and stores the results in static
 * fields, so a later instance restores the same icons in its constructor and other code reads the
 * combined result through EnvChecked. The runtime link can run a bundled installer found under the
 * path GetU8softpath reads from the registry, and the uninstall link runs a series of removal
 * calls. Both start a background thread that animates progressBarUninstall for about nine seconds
 * and then updates icons and shared state. The caller sets isRemove right after starting that
 * thread, and the worker reads it only after the animation, so isRemove decides what the worker
 * does.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
namespace DSDDInstallShell
{
    public partial class EnviromentForm : Form
    {
        /// <summary>
        /// Recomputed on every paint at the form's bottom-right corner; the mouse handlers hit-test
        /// against it, so before the first paint it is empty and no click counts as inside it.
        /// </summary>
        private Rectangle CheckEnvButtonRect;
        /// <summary>
        /// Replaced on every paint with the hover or idle fill color of the painted button.
        /// </summary>
        private SolidBrush solidBrush;
        /// <summary>
        /// CheckEnv runs the checks and removal steps, Install is used only for its install-state
        /// queries, and thread holds the most recently started worker.
        /// </summary>
        private EnviromentCheck CheckEnv; private InstallForm Install; private Thread thread;
        private Point ptClient;
        /// <summary>
        /// Static, so the combined result is shared by every instance of the form; EnvChecked
        /// returns it.
        /// </summary>
        private static bool isEnvChekced = false;
        /// <summary>
        /// True while the pointer is over CheckEnvButtonRect; the paint handler uses it to pick the
        /// fill color.
        /// </summary>
        private bool isInEnvCheck = false;
        /// <summary>
        /// Tells the worker what to do once its animation ends: in StartInstall452 true means run
        /// the installer, and in StartUnInstall true means run the removal calls.
        /// </summary>
        private bool isRemove = false;
        private string isdintalldirisd = ""; private string isdintalldiru8 = "";
        /// <summary>
        /// 1 means the last check passed, 0 means it failed, and any other value means no check
        /// yet. A new process starts at 100, so the constructor shows no icon for that row.
        /// </summary>
        private static int picNetType = 100;
        private static int picInstallType = 100;


        public EnviromentForm()
        {
            InitializeComponent();

            this.CheckEnv = new EnviromentCheck(); this.Install = new InstallForm(false);
            // The worker threads started by this form update labels, icons and the progress bar
            // and show their message boxes through Invoke, so those calls run on the UI thread.
            Control.CheckForIllegalCrossThreadCalls = false;//取消对跨线程非法调用进行检查

            // The plain label covers the progress bar until a worker hides it, and both links stay
            // hidden unless a stored result is 0.
            this.labelHideProgressBar.Visible = true; this.linkLabelInstallPath.Visible = false; this.linkLabelNetFrameWork.Visible = false;
            if (picNetType == 1) { setPictures(this.pictureBoxNetFrameWork, 1); }//上次检查环境 .net 4.5.2  环境ok
            else if (picNetType == 0)
            { setPictures(this.pictureBoxNetFrameWork, 0); this.linkLabelNetFrameWork.Visible = true; }//上次检查环境 .net 4.5.2  环境bad
            else { setPictures(this.pictureBoxNetFrameWork, -1); }//没有数据该项不显示图片

            if (picInstallType == 1) { setPictures(this.pictureBoxInstallDSDD, 1); } //上次检查 院区 安装 环境 ok
            else if (picInstallType == 0) { setPictures(this.pictureBoxInstallDSDD, 0); this.linkLabelInstallPath.Visible = true; } //上次检查 院区 安装 环境 bad
            else { setPictures(this.pictureBoxInstallDSDD, -1); }//未更新，该项不显示图片
        }

        /// <summary>
        /// Stays false until one check or worker has found both rows passing.
        /// </summary>
        static public Boolean EnvChecked()
        {
            return isEnvChekced;
        }
        /// <summary>
        /// 按图片类型设置图片
        /// </summary>
        /// <param name="type">取 -1（即为null）或 1  或 0</param>
        private void setPictures(PictureBox pictureBox, int type)
        {
            // Icons load from the folder holding the executable, so success.ico and failed.ico
            // must sit next to it or Image.FromFile throws.
            string currentPath = Application.ExecutablePath;
            currentPath = System.IO.Path.GetDirectoryName(currentPath);
            switch (type)
            {
                case 1:
                    pictureBox.Image = Image.FromFile(System.IO.Path.Combine(currentPath, "success.ico"));
                    break;
                case 0:
                    pictureBox.Image = Image.FromFile(System.IO.Path.Combine(currentPath, "failed.ico"));
                    break;
                // Any value other than 1 or 0, including -1 and the initial 100, clears the image.
                default:
                    pictureBox.Image = null;
                    break;
            }
        }
        private void EnviromentForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Pen pen = new Pen(Color.FromArgb(204, 204, 204), 2.0F);
            Pen pen1 = new Pen(Color.FromArgb(204, 204, 204), 1.0F);
            SolidBrush solidBrushclomseForm = new SolidBrush(Color.Black);
            if (this.isInEnvCheck)
                this.solidBrush = new SolidBrush(Color.FromArgb(234, 251, 209));
            else
                this.solidBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
            StringFormat sfReseat = new StringFormat();
            sfReseat.LineAlignment = StringAlignment.Center;
            sfReseat.Alignment = StringAlignment.Center;
            Rectangle labelEnviromentRect = new Rectangle(this.labelEnviroment.Location.X, this.labelEnviroment.Location.Y, this.labelEnviroment.Width, this.labelEnviroment.Height);
            // An 88 by 25 button placed 124 px from the right edge and 38 px from the bottom; on
            // the 524 by 237 borderless form it starts at (400, 199).
            this.CheckEnvButtonRect = new Rectangle(this.Width - 124, this.Height - 38, 88, 25);

            g.FillRectangle(this.solidBrush, this.CheckEnvButtonRect);

            g.DrawRectangle(pen, labelEnviromentRect);
            g.DrawRectangle(pen1, this.CheckEnvButtonRect);
            // Centered text drawn at (Width - 80, Height - 25), which for 524 by 237 is (444,
            // 212), the middle of the button rectangle.
            g.DrawString("环境检测", this.labelEnviroment.Font, solidBrushclomseForm, this.Width - 80, this.Height - 25, sfReseat);

        }
        /// <summary>
        /// Invalidates on every move, whether or not the hover state changed, so the form repaints
        /// as long as the pointer moves over it.
        /// </summary>
        private void EnviromentForm_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);

            if (this.CheckEnvButtonRect.Contains(point))
            {
                this.isInEnvCheck = true;
                this.Invalidate();
            }
            else
            {
                this.isInEnvCheck = false;
                this.Invalidate();
            }
        }
        private void EnviromentForm_MouseClick(object sender, MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);
            // Starts from the stored runtime result, which stands whenever the click misses the
            // button.
            Boolean isNet452ok = picNetType == 1;
            Boolean isPathok = false;
            //检查环境 .net 4.5.2
            if (this.CheckEnvButtonRect.Contains(point))
            {
                // The runtime is checked only when the click lands inside the painted button. A
                // click anywhere else on the form keeps the last runtime result and still
                // refreshes the old-module check below.
                if (this.CheckEnv.CheckNetFramework35())
                {
                    setPictures(this.pictureBoxNetFrameWork, 1);
                    picNetType = 1;
                    isNet452ok = true; 
                }
                else
                {
                    setPictures(this.pictureBoxNetFrameWork, 0);
                    picNetType = 0;
                    this.linkLabelNetFrameWork.Visible = true;
                    isNet452ok = false;
                }
            }
            // A non-empty result means the older module is still present, which counts as a
            // failure and shows the uninstall link.
            if (this.CheckEnv.ISDSDDRetainGUID() != "")   //检查安装目录
            {
                setPictures(this.pictureBoxInstallDSDD, 0);
                picInstallType = 0;
                this.linkLabelInstallPath.Visible = true;
                isPathok = false;
            }
            else
            {
                setPictures(this.pictureBoxInstallDSDD, 1);
                picInstallType = 1;
                this.linkLabelInstallPath.Visible = false;
                isPathok = true;
            }
            // The overall result is true only if both checks passed. A click outside the button
            // takes the runtime result from the last check.
            isEnvChekced = isNet452ok ? isPathok : false;

        }
        private void linkLabelNetFrameWork_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Empty when the registry key is missing or could not be read.
            string  u8installPath = GetU8softpath();
            // The install offer appears only when the bundled installer exists under 3rdPrograms
            // of that path; otherwise the user is told to install it by hand.
            if (u8installPath != "" && System.IO.File.Exists(u8installPath + "\\3rdPrograms\\microsoft_dot_net_framework_v452_cn_win-x86-x64.exe"))
            {
                string msg = "检测到未安装.Net Framework 4.5.2,是否立即安装!\r\n如果自动安装失败，请打开路径手工安装:\r\n"
                    + u8installPath + @"\3rdPrograms\microsoft_dot_net_framework_v452_cn_win-x86-x64.exe"
                    + "\r\n安装后提示重启必须重启后再检测";
                DialogResult result = MessageBox.Show(msg, "电商订单中心", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    this.StartInstallNet452();
                }
            }
            else
            {
                string msg = "检测到未安装微软的.Net Framework 4.5.2\r\n请手工安装:\r\nmicrosoft_dot_net_framework_v452_cn_win-x86-x64.exe"
                    + "\r\n安装后提示重启必须重启后再检测";
                DialogResult result = MessageBox.Show(msg, "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Question);
                if (result == DialogResult.OK)
                {
                }
            }
        }
        /// <summary>
        /// 获取正在被安装的U8的安装目录
        /// </summary>
        public static string GetU8softpath()
        {
            // Stays empty when neither lookup finds a value.
            string softInstallPath = "";
            Microsoft.Win32.RegistryKey rk = null;
            try
            {
                // Detect3264 picks the key path: a 32-bit result reads the key directly, a 64-bit
                // one reads it under Wow6432Node. OpenSubKey is asked for write access, and any
                // exception, such as a missing default value making ToString throw on null, is
                // absorbed and leaves the result empty.
                if (Detect3264() == "32")
                {
                    rk = Microsoft.Win32.Registry.LocalMachine;
                    rk = rk.OpenSubKey(@"SOFTWARE\Selsaro\WF\V8.700\Install\CurrentInstPath", true);
                    if (rk != null)
                    {
                        softInstallPath = rk.GetValue("").ToString();
                        rk.Close();
                    }
                }
            }
            catch
            {
            }
            try
            {
                if (Detect3264() == "64")
                {
                    rk = Microsoft.Win32.Registry.LocalMachine;
                    rk = rk.OpenSubKey(@"SOFTWARE\Wow6432Node\Selsaro\WF\V8.700\Install\CurrentInstPath", true);
                    if (rk != null)
                    {
                        softInstallPath = rk.GetValue("").ToString();
                        rk.Close();
                    }
                }
            }
            catch
            {
            }
            return softInstallPath;
        }
        /// <summary>
        /// 检查当前操作系统所使用的CPU为64为或32位
        /// </summary>
        public static string Detect3264()
        {
            string cpu = null;
            string winPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);//获取系统目录的物理路径
            // Takes the parent of the system folder and appends SysWOW64; for
            // "C:\Windows\System32" the last backslash is at index 10, giving
            // "C:\Windows\SysWOW64".
            string winPath64 = winPath.Substring(0, winPath.LastIndexOf(@"\") + 1) + @"SysWOW64";//获取64位系统的SysWOW64目录的物理路径
            //CPU为64位的判断  
            if (System.IO.File.Exists(winPath + @"\cmd.exe") && System.IO.File.Exists(winPath64 + @"\cmd.exe")
            && System.IO.File.Exists(winPath64 + @"\msiexec.exe"))
            {
                cpu = "64";
            }
            else
            {
                cpu = "32";
            }
            return cpu;
        }

        /// <summary>
        /// Starts the worker and then, while it animates, sets isRemove from the current state: if
        /// the runtime is not installed, isRemove becomes true and the worker runs the installer.
        /// </summary>
        private void StartInstallNet452()
        {
            Control.CheckForIllegalCrossThreadCalls = false;//取消对跨线程非法调用进行检查
            this.thread = new Thread(new ThreadStart(StartInstall452));
            this.thread.IsBackground = true;
            this.thread.Start();

            if (this.Install.isSuccessInstalledNET452() == false)
            {
                this.linkLabelNetFrameWork.Enabled = true;
                this.isRemove = true;
            }
            else
            {
                this.linkLabelNetFrameWork.Enabled = false;
                this.isRemove = false;
            }
        }
        public void StartInstall452()
        {
            // Runs on the worker thread; Invoke runs each block on the UI thread and waits for it
            // to finish.
            this.Invoke((MethodInvoker)delegate
            {
                this.labelHideProgressBar.Visible = false;
                this.progressBarUninstall.Visible = true;
                this.progressBarUninstall.Minimum = 0;
                // The loop below adds only 90 steps, so the bar ends at 90 of 900, one tenth of
                // its length.
                this.progressBarUninstall.Maximum = 900;
                this.progressBarUninstall.Value = 0;
            });
            for (int i = 0; i < 90; i++)
            {
                Thread.Sleep(100);
                this.Invoke((MethodInvoker)delegate { this.progressBarUninstall.Value = this.progressBarUninstall.Value + 1; });
            }
            if (this.isRemove)
            {
                string u8installPath = GetU8softpath();
                string netdll = u8installPath + @"\3rdPrograms\microsoft_dot_net_framework_v452_cn_win-x86-x64.exe";
                #region 安装 .NET Framework 4.5.2
                // The installer runs with a hidden window and WaitForExit blocks the worker until
                // it exits; if the path is empty or the file is missing, the worker goes straight
                // to the recheck.
                if (u8installPath != "" && System.IO.File.Exists(netdll))
                {
                    System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(netdll);
                    processStartInfo.FileName = netdll;
                    processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

                    processStartInfo.UseShellExecute = false;
                    System.Diagnostics.Process.Start(processStartInfo).WaitForExit();
                }
                #endregion
                // On success the failed link is hidden and the overall result follows the old-module check. On
                // failure the link stays visible so the user can try again.
                if (this.Install.isSuccessInstalledNET452() == true)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.progressBarUninstall.Visible = true;
                        setPictures(this.pictureBoxNetFrameWork, 1);
                        this.linkLabelNetFrameWork.Visible = false;
                    });
                    picNetType = 1;
                    // The combined result becomes true only if the older-module row last passed.
                    EnviromentForm.isEnvChekced = picInstallType == 1;
                    this.isRemove = false;
                }
                else
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        this.progressBarUninstall.Visible = false;
                        setPictures(this.pictureBoxNetFrameWork, 0);
                        this.linkLabelNetFrameWork.Visible = true;
                    });
                    picNetType = 0;
                    EnviromentForm.isEnvChekced = false;
                    this.isRemove = true;
                }
            }
            else
            {
                // Reached when isRemove is false, meaning the runtime already counted as installed
                // when the worker started. The Func returns the dialog result to the worker, and
                // Retry runs StartInstall452 again on this thread, then RunProgressBar.
                if ((DialogResult)this.Invoke(new Func<DialogResult>(() => MessageBox.Show("安装失败,此操作系统不支持 .NET Framework 4.5.2", "电商订单中心", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand))) == DialogResult.Retry)
                {
                    this.StartInstall452();
                    this.RunProgressBar();//启动进度条动作
                }
                this.Invoke((MethodInvoker)delegate
                {
                    this.progressBarUninstall.Visible = true;
                    setPictures(this.pictureBoxNetFrameWork, 0);
                    this.linkLabelNetFrameWork.Visible = true;
                });
                picNetType = 0;
                EnviromentForm.isEnvChekced = false;
            }
            // Ends the worker by raising ThreadAbortException in it.
            Thread.CurrentThread.Abort();
        }

        private void linkLabelInstallPath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Disabled so a second click cannot start another removal; only UnInstallMsi
            // re-enables it, when the product is not found.
            this.linkLabelInstallPath.Enabled = false;
            EnviromentCheck cm = new EnviromentCheck();
            this.UnInstallMsi();
        }
        /// <summary>
        /// 点击 卸载后 调用该函数 。该函数调用StartUnInstall函数，进而卸载
        /// </summary>
        public void UnInstallMsi()
        {
            // A worker is started only when CheckInstallDSDD reports the fixed product code as
            // installed.
            if (this.CheckEnv.CheckInstallDSDD("{8F378862-47F6-4121-8706-BA565AF886B4}"))
            {
                Control.CheckForIllegalCrossThreadCalls = false;//取消对跨线程非法调用进行检查
                this.thread = new Thread(new ThreadStart(StartUnInstall));
                this.thread.IsBackground = true;
                this.thread.Start();
                // After a short pause isRemove is set from isSuccessInstalled; the worker reads it
                // only after its nine-second animation, so true here leads to the removal calls.
                System.Threading.Thread.Sleep(18);
                if (this.Install.isSuccessInstalled("{8F378862-47F6-4121-8706-BA565AF886B4}") == false)
                {
                    this.isRemove = false;
                }
                else
                {
                    this.isRemove = true;
                }
            }
            else
            {
                System.Threading.Thread.Sleep(18);
                // Invoke also works when this runs on the UI thread from the link click, and it
                // runs the block directly there.
                this.Invoke((MethodInvoker)delegate { this.linkLabelInstallPath.Enabled = true; });
            }
        }
        /// <summary>
        /// 进度条的动作
        /// </summary>
        public void RunProgressBar()
        {
            // Runs on the calling thread. Index 0 and indexes 201 to 999 sleep 500 ms, and 101 to
            // 200 sleep 1000 ms, so 100 × 1000 + 900 × 500 comes to 550 seconds before the bar is
            // full at 1000.
            this.Invoke((MethodInvoker)delegate
            {
                this.labelHideProgressBar.Visible = false;
                this.progressBarUninstall.Visible = true;
                this.progressBarUninstall.Minimum = 0;
                this.progressBarUninstall.Maximum = 1000;

                this.progressBarUninstall.Value = 0;
            });
            for (int i = 0; i < 1000; i++)
            {
                if (i > 0 && i <= 100) System.Threading.Thread.Sleep(500);
                else if (i > 100 && i <= 200) System.Threading.Thread.Sleep(1000);
                else if (i > 200 && i <= 300) System.Threading.Thread.Sleep(500);
                else if (i > 300 && i < 400) System.Threading.Thread.Sleep(500);
                else System.Threading.Thread.Sleep(500);
                this.Invoke((MethodInvoker)delegate { this.progressBarUninstall.Value = this.progressBarUninstall.Value + 1; });
            }

            // Covers the bar again with the plain label once it is full.
            this.Invoke((MethodInvoker)delegate { this.labelHideProgressBar.Visible = true; });
        }
        /// <summary>
        /// Runs on the worker thread with the same 90-step animation as StartInstall452, then acts
        /// on isRemove.
        /// </summary>
        public void StartUnInstall()
        {
            this.Invoke((MethodInvoker)delegate
            {
                this.labelHideProgressBar.Visible = false;
                this.progressBarUninstall.Visible = true;
                this.progressBarUninstall.Minimum = 0;
                this.progressBarUninstall.Maximum = 900;
                this.progressBarUninstall.Value = 0;
            });
            for (int i = 0; i < 90; i++)
            {
                Thread.Sleep(100);
                this.Invoke((MethodInvoker)delegate { this.progressBarUninstall.Value = this.progressBarUninstall.Value + 1; });
            }

            EnviromentCheck cm = new EnviromentCheck();
            if (this.isRemove)
            {
                // The five removal calls run in this order on a fresh EnviromentCheck before the
                // restart prompt.
                cm.DeleteMsiInformationALL();
                cm.DeleteVirtualDSDDServer();
                cm.DeleteDSDDu8Register();
                cm.DeleteRegisterDSDD();
                cm.DeleteShortCutDSDD();
                // OK calls ShutdownMachine. With either answer, the worker waits five seconds and
                // then marks the older-module row as passing.
                if ((DialogResult)this.Invoke(new Func<DialogResult>(() => MessageBox.Show("卸载完成，务必重启后再安装！", "电商订单中心", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand))) == DialogResult.OK)
                {
                    this.CheckEnv.ShutdownMachine();
                }
                Thread.Sleep(5000);
                this.Invoke((MethodInvoker)delegate
                {
                    this.progressBarUninstall.Visible = false;
                    setPictures(this.pictureBoxInstallDSDD, 1);
                    this.linkLabelInstallPath.Visible = false;
                });
                picInstallType = 1;
                // The combined result becomes true only if the runtime row last passed.
                EnviromentForm.isEnvChekced = picNetType == 1;
            }
            else
            {
                this.Invoke((MethodInvoker)delegate
                {
                    this.progressBarUninstall.Visible = true;
                    setPictures(this.pictureBoxInstallDSDD, 0);
                    this.linkLabelInstallPath.Visible = true;
                });
                picInstallType = 0;
                EnviromentForm.isEnvChekced = false;
                // On Retry, UnInstallMsi either starts a new worker and replaces this.thread, or
                // finds the product gone and starts nothing; an unchanged thread field means the
                // second case, and this thread then runs the long progress animation itself.
                if ((DialogResult)this.Invoke(new Func<DialogResult>(() => MessageBox.Show("卸载失败", "电商订单中心", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand))) == DialogResult.Retry)
                {
                    Thread previous = this.thread;
                    this.UnInstallMsi();
                    if (this.thread == previous)
                        this.RunProgressBar();//启动进度条动作
                }
            }
            // StartIIS is called after both branches, just before the worker ends itself.
            cm.StartIIS();
            Thread.CurrentThread.Abort();
        }

        private void labelEnviroment_Click(object sender, EventArgs e)
        {

        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

    }
}
