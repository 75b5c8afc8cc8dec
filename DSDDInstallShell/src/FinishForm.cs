/*
 * Final page with a completion label and a restart check box. IsRestartWinswosSystem only reports
 * the check box state. ShutDownWindows and FinishInstall each create a new EnviromentCheck and run
 * its restart or IIS start command.
 */
using System;
using System.Windows.Forms;

namespace DSDDInstallShell
{
    public class FinishForm : Form
    {
        private Label labelFinish;
        private CheckBox checkBoxRestart;

        public FinishForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelFinish = new System.Windows.Forms.Label();
            this.checkBoxRestart = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelFinish
            // 
            this.labelFinish.AutoSize = true;
            this.labelFinish.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelFinish.Location = new System.Drawing.Point(35, 60);
            this.labelFinish.Name = "labelFinish";
            this.labelFinish.Text = "电商订单中心安装完成";
            // 
            // checkBoxRestart
            // 
            this.checkBoxRestart.AutoSize = true;
            this.checkBoxRestart.Location = new System.Drawing.Point(35, 110);
            this.checkBoxRestart.Name = "checkBoxRestart";
            this.checkBoxRestart.Text = "立即重启计算机";
            // 
            // FinishForm
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(524, 237);
            this.ForeColor = System.Drawing.Color.Black;
            this.Controls.Add(this.checkBoxRestart);
            this.Controls.Add(this.labelFinish);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FinishForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// 用户勾选了“立即重启计算机”时需要重启
        /// </summary>
        public bool IsRestartWinswosSystem(PathBrowser.SqlLoginInfor sqlinfos)
        {
            return this.checkBoxRestart.Checked;
        }

        /// <summary>
        /// 不重启时正常结束：启动IIS，让新装的服务端站点生效
        /// </summary>
        public void FinishInstall()
        {
            new EnviromentCheck().StartIIS();
        }

        public void ShutDownWindows()
        {
            new EnviromentCheck().ShutdownMachine();
        }
    }
}
