/*
 * Runs the silent MSI install on a background thread while a progress bar moves. With isStart
 * true, the constructor resets the static progressFinished flag and starts StartInstall.
 * StartInstall launches msiexec with the target directory from GetU8InstallPath, ticks the bar
 * while waiting, then fills the bar and sets the flag. Because the flag is static, other code can
 * poll it without holding this form. With isStart false the form only answers isSuccessInstalled
 * and isSuccessInstalledNET452 from the registry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DSDDInstallShell
{
    public class InstallForm : Form
    {
        private Label labelInstall;
        private ProgressBar progressBarInstall;
        private EnviromentCheck CheckEnv;
        private Thread thread;
        /// <summary>
        /// 安装线程结束时置为true（无论成功与否），主界面据此显示完成或失败界面
        /// </summary>
        public static bool progressFinished = false;

        public InstallForm(bool isStart)
        {
            InitializeComponent();
            this.CheckEnv = new EnviromentCheck();
            // false 只用来查询安装结果，不启动安装
            if (isStart)
            {
                progressFinished = false;
                Control.CheckForIllegalCrossThreadCalls = false;//取消对跨线程非法调用进行检查
                this.thread = new Thread(new ThreadStart(StartInstall));
                // A background thread does not keep the process alive if the window closes first.
                this.thread.IsBackground = true;
                this.thread.Start();
            }
        }

        private void InitializeComponent()
        {
            this.labelInstall = new System.Windows.Forms.Label();
            this.progressBarInstall = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelInstall
            // 
            this.labelInstall.AutoSize = true;
            this.labelInstall.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelInstall.Location = new System.Drawing.Point(35, 60);
            this.labelInstall.Name = "labelInstall";
            this.labelInstall.Text = "正在安装电商订单中心，请稍候...";
            // 
            // progressBarInstall
            // 
            this.progressBarInstall.Location = new System.Drawing.Point(35, 110);
            this.progressBarInstall.Maximum = 1000;
            this.progressBarInstall.Name = "progressBarInstall";
            this.progressBarInstall.Size = new System.Drawing.Size(450, 18);
            this.progressBarInstall.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // InstallForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(524, 237);
            this.ForeColor = System.Drawing.Color.Black;
            this.Controls.Add(this.progressBarInstall);
            this.Controls.Add(this.labelInstall);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InstallForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// 用msiexec把安装包静默安装到U8的安装目录，等待期间走进度条
        /// </summary>
        public void StartInstall()
        {
            string msiFile = Path.Combine(Application.StartupPath, "DSDD.msi");
            ProcessStartInfo processStartInfo = new ProcessStartInfo("msiexec", "/i \"" + msiFile + "\" /qn TARGETDIR=\"" + this.CheckEnv.GetU8InstallPath() + "\"");
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            processStartInfo.UseShellExecute = false;
            try
            {
                Process process = Process.Start(processStartInfo);
                // Each 100 ms wait adds one tick and the bar stops at 999 of 1000, about 100
                // seconds in. It therefore never shows full until msiexec exits.
                while (!process.WaitForExit(100))
                {
                    if (this.progressBarInstall.Value < this.progressBarInstall.Maximum - 1)
                        this.progressBarInstall.Value = this.progressBarInstall.Value + 1;
                }
            }
            catch
            {
            }
            this.progressBarInstall.Value = this.progressBarInstall.Maximum;
            progressFinished = true;
        }

        public bool isSuccessInstalled(string productCode)
        {
            return this.CheckEnv.CheckInstallDSDD(productCode);
        }

        public bool isSuccessInstalledNET452()
        {
            return this.CheckEnv.CheckNetFramework35();
        }
    }
}
