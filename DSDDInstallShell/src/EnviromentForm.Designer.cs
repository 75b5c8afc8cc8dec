namespace DSDDInstallShell
{
    partial class EnviromentForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        this.labelNotice = new System.Windows.Forms.Label();
        this.labelEnviroment = new System.Windows.Forms.Label();
        this.pictureBoxNetFrameWork = new System.Windows.Forms.PictureBox();
        this.pictureBoxInstallDSDD = new System.Windows.Forms.PictureBox();
        this.linkLabelNetFrameWork = new System.Windows.Forms.LinkLabel();
        this.linkLabelInstallPath = new System.Windows.Forms.LinkLabel();
        this.progressBarUninstall = new System.Windows.Forms.ProgressBar();
        this.labelHideProgressBar = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNetFrameWork)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInstallDSDD)).BeginInit();
        this.SuspendLayout();
        // 
        // labelNotice
        // 
        this.labelNotice.AutoSize = true;
        this.labelNotice.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.labelNotice.ForeColor = System.Drawing.Color.Black;
        this.labelNotice.Location = new System.Drawing.Point(35, 9);
        this.labelNotice.Name = "labelNotice";
        this.labelNotice.Size = new System.Drawing.Size(65, 20);
        this.labelNotice.TabIndex = 0;
        this.labelNotice.Text = "环境检测";
        // 
        // labelEnviroment
        // 
        this.labelEnviroment.BackColor = System.Drawing.Color.White;
        this.labelEnviroment.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.labelEnviroment.ForeColor = System.Drawing.Color.Black;
        this.labelEnviroment.Location = new System.Drawing.Point(35, 29);
        this.labelEnviroment.Name = "labelEnviroment";
        this.labelEnviroment.Size = new System.Drawing.Size(450, 156);
        this.labelEnviroment.TabIndex = 1;
        this.labelEnviroment.Text = "\r\n .NET Framework4.5.2\r\n   \r\n 检测旧版电商订单中心";
        this.labelEnviroment.Click += new System.EventHandler(this.labelEnviroment_Click);
        // 
        // pictureBoxNetFrameWork
        // 
        this.pictureBoxNetFrameWork.BackColor = System.Drawing.Color.Transparent;
        this.pictureBoxNetFrameWork.Location = new System.Drawing.Point(411, 51);
        this.pictureBoxNetFrameWork.Name = "pictureBoxNetFrameWork";
        this.pictureBoxNetFrameWork.Size = new System.Drawing.Size(18, 19);
        this.pictureBoxNetFrameWork.TabIndex = 2;
        this.pictureBoxNetFrameWork.TabStop = false;
        // 
        // pictureBoxInstallDSDD
        // 
        this.pictureBoxInstallDSDD.BackColor = System.Drawing.Color.Transparent;
        this.pictureBoxInstallDSDD.Location = new System.Drawing.Point(411, 94);
        this.pictureBoxInstallDSDD.Name = "pictureBoxInstallDSDD";
        this.pictureBoxInstallDSDD.Size = new System.Drawing.Size(18, 19);
        this.pictureBoxInstallDSDD.TabIndex = 3;
        this.pictureBoxInstallDSDD.TabStop = false;
        // 
        // linkLabelNetFrameWork
        // 
        this.linkLabelNetFrameWork.BackColor = System.Drawing.Color.Transparent;
        this.linkLabelNetFrameWork.Cursor = System.Windows.Forms.Cursors.Hand;
        this.linkLabelNetFrameWork.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.linkLabelNetFrameWork.Location = new System.Drawing.Point(438, 51);
        this.linkLabelNetFrameWork.Name = "linkLabelNetFrameWork";
        this.linkLabelNetFrameWork.Size = new System.Drawing.Size(37, 19);
        this.linkLabelNetFrameWork.TabIndex = 4;
        this.linkLabelNetFrameWork.TabStop = true;
        this.linkLabelNetFrameWork.Text = "详情";
        this.linkLabelNetFrameWork.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.linkLabelNetFrameWork.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNetFrameWork_LinkClicked);
        // 
        // linkLabelInstallPath
        // 
        this.linkLabelInstallPath.BackColor = System.Drawing.Color.Transparent;
        this.linkLabelInstallPath.Cursor = System.Windows.Forms.Cursors.Hand;
        this.linkLabelInstallPath.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        this.linkLabelInstallPath.Location = new System.Drawing.Point(438, 93);
        this.linkLabelInstallPath.Name = "linkLabelInstallPath";
        this.linkLabelInstallPath.Size = new System.Drawing.Size(37, 20);
        this.linkLabelInstallPath.TabIndex = 5;
        this.linkLabelInstallPath.TabStop = true;
        this.linkLabelInstallPath.Text = "卸载";
        this.linkLabelInstallPath.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.linkLabelInstallPath.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelInstallPath_LinkClicked);
        // 
        // progressBarUninstall
        // 
        this.progressBarUninstall.ForeColor = System.Drawing.Color.LimeGreen;
        this.progressBarUninstall.Location = new System.Drawing.Point(35, 201);
        this.progressBarUninstall.Maximum = 1000;
        this.progressBarUninstall.Name = "progressBarUninstall";
        this.progressBarUninstall.Size = new System.Drawing.Size(299, 18);
        this.progressBarUninstall.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
        this.progressBarUninstall.TabIndex = 6;
        // 
        // labelHideProgressBar
        // 
        this.labelHideProgressBar.Location = new System.Drawing.Point(22, 201);
        this.labelHideProgressBar.Name = "labelHideProgressBar";
        this.labelHideProgressBar.Size = new System.Drawing.Size(312, 23);
        this.labelHideProgressBar.TabIndex = 7;
        // 
        // EnviromentForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(524, 237);
        this.Controls.Add(this.labelHideProgressBar);
        this.Controls.Add(this.progressBarUninstall);
        this.Controls.Add(this.linkLabelInstallPath);
        this.Controls.Add(this.linkLabelNetFrameWork);
        this.Controls.Add(this.pictureBoxInstallDSDD);
        this.Controls.Add(this.pictureBoxNetFrameWork);
        this.Controls.Add(this.labelEnviroment);
        this.Controls.Add(this.labelNotice);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Name = "EnviromentForm";
        this.Text = "EnviromentForm";
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.EnviromentForm_Paint);
        this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.EnviromentForm_MouseClick);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.EnviromentForm_MouseMove);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNetFrameWork)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInstallDSDD)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelNotice;
        private System.Windows.Forms.Label labelEnviroment;
        private System.Windows.Forms.PictureBox pictureBoxNetFrameWork;
        private System.Windows.Forms.PictureBox pictureBoxInstallDSDD;
        private System.Windows.Forms.LinkLabel linkLabelNetFrameWork;
        private System.Windows.Forms.LinkLabel linkLabelInstallPath;
        private System.Windows.Forms.ProgressBar progressBarUninstall;
        private System.Windows.Forms.Label labelHideProgressBar;
    }
}
