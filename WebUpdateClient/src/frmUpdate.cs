/*
 * Serves as the entry point and dialog for the updater. It asks the web service for the update
 * entries, decides whether any local file needs replacing, and hands the list to a Threads worker
 * that downloads on a background thread. The worker reports back through OutputDelegate and
 * ProgressDelegate, whose targets re-post themselves to the UI thread with BeginInvoke when called
 * from another thread. The pre-check repeats the worker's path mapping, registry lookup and date
 * test as static methods.
 */
namespace WebUpdateClient
{
    using System;
    using System.Data;
    using System.IO;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Threading;

    public class frmUpdate : System.Windows.Forms.Form
	{
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.Button btExit;
        private System.Windows.Forms.Button btWebUpdate;
        private System.Windows.Forms.Label lblProgress;
        private Container components = null;

		public frmUpdate()
		{
			InitializeComponent();
		}

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebUpdateClient.frmUpdate));
            this.btWebUpdate = new System.Windows.Forms.Button();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.btExit = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblProgress = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btWebUpdate
            // 
            this.btWebUpdate.BackColor = System.Drawing.SystemColors.Control;
            this.btWebUpdate.Location = new System.Drawing.Point(245, 217);
            this.btWebUpdate.Name = "btWebUpdate";
            this.btWebUpdate.Size = new System.Drawing.Size(72, 24);
            this.btWebUpdate.TabIndex = 0;
            this.btWebUpdate.Text = "开始升级";
            this.btWebUpdate.UseVisualStyleBackColor = false;
            this.btWebUpdate.Click += new System.EventHandler(this.btWebUpdate_Click);
            // 
            // txtOutput
            // 
            this.txtOutput.BackColor = System.Drawing.SystemColors.HighlightText;
            this.txtOutput.Location = new System.Drawing.Point(10, 8);
            this.txtOutput.Multiline = true;
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtOutput.Size = new System.Drawing.Size(398, 136);
            this.txtOutput.TabIndex = 1;
            // 
            // btExit
            // 
            this.btExit.Enabled = false;
            this.btExit.Location = new System.Drawing.Point(333, 216);
            this.btExit.Name = "btExit";
            this.btExit.Size = new System.Drawing.Size(72, 24);
            this.btExit.TabIndex = 2;
            this.btExit.Text = "退出";
            this.btExit.Click += new System.EventHandler(this.btExit_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(10, 187);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(398, 17);
            this.progressBar1.TabIndex = 4;
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(10, 167);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(144, 17);
            this.lblProgress.TabIndex = 5;
            this.lblProgress.Text = "升级进度：";
            // 
            // frmUpdate
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(416, 253);
            this.Controls.Add(this.btWebUpdate);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btExit);
            this.Controls.Add(this.txtOutput);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用友U8电商订单中心";
            this.Load += new System.EventHandler(this.frmUpdate_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmUpdate_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmUpdate_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



        [STAThread]
        static void Main( string[] args )
        {
            // With no arguments, the form opens only when at least one file needs updating. A
            // count of 0, or -1 when the service call failed, exits without showing anything.
            if (args.Length == 0)
            {
                int count = GetNumberToUpdate();
                if (count > 0)
                {
                    string type = CommonFunction.GetRequesType();
                    Application.Run(new frmUpdate());
                }
                else
                {
                    Application.Exit();
                }
            }
            else if (args[0] == "menu")
            {
                // With menu, the form is built but never passed to Application.Run; the click
                // handler is called directly. The worker it starts is a foreground thread, so it
                // keeps the process alive until it finishes.
                int count = GetNumberToUpdate();
                if (count > 0)
                {
                    frmUpdate frm = new frmUpdate();
                    frm.btWebUpdate_Click(null, new EventArgs());
                }
                else
                {
                    Application.Exit();
                }

            }
        }
        /// <summary>
        /// Returns -1 when the service call throws or returns null. Otherwise returns the number of
        /// entries whose local file is missing or older than the server time.
        /// </summary>
        public static int GetNumberToUpdate()
        {
            int Count = 0;
            string type=CommonFunction.GetRequesType();
            Object[] updates = null;
            try
            {
                UpdateWebServiceClient upd = new UpdateWebServiceClient();
                updates = upd.GetAllUpdateInfosCompressed(type);
            }
            catch
            {
                updates = null;
            }
            if( updates == null )
            {
                return -1;
            }
            foreach(Object obj in updates)
            {

                // Each element must be an UpdateInfos; the cast throws otherwise, and that
                // exception is not caught here.
                UpdateInfos updinfo = (UpdateInfos)(obj);
                string filepath;
                //如果是维护工具的工具软件需要修改路径问题 
                if( updinfo.targetpath.ToUpper() == "APPFILES" )
                {

                    LogManager.WriteLogFile(" 此处获取电商的安装路径 APPFILES ");
                    string installpath=GetInstallpath(updinfo.filepath);
                    // Drops everything up to the first backslash and appends the rest to the
                    // install directory; both branches compute the same path. Example:
                    // EBServerCSS\conf\x.xml becomes install\conf\x.xml.
                    filepath = installpath+"\\"+updinfo.filepath.Substring( updinfo.filepath.IndexOf("\\")+1, updinfo.filepath.Length-updinfo.filepath.IndexOf("\\")-1);
                }
                else
                {
                    LogManager.WriteLogFile(" 此处获取电商的安装路径 ConfigFiles  ");
                    string installpath = GetInstallpath(updinfo.filepath);
                    filepath = installpath + "\\" + updinfo.filepath.Substring(updinfo.filepath.IndexOf("\\") + 1, updinfo.filepath.Length - updinfo.filepath.IndexOf("\\") - 1);
                }
                if( !File.Exists( filepath ) || File.GetLastWriteTimeUtc( filepath ) < updinfo.time.ToUniversalTime() )
                {
                    Count++;
                }
            }
            return Count;

        }

        /// <summary>
        /// Only paths containing EBServerCSS\ or EBServerCSC\ (in any case) get a registry lookup;
        /// others return an empty string, which Threads later rejects as outside the install
        /// folder. All registry failures are swallowed.
        /// </summary>
        public static string GetInstallpath(string type)
        {
            string installPath = "";
            Microsoft.Win32.RegistryKey RK = null;
            if (type.ToUpper().Contains("EBServerCSS\\".ToUpper()))
            {
                //32位
                try
                {
                    if (Detect3264() == "32")
                    {
                        RK = Microsoft.Win32.Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\DSDDServer\CurrentInstPath", false);
                        if (RK != null)
                        {
                            installPath = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }

                //64位
                try
                {
                    if (Detect3264() == "64")
                    {
                        RK = Microsoft.Win32.Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\Wow6432Node\DSDDServer\CurrentInstPath", false);
                        if (RK != null)
                        {
                            installPath = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }
            }

            if (type.ToUpper().Contains("EBServerCSC\\".ToUpper()))
            {
                //32位
                try
                {
                    if (Detect3264() == "32")
                    {
                        RK = Microsoft.Win32.Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\DSDD\CurrentInstPath", false);
                        if (RK != null)
                        {
                            installPath = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }

                //64位
                try
                {
                    if (Detect3264() == "64")
                    {
                        RK = Microsoft.Win32.Registry.LocalMachine;
                        RK = RK.OpenSubKey(@"SOFTWARE\Wow6432Node\DSDD\CurrentInstPath", false);
                        if (RK != null)
                        {
                            installPath = RK.GetValue("").ToString();
                            RK.Close();
                        }
                    }
                }
                catch { }
            }
            return installPath;
        }
        public static string Detect3264()
        {
            string arch = null;
            string sys = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            // Keeps the trailing backslash: C:\Windows\System32 gives C:\Windows\, then
            // C:\Windows\SysWOW64.
            string wow64 = sys.Substring(0, sys.LastIndexOf(@"\") + 1) + @"SysWOW64";

            // 64-bit is assumed when cmd.exe is present in both system folders and msiexec.exe is
            // present in SysWOW64.
            if (File.Exists(sys + @"\cmd.exe") && File.Exists(wow64 + @"\cmd.exe") && File.Exists(wow64 + @"\msiexec.exe"))
            {
                arch = "64";
            }
            else
            {
                arch = "32";
            }
            return arch;
        }
        //升级
        public void btWebUpdate_Click(object sender, System.EventArgs e)
        {

            LogManager.WriteLogFile("调用 WebUpdateClient  中的 btWebUpdate_Click ");

            // Nothing re-enables this button, so the pass cannot be started twice in one session.
            btWebUpdate.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            txtOutput.Text += "正在搜索升级文件 ... \r\n";
            txtOutput.SelectionStart = txtOutput.Text.Length;
            // Lets the form repaint the new text and cursor before the blocking service call
            // below.
            Application.DoEvents();
            String requestType = CommonFunction.GetRequesType();
            Object[] updates = null;
            try
            {
                UpdateWebServiceClient upd = new UpdateWebServiceClient();
                updates = upd.GetAllUpdateInfosCompressed(requestType);
            }
            catch
            {
                // A service failure ends the handler with Exit enabled and the normal cursor
                // restored.
                txtOutput.Text += "您所请求的更新服务器错误！ \r\n";
                btExit.Enabled = true;
                this.Cursor = Cursors.Arrow;
                return;
            }
            if (updates == null)
            {

                MessageBox.Show("没有搜索到任何更新信息，您的工具可能是最新版本!");
            }
            else
            {
                LogManager.WriteLogFile(" Threads(updates, Application.StartupPath, new OutputDelegate( UpdateText ), new ProgressDelegate( UpdateProgress ) ) ");
                Threads threads = new Threads(updates, Application.StartupPath, new OutputDelegate(UpdateText), new ProgressDelegate(UpdateProgress)); // for update files
                Thread thd = new Thread(new ThreadStart(threads.Do));
                // The handler returns as soon as the thread starts, so Exit becomes available
                // while downloads may still be running.
                thd.Start(); //start work in new thread
                this.Cursor = Cursors.Default;
                btExit.Enabled = true;
            }
        }


        //显示升级信息的委托

        public delegate void OutputDelegate(string appendText);
        /// <summary>
        /// Called from the worker thread. BeginInvoke queues the same call on the UI thread without
        /// waiting, so the worker is not blocked; the text is then appended there and scrolled to
        /// the end.
        /// </summary>
        private void UpdateText(string appendText)
        {
            //委托跨线程显示结果

            if (base.InvokeRequired)
            {
                OutputDelegate outputDelegate = new OutputDelegate(UpdateText);
                base.BeginInvoke(outputDelegate, new object[] { appendText });

            }
            else
            {

                txtOutput.Text += appendText;
                txtOutput.SelectionStart = txtOutput.Text.Length;
                txtOutput.ScrollToCaret();
            }

        }


        //更新进度条
        public delegate void ProgressDelegate(int current, int total);
        /// <summary>
        /// Uses the same marshalling as UpdateText, applied to the progress bar.
        /// </summary>
        private void UpdateProgress(int current, int total)
        {
            //委托跨线程更新进度条
            if (base.InvokeRequired)
            {
                ProgressDelegate progressDelegate = new ProgressDelegate(UpdateProgress);
                base.BeginInvoke(progressDelegate, new object[] { current, total });

            }
            else
            {
                // Maximum is set before Value because ProgressBar rejects a Value outside its
                // range. For example, (3, 5) sets the range to 0–5 and then the position to 3, and
                // the (0, 0) sent for an empty run is valid.
                progressBar1.Maximum = total;
                progressBar1.Value = current;
            }

        }

        private void btExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void frmUpdate_Load(object sender, System.EventArgs e)
        {
        }

        private void frmUpdate_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
        }

        private void frmUpdate_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F12)
            {
            }
        }

	}
}
