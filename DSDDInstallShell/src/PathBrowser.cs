/*
 * Runs one installer page: it takes the install path, the install type and the SQL Server login,
 * checks disk space and prerequisite registry keys, and restores the UFMonitor database from a
 * backup. When isStart is true, the constructor fills and locks the path from CheckEnv. Every
 * change to the path text runs setLabelSpace, which sets diskSpace, and WndProc turns diskSpace
 * into isDiskExists on each window message. Callers then read GetInstallPath, GetInstallType and
 * GetSqlLoginInformation, and pass that struct with a connection string to CreateDB. The static
 * InstallPath field is shared by every PathBrowser instance, so a path chosen in one instance is
 * visible through GetInstallPath of another.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Data.SqlClient;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace DSDDInstallShell
{
    public partial class PathBrowser : Form
    {
        private bool isInBrowserButton = false;//判断鼠标是否在浏览按钮的范围内  
        private bool isInDiskSpaceButton = false;//判断鼠标是否在查询空间按钮的范围内  
        /// <summary>
        /// Written only in WndProc: false while diskSpace is 60 or less, true above it. Read
        /// through getDiskExists.
        /// </summary>
        public  bool isDiskExists = false;
        /// <summary>
        /// True means the install path is locked. PathBrowser_MouseClick then opens no folder
        /// dialog, and Paint draws the browse caption in grey.
        /// </summary>
        private bool isEnableBrowserButton = false;
        /// <summary>
        /// Static, so it outlives the form and is shared by all instances. GetInstallPath fills it
        /// from the text box only while it is empty.
        /// </summary>
        private static string InstallPath = "";//让其他变量取得路径
        /// <summary>
        /// Set by GetInstallType and never reset to false, so once set it stays true for the whole
        /// process.
        /// </summary>
        private static bool m_checktypeAllprocuct = false;
        private static bool m_checktypeServerprocuct = false;
        private static bool m_checktypeClientprocuct = false;
        /// <summary>
        /// These three rectangles are rebuilt on every Paint and used by MouseMove for hit-testing.
        /// Before the first paint they are empty, so no hover is detected.
        /// </summary>
        private Rectangle InputTextBoxRect;
        private Rectangle BrowserButton;
        private Rectangle DiskCaptionButton;
        private SolidBrush BrushBrowserButton;
        private SolidBrush BrushDiskSpaceButton;
        private EnviromentCheck CheckEnv;
        private int InvalidateOnce =0; 
        /// <summary>
        /// Free space of the install drive in GiB times 1024, or 0 when the drive is unknown or not
        /// fixed. WndProc compares it with 60.
        /// </summary>
        private double diskSpace = 0;//显示当前控件的磁盘空间
        private bool isKeyDown = false;//判断是否是按着keydown退格键
        
        /// <summary>
        /// A snapshot of the page's database choices, built by GetSqlLoginInformation and consumed
        /// by CreateDB.
        /// </summary>
        public struct SqlLoginInfor
        {
            public String sqldemo;
            public String sqlpassword;
            public String sqlpath;
            public bool sqlwindowscheck;
            /// <summary>
            /// 1 when the all-product radio is checked, 3 for client, and 0 (the struct default) if
            /// neither is checked.
            /// </summary>
            public int setuptype;      
            /// <summary>
            /// Built by GetConnectString at snapshot time, so later edits to the text boxes do not
            /// change it.
            /// </summary>
            public String sqlconnectionstr;
            public String setuupathinstall;
            public bool SetupDataBase;
        }
        
        //构造函数
        public PathBrowser(bool isStart)
        {
            // InitializeComponent must run first, because every step below writes to
            // designer-created controls.
            InitializeComponent();
            
            System.Windows.Forms.DialogResult result;
          
            CheckEnv = new EnviromentCheck();
            // With isStart false, the form is only initialized: the path stays empty and the disk
            // label keeps its designer text.
            if (isStart)
            {
                labelSpace.ForeColor = Color.FromArgb(102, 102, 102);//60,60,60
                //检测是否安装u8环境
                if (CheckEnv.CheckInstallU8())
                
                {
                    // The data directory is derived from the install path. For example, "D:\App"
                    // gives "D:\App\Data".
                    textBoxInputPath.Text = CheckEnv.GetU8InstallPath();  
                    textBoxDataServerPath.Text = CheckEnv.GetU8InstallPath()+"\\Data";
                    textBoxInputPath.BackColor = Color.White;//背景
                    // The path text box is disabled and isEnableBrowserButton is set, so neither
                    // typing nor the folder dialog can change this path.
                    textBoxInputPath.Enabled = false;//不允许编辑
                    isEnableBrowserButton = true;
                    // InvalidateOnce is still 0 inside the constructor, so this branch always runs
                    // once here and requests one repaint for the locked look.
                    if (InvalidateOnce == 0)
                    {
                        InvalidateOnce++;
                        this.Invalidate();
                    }
                    // Assigning the static field here makes GetInstallPath return this path
                    // without reading the text box again.
                    InstallPath = textBoxInputPath.Text;
                    labelDefaultPath.Enabled = false;
                }
                else
                {
                    result = MessageBox.Show("必须安装U8后才可以安装订单中心服务端" + "\r\n" + "点击确定后安装将退出", "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (result == DialogResult.OK) 
                    {
                        // Application.Exit only asks the message loops to close and then returns,
                        // so the constructor carries on and calls setLabelSpace.
                        Application.Exit();
                    }
                }
                 // Setting textBoxInputPath.Text above has already raised TextChanged, which calls
                 // this method. This call repeats it for both branches, and on the empty path it
                 // returns early.
                 setLabelSpace();
            }
        }

        private void PathBrowser_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Both pens use the same grey, so the locked and unlocked branches below draw an
            // identical textbox border.
            Pen orangePen = new Pen(Color.FromArgb(204, 204, 204), 1);
            //判断鼠标是否进入浏览按钮
            if (isInBrowserButton)BrushBrowserButton = new SolidBrush(Color.FromArgb(234, 251, 209));
            else BrushBrowserButton = new SolidBrush(Color.FromArgb(243, 243, 243));
            //判断鼠标是否进入查询空间按钮
            if (isInDiskSpaceButton) BrushDiskSpaceButton = new SolidBrush(Color.FromArgb(234, 251, 209));
            else BrushDiskSpaceButton = new SolidBrush(Color.FromArgb(243, 243, 243));
            //读取textBox的矩形
            InputTextBoxRect = new Rectangle(textBoxInputPath.Location.X - 2, textBoxInputPath.Location.Y - 4, textBoxInputPath.Width + 2, textBoxInputPath.Height + 5);
            //写入浏览的矩形范围
            int WindowsWidth = this.Width;
            // With the designer layout (text box at X 117, Y 31, width 280), this rectangle is X
            // 407, Y 27, 70 by 21. The caption centre at X+Width+45 and Y+6 gives (442, 37), the
            // middle of that rectangle.
            BrowserButton = new Rectangle(textBoxInputPath.Location.X + textBoxInputPath.Width + 10, textBoxInputPath.Location.Y - 4, 70, 21);
            //写入查询空间按钮的范围
            DiskCaptionButton = new Rectangle(textBoxInputPath.Location.X + textBoxInputPath.Width + 10, textBoxInputPath.Location.Y + 27, 70, 21);
            
            SolidBrush BrushText = new SolidBrush(Color.Black);//黑色笔刷 
            Pen blackPen = new Pen(Color.FromArgb(204, 204, 204), 1);//定义灰色画笔  
            //判断是否能够浏览文件
            SolidBrush BrushBrowserButtonEnable = new SolidBrush(Color.FromArgb(243, 243, 243));
            // Despite its name, this grey brush is the one used for the caption when the path is
            // locked.
            SolidBrush BrushBrowserButtonNoEnable = new SolidBrush(Color.FromArgb(204, 204, 204));

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            //画 textbox矩形
            if (isEnableBrowserButton)
            {
                g.DrawRectangle(blackPen, InputTextBoxRect);
            }
            else
            {
                g.DrawRectangle(orangePen, InputTextBoxRect);//textbox矩形
            }
            //画 浏览框
            if (isEnableBrowserButton)
            {
                g.FillRectangle(BrushBrowserButtonEnable, BrowserButton);
            }
            else
            {
                g.FillRectangle(BrushBrowserButton, BrowserButton);
            }
            g.DrawRectangle(orangePen, BrowserButton);//矩形框
            if (isEnableBrowserButton)
            {
                // A locked path draws the caption in grey to signal that clicking does nothing.
                // Otherwise it is drawn in black, and the fill above reflects the hover state.
                g.DrawString("浏览", labelInstallPath.Font, BrushBrowserButtonNoEnable, textBoxInputPath.Location.X + textBoxInputPath.Width + 45, textBoxInputPath.Location.Y + 6, sf); //文字在矩形中心
            }
            else
            {
                g.DrawString("浏览", labelInstallPath.Font, BrushText, textBoxInputPath.Location.X + textBoxInputPath.Width + 45, textBoxInputPath.Location.Y + 6, sf); //文字在矩形中心
            }
              
        }

        private void PathBrowser_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标位置  
            System.Drawing.Point m = this.PointToClient(Control.MousePosition);
            // The browse rectangle is tested first. With the designer layout the two rectangles
            // span Y 27–48 and Y 58–79, so they never overlap. Every mouse move triggers a full
            // repaint.
            if (BrowserButton.Contains(m))
            {
                isInBrowserButton = true;//进入
                this.Invalidate();//使窗口失效,重新绘制  
            }
            else if (DiskCaptionButton.Contains(m))
            {
                isInDiskSpaceButton = true;//进入查询空间按钮
                this.Invalidate();//使窗口失效,重新绘制
            }
            else
            {
                isInBrowserButton = false;//离开
                isInDiskSpaceButton = false;
                this.Invalidate();//使窗口失效,重新绘制  
            }
        }
        //得到默认安装路径
        private string GetDefaultInstallPath()
        {
            // This local InstallPath hides the static field of the same name, so this method never
            // changes the shared path.
            string InstallPath = "";
            RegistryKey registerKey; 
            try
            {
                // Detect3264 picks the registry view. A result other than "32" or "64" skips both
                // lookups and falls back to Program Files.
                if(CheckEnv.Detect3264()=="32"){
                    registerKey = Microsoft.Win32.Registry.LocalMachine;
                    // OpenSubKey with writable set to true needs write access to the HKLM key. If
                    // the open or the read throws, the empty catch keeps InstallPath empty, which
                    // leads to the fallback path.
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\Selsaro\\WF\\V8.700\\Install\\CurrentInstPath", true);
                    if (registerKey != null)
                    {
                        // This reads the key's unnamed default value.
                        InstallPath = registerKey.GetValue("").ToString();
                        registerKey.Close();
                    }
                }
            }
            catch
            {
            }

            try
            {
                if(CheckEnv.Detect3264()=="64"){
                    registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\Wow6432Node\\Selsaro\\WF\\V8.700\\Install\\CurrentInstPath", true);
                    if (registerKey != null)
                    {
                        InstallPath = registerKey.GetValue("").ToString();
                        registerKey.Close();
                    }
                }
            }
            catch
            {
            }

            if (InstallPath != "")
            {
                if (!System.IO.Directory.Exists(InstallPath))
                {
                    // The directory from the registry is created when missing, so the caller gets
                    // a path that exists.
                    System.IO.Directory.CreateDirectory(InstallPath);
                }
                return InstallPath;
            }
            else
            {
                // The fallback is not created here. For example, with Program Files at "C:\Program
                // Files", it returns "C:\Program Files\DSDD".
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\DSDD";
            }           
        }

        //判断数据库是否安装
        [DllImport(
            "EnvCheckDLL.dll", EntryPoint = "JudgetIsSatisfyJianKongPinTaiEnvCheck",
        CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool JudgetIsSatisfyJianKongPinTaiEnvCheck();
        public bool IsSetUpSqlserver()
        {
            
            bool bret = false;
            // Calls the native export from EnvCheckDLL.dll. If that DLL or its entry point cannot
            // be loaded, the call throws and nothing here catches it.
            bret = PathBrowser.JudgetIsSatisfyJianKongPinTaiEnvCheck();
            return bret;
        }

        //判断u8服务端是否安装    U8DbServer    U8AppServer.net    U8WebServer    U8U8AppServer
        public bool IsU8Server()
        {
            bool bret = false;
            // The || operator short-circuits, so the checks stop at the first key found. The
            // result is true if any of the four Installed subkeys exists.
            if(IsU8DbServer()||IsU8AppServer()||IsU8WebServer()||IsU8U8AppServer()){
                bret = true;
            }
            return bret;
        }

        public bool IsU8DbServer(){
            // Only whether the key exists matters; no value is read. Any exception leaves bret
            // false.
            bool bret = false;
            try                    
            {                       
                if(CheckEnv.Detect3264()=="32"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\\\Selsaro\\\\WF\\\\V8.700\\\\Install\\\\Installed\\\\DBServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            

            try                    
            {                       
                // On 64-bit, the Wow6432Node path is the one that counts; the 32-bit block above
                // is skipped because Detect3264 returns one value.
                if(CheckEnv.Detect3264()=="64"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\Wow6432Node\\Selsaro\\WF\\V8.700\\Install\\Installed\\DBServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            
            return bret;
        }

        public bool IsU8AppServer()
        {
            bool bret = false;
            try                    
            {                       
                if(CheckEnv.Detect3264()=="32"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\\\Selsaro\\\\WF\\\\V8.700\\\\Install\\\\Installed\\\\AppServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            

            try                    
            {                       
                if(CheckEnv.Detect3264()=="64"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\Wow6432Node\\Selsaro\\WF\\V8.700\\Install\\Installed\\AppServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            
            return bret;
        }

        public bool IsU8WebServer()
        {
            bool bret = false;
            try                    
            {                       
                if(CheckEnv.Detect3264()=="32"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\\\Selsaro\\\\WF\\\\V8.700\\\\Install\\\\Installed\\\\WebServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            

            try                    
            {                       
                if(CheckEnv.Detect3264()=="64"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\Wow6432Node\\Selsaro\\WF\\V8.700\\Install\\Installed\\WebServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            
            return bret;
        }

        public bool IsU8U8AppServer()
        {
            bool bret = false;
            try                    
            {                       
                if(CheckEnv.Detect3264()=="32"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\\\Selsaro\\\\WF\\\\V8.700\\\\Install\\\\Installed\\\\U8AppServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            

            try                    
            {                       
                if(CheckEnv.Detect3264()=="64"){
                    RegistryKey registerKey = Microsoft.Win32.Registry.LocalMachine;
                    registerKey = registerKey.OpenSubKey("SOFTWARE\\Wow6432Node\\Selsaro\\WF\\V8.700\\Install\\Installed\\U8AppServer", true); 
                    if (registerKey != null)                        
                    {                            
                        bret = true; 
                    } 
                }                
            }                
            catch 
            {                
            }            
            return bret;
        }

        //获取安装路径
        public string GetInstallPath()
        {
            // An empty shared field is filled from the current text. Once it is set, a later edit
            // to the text box shows up here only after WndProc or a handler copies it again.
            if (PathBrowser.InstallPath.Equals(""))
            {
                PathBrowser.InstallPath = textBoxInputPath.Text;
            }
            return PathBrowser.InstallPath;
        }

        //判断安装类型
        public int GetInstallType()
        {
            // Defaults to 1, so if neither radio is checked the result is still 1. The client
            // check runs last, so if both were somehow checked, 3 would win.
            int setuptype = 1;
            if (radioButtonAllProduct.Checked)
            {
                m_checktypeAllprocuct = true;
                setuptype = 1;
            }
            if (radioButtonClient.Checked)
            {
                m_checktypeClientprocuct = true;
                setuptype = 3;
            }
            return setuptype;
        }

        public PathBrowser.SqlLoginInfor GetSqlLoginInformation()
        {
            PathBrowser.SqlLoginInfor sqlinfor = new PathBrowser.SqlLoginInfor();
            sqlinfor.sqldemo = textBoxDataDemo.Text;
            sqlinfor.sqlpassword = textBoxSaPassword.Text;
            sqlinfor.sqlpath = textBoxDataServerPath.Text;
            // CheckState is compared directly, so only a fully checked box turns on Windows
            // authentication.
            if (checkBoxWindwosCheck.CheckState == CheckState.Checked)
            {
                sqlinfor.sqlwindowscheck = true;
            }
            else
            {
                sqlinfor.sqlwindowscheck = false;
            }
            if (this.radioButtonAllProduct.Checked)
            {
                sqlinfor.setuptype = 1;
            }
            if (this.radioButtonClient.Checked)
            {
                sqlinfor.setuptype = 3;
            }
            // The connection string follows checkBoxWindwosCheck at the time of this call, so the
            // SA password is dropped when Windows authentication is on.
            sqlinfor.sqlconnectionstr = this.GetConnectString();
            // The install path is trimmed, but sqlpath above is taken as typed.
            sqlinfor.setuupathinstall = this.textBoxInputPath.Text.Trim();
            // Checked is also true when CheckState is Indeterminate, which the radio handlers set.
            // In that state SetupDataBase still comes out true.
            if (this.checkBoxSetupDataBase.Checked)
            {
                sqlinfor.SetupDataBase = true;
            }
            else
            {
                sqlinfor.SetupDataBase = false;
            }
            return sqlinfor;
        }

        //回复默认路径
        private void labelDefaultPath_Click(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged and so already calls setLabelSpace. The explicit
            // call below runs after the data path has also been updated.
            textBoxInputPath.Text = GetDefaultInstallPath();
            PathBrowser.InstallPath = textBoxInputPath.Text;
            textBoxDataServerPath.Text = textBoxInputPath.Text + "\\Data";
            
            setLabelSpace();
        }

        //鼠标进入 变成手型
        private void labelDefaultPath_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Hand;
        }

        //鼠标退出 变成箭头形
        private void labelDefaultPath_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        //通过浏览按钮选择文件路径
        private void PathBrowser_MouseClick(object sender, MouseEventArgs e)
        {
            // Only an unlocked path opens the dialog. A cancelled dialog leaves the path and both
            // text boxes unchanged.
            if (!isEnableBrowserButton)
            {
                FolderBrowserDialog folderselect = new FolderBrowserDialog();
                DialogResult result = folderselect.ShowDialog();
                if (result == DialogResult.OK)
                {
                    textBoxInputPath.Text = folderselect.SelectedPath;
                    labelSpace.Text = "";
                    // The data directory is rebuilt from the new install path each time, so any
                    // data path entered earlier is overwritten.
                    textBoxDataServerPath.Text = textBoxInputPath.Text.Trim()+"\\Data";
                    PathBrowser.InstallPath = textBoxInputPath.Text;
                    setLabelSpace();
                }
            }
        }
       
        //取得磁盘情况
        public bool getDiskExists()
        {
            return isDiskExists;
        }
        
        protected override void WndProc(ref Message m)
        {
            // This runs for every window message, so the shared path and isDiskExists stay in step
            // with the text box and the last setLabelSpace result.
            PathBrowser.InstallPath = textBoxInputPath.Text;
            // 60 is compared against diskSpace, which is free GiB times 1024. For example, 0.1 GiB
            // gives 102.4 and sets true, while 0.05 GiB rounds to 0.1 in setLabelSpace and also
            // passes.
            if (diskSpace <= 60)
                isDiskExists = false;
            else
                isDiskExists = true; 
            base.WndProc(ref m); 
        }

        //提示磁盘空间是否足够
        public void setLabelSpace()
        {
            double DiskFreeSpace = 0;//当前磁盘空余量
            // diskSpace is reset first, so every early return below leaves it at 0 and WndProc
            // then sets isDiskExists to false.
            diskSpace = 0;
            string path = "";
            string DriveName = "";
            path = textBoxInputPath.Text;
            try
            {
                // The path's root, for example "D:\" (or "/" on Linux), is compared with
                // DriveInfo.Name. A path with no root gives "", and the method then returns with
                // diskSpace at 0.
                DriveName = Path.GetPathRoot(path);//截取当前路径的盘符  
            }
            catch (Exception)
            {
                return;
            }
            // A rootless path such as "Install" gives "". A drive-relative path such as
            // "C:Install" gives "C:", which matches no drive name ("C:\"), so the label shows 0.
            if (DriveName.Equals(""))
            {
                return;
            }

            DriveInfo[] drivers = System.IO.DriveInfo.GetDrives();//取得全部盘符 
            foreach (DriveInfo p in drivers)
            {
                string d_vs = p.DriveType.ToString();
                // Only a fixed drive whose name matches the path root counts. Removable, network
                // and CD drives leave DiskFreeSpace at 0.
                if (p.Name.Equals(DriveName, StringComparison.OrdinalIgnoreCase) && p.DriveType.ToString().Equals("FIXED", StringComparison.OrdinalIgnoreCase))
                {
                    // 1073741824 bytes is one GiB. For example, 2061584302 free bytes give 1.92,
                    // rounded to 1.9.
                    DiskFreeSpace = p.AvailableFreeSpace * 1.0 / 1073741824;
                    DiskFreeSpace = Math.Round(DiskFreeSpace, 1);//保留小数
                   
                }
                 // These two lines sit inside the loop but outside the match test. They are
                 // rewritten on every pass with the value kept from the match, or 0 if none
                 // matched. If the drive list is empty, the label keeps its old text. For example,
                 // 1.9 GiB gives diskSpace 1945.6.
                 labelSpace.Text = "所需空间:88M(可用空间:" + DiskFreeSpace.ToString() + "G)";
                 diskSpace = DiskFreeSpace * 1024;
            }
            
        }
        
        //监控路径中文本
        private void textBoxInputPath_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke and on programmatic Text changes, so the free-space figure
            // follows the path as it is typed.
            setLabelSpace();
        }

        private void buttonGetDataPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderChoicePath = new FolderBrowserDialog();
            // The dialog result is ignored. A new dialog that is cancelled leaves SelectedPath
            // empty, which keeps the old data path below.
            folderChoicePath.ShowDialog();
            string oldpath = textBoxDataServerPath.Text;
            if (folderChoicePath.SelectedPath.ToString() == "")
            {
                textBoxDataServerPath.Text = oldpath;
            }
            else
            {
                textBoxDataServerPath.Text = folderChoicePath.SelectedPath.ToString();
            }
            // The warning applies only to SQL authentication in server mode. It fires when the
            // instance or the SA password is empty, and the answer does not change anything.
            if (((textBoxDataDemo.Text == "" || textBoxSaPassword.Text == "")&&(!radioButtonClient.Checked))&& (!checkBoxWindwosCheck.Checked))
            {
                DialogResult result = MessageBox.Show("SA口令和密码不能为空！", "电商订单中心", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {

                }
                else
                {

                }
            }
        }

        private void radioButtonAllProduct_CheckedChanged(object sender, EventArgs e)
        {
           // The native check runs on every change, both when this radio becomes checked and when
           // it becomes unchecked.
           bool isSQLEevironment = PathBrowser.JudgetIsSatisfyJianKongPinTaiEnvCheck();
                    if (isSQLEevironment==false)
                    {
                        //如果没有安装数据库环境 
                        this.labelSqlNoInstall.Text = "检测当前环境没有安装数据库SQLSERVER" + Environment.NewLine + "本次安装无法安装数据库" + Environment.NewLine + "只安装服务和客户端";
                        // Without SQL Server, the login panel is hidden and the setup checkbox is
                        // shown but disabled, leaving the explanatory label visible instead.
                        this.panelSAcheck.Visible = false;
                        this.checkBoxSetupDataBase.Visible = true;
                        this.labelSqlNoInstall.Visible = true;
                        this.paneldataserverinfo.Visible = true;
                this.checkBoxSetupDataBase.Enabled = false;
            }
                    else
                    {                        
                        this.panelSAcheck.Visible = true;
                        this.checkBoxSetupDataBase.Enabled = true;
                        if (this.radioButtonAllProduct.Checked == true)
                        {
                            this.labelSqlNoInstall.Text = "已经选择了全产品安装模式，需要选择安装数据库";
                        }
                        
                        //如果安装数据库
                        if (this.radioButtonAllProduct.Checked == true)
                        {
                            // All-product mode forces the database install on. When this radio is
                            // being unchecked, Indeterminate is used instead, and Checked still
                            // reads true in that state.
                            this.checkBoxSetupDataBase.CheckState = CheckState.Checked;
                            this.paneldataserverinfo.Visible = true;
                        }
                        else
                        {
                            this.checkBoxSetupDataBase.CheckState = CheckState.Indeterminate;
                        }
                    }
        }

        private void radioButtonServer_CheckedChanged(object sender, EventArgs e)
        {
            bool isSQLEevironment = PathBrowser.JudgetIsSatisfyJianKongPinTaiEnvCheck();
            if (isSQLEevironment==false)
            {
                //如果没有安装数据库环境 
                this.labelSqlNoInstall.Text = "检测当前环境没有安装数据库SQLSERVER" + Environment.NewLine + "本次安装无法安装数据库" + Environment.NewLine + "只安装服务和客户端";
                this.panelSAcheck.Visible = false;
                this.checkBoxSetupDataBase.Visible = true;
                this.paneldataserverinfo.Visible = true;
                this.labelSqlNoInstall.Visible = true;
                this.checkBoxSetupDataBase.Enabled = false;
            }
            else
            {
                this.panelSAcheck.Visible = true;
                this.checkBoxSetupDataBase.Enabled = true;
                if (this.radioButtonAllProduct.Checked == true)
                {
                    this.labelSqlNoInstall.Text = "已经选择了全产品安装模式，需要选择安装数据库";
                }
                //如果安装数据库
                if (this.radioButtonAllProduct.Checked == true)
                {
                    this.checkBoxSetupDataBase.CheckState = CheckState.Checked;
                    this.paneldataserverinfo.Visible = true;
                }
                else
                {
                    this.checkBoxSetupDataBase.CheckState = CheckState.Indeterminate;
                }
            }
        }

        private void radioButtonClient_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonClient.Checked == true)
            {
                    // Client mode hides the whole database area. Indeterminate keeps Checked true,
                    // so GetSqlLoginInformation still reports SetupDataBase as true.
                    checkBoxSetupDataBase.CheckState = CheckState.Indeterminate;
                paneldataserverinfo.Visible = false;
            }
            else
            {
                // Switching away from client restores a fully checked box. Panel visibility is
                // left to the all-product handler.
                checkBoxSetupDataBase.CheckState = CheckState.Checked;
            }
        
        }

        public static bool TestConnection(string connstring, ref string sMsg)
        {
            // Only SqlException is caught. Any other exception from setting the string or opening
            // the connection reaches the caller, and the finally block still runs.
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
            try
            {
                conn.ConnectionString = connstring;
                conn.Open();
                // Success means only that Open completed. The finally block then closes the
                // connection before the method returns.
                return true;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                sMsg = ex.Message;
                return false;
            }
            finally
            {
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }

        public string GetConnectString()
        {
            string connstring = string.Empty;
            if (checkBoxWindwosCheck.Checked)
            {
                // master is the initial catalog because CreateDB drops and restores UFMonitor,
                // which cannot be done while connected to it.
                connstring = "data source=" + textBoxDataDemo.Text.Trim() + ";Current Language=Simplified Chinese;integrated security=SSPI;initial catalog=master";
            }
            else
            {
                // The password is wrapped in double quotes and each inner quote is doubled,
                // following the connection-string escaping rule. For example, ab"c becomes
                // "ab""c". A semicolon in the password then stays part of the value.
                connstring = "data source=" + textBoxDataDemo.Text.Trim() + ";Current Language=Simplified Chinese;user id=SA;password=\"" + textBoxSaPassword.Text.Trim().Replace("\"", "\"\"") + "\";initial catalog=master";
            }
            return connstring;
        }
        public bool CreateDB(string connString, PathBrowser.SqlLoginInfor m_sqlinfos, ref string sMsg)
        {
            string sSql = "";
            SqlCommand sc=null;
            SqlConnection sktconn=null;
            // The backup is looked for under the install path and the files are placed in sqlpath.
            // For example, "D:\DSDD" and "D:\DSDD\Data" give "D:\DSDD\BAK\UFMonitor.bak" and
            // "D:\DSDD\Data\UFMonitor.mdf".
            String sBakpathInstall = m_sqlinfos.setuupathinstall;
            string sDataPath = m_sqlinfos.sqlpath;
            if (!sBakpathInstall.EndsWith("\\"))
            {
                sBakpathInstall += "\\";
            }
            sBakpathInstall += "BAK\\";
            if (!sDataPath.EndsWith("\\"))
            {
                sDataPath += "\\";
            }
            // Both file checks run before any connection is opened. On failure they show a message
            // box and return false without setting sMsg.
            if (!File.Exists(sBakpathInstall + "UFMonitor.bak"))
            {
                MessageBox.Show("在路径下"+sBakpathInstall+Environment.NewLine+"不存在电商订单中心的数据UFMonitor.bak", "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Error); 
                return false;
            }
            if (!Directory.Exists(sDataPath))
            {
                MessageBox.Show("找不到数据库存放路径" + sDataPath, "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                sktconn = new System.Data.SqlClient.SqlConnection();
                sktconn.ConnectionString = connString;
                sktconn.Open();
                sc = sktconn.CreateCommand();
                //设置超时时间（2小时）
                sc.CommandTimeout = 7200;//1小时=3600秒
                // SINGLE_USER WITH ROLLBACK IMMEDIATE rolls back and disconnects other sessions.
                // Without it, DROP DATABASE fails while the database is in use. The IF DB_ID
                // guards make both steps no-ops on a fresh server.
                sSql = "IF DB_ID('UFMonitor') IS NOT NULL ALTER DATABASE [UFMonitor]  SET SINGLE_USER WITH ROLLBACK IMMEDIATE ";
                sc.CommandText = sSql;
                sc.ExecuteNonQuery();
                sSql = "IF DB_ID('UFMonitor') IS NOT NULL DROP DATABASE [UFMonitor]";
                sc.CommandText = sSql;
                sc.ExecuteNonQuery();
                // FILE = 1 restores the first backup set in the file. The MOVE clauses name the
                // logical files UFMonitor and UFMonitor_log, which must match those stored in the
                // backup, and place them in the data path.
                sSql = "RESTORE DATABASE [UFMonitor] FROM DISK = @bakFile  WITH FILE = 1,RECOVERY, REPLACE,";
                sSql += "Move 'UFMonitor' TO @mdfFile,";
                sSql += "Move 'UFMonitor_log' TO @ldfFile";
                // The file paths are passed as parameters, so quotes in a path cannot break the
                // T-SQL text.
                sc.Parameters.AddWithValue("@bakFile", sBakpathInstall + "UFMonitor.bak");
                sc.Parameters.AddWithValue("@mdfFile", sDataPath + "UFMonitor.mdf");
                sc.Parameters.AddWithValue("@ldfFile", sDataPath + "UFMonitor.ldf");
                sc.CommandText = sSql;
                sc.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                sMsg = ex.Message;
                return false;
            }
            finally
            {
                // If the connection failed before sc was created, sc.Dispose throws and the empty
                // catch swallows it. Because of that, the Close call is also skipped.
                try
                {
                    sc.Dispose();
                    sktconn.Close();
                }
                catch
                {
                }
            }
        }
                
        private void buttonTest_Click(object sender, EventArgs e)
        {
            
            // Only the instance name is required here. An empty SA password is still sent when
            // Windows authentication is off.
            if (textBoxDataDemo.Text.Trim() == "")
            {
                MessageBox.Show("数据库实例不能为空", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string connstring = this.GetConnectString();
            string sMsg = "";
            if (PathBrowser.TestConnection(connstring, ref sMsg))
            {
                MessageBox.Show("连接成功", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                MessageBox.Show("连接不成功" + "\n" + sMsg, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        

        //用Windows验证
        private void checkBoxWindwosCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxWindwosCheck.Checked)
            {
                // Only visibility changes, and the typed password is kept. GetConnectString
                // ignores it while Windows authentication is checked.
                this.textBoxSaPassword.Visible = false;
                this.labelsacode.Visible = false;
            }
            else
            {
                this.textBoxSaPassword.Visible = true;
                this.labelsacode.Visible = true;
            }
        }

        private void checkBoxSetupDataBase_CheckedChanged(object sender, EventArgs e)
        {
            // The label text changes only in all-product mode. The SA panel follows the box in
            // every mode, and Indeterminate counts as checked.
            if (this.checkBoxSetupDataBase.Checked == true)
            {
                if (this.radioButtonAllProduct.Checked == true)
                {
                    this.labelSqlNoInstall.Text = "已经选择了全产品安装模式，需要选择安装数据库";
                }
                this.panelSAcheck.Visible = true;
            }
            else
            {
                this.panelSAcheck.Visible = false;
                if (this.radioButtonAllProduct.Checked == true)
                {
                    this.labelSqlNoInstall.Text = "你选择了全产品安装模式，但没有选择安装数据库";
                }
            }
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }
        
        
       

    }
}
