/*
 * Runs a borderless installer wizard. A single host form swaps page forms into panelMiddle through
 * AddSubFormInMainForm and paints its own Previous, Next and Cancel buttons along the bottom.
 * Paint builds the button rectangles and picks their colours from page, hover and gating flags,
 * and MouseClick hit-tests those same rectangles to move between pages. The WndProc override reads
 * state from the environment, path and install pages on each window message. A one-second timer
 * keeps such messages coming by invalidating the form. The top banner panel drags the window, and
 * two picture boxes minimize it or close it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Principal;




namespace DSDDInstallShell
{
    public class DSDDMainForm : Form
    {
        private Panel panelTopImage;
        private CheckBox checkBoxAgree;
        private Panel panelMiddle;
        private System.Windows.Forms.Timer timerInvalidate;
        private PictureBox pictureBoxMin;
        private PictureBox pictureBoxClose;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Drag state for the banner: down is true between a left MouseDown and the next MouseUp on
        /// panelTopImage, and starX/starY hold the press point in panel coordinates.
        /// </summary>
        private bool down = false;
        private int starX;
        private int starY;
        /// <summary>
        /// Top-left of the leftmost button slot; every button rectangle and label centre in Paint
        /// is an offset from this point.
        /// </summary>
        private Point ptClient;


        private int btWidth = 70;
        private int btHeight = 25;

        /// <summary>
        /// Button captions. Paint sets btRight to "完成" once the install result is known, and the
        /// click handlers compare btMiddle and btRight against these literal strings to decide what
        /// a click means.
        /// </summary>
        private string btRight = "取消";
        private string btMiddle = "下一步";
        private string btLeft = "上一步";
        /// <summary>
        /// Rebuilt on every Paint and read by MouseClick and MouseMove. Until the first paint they
        /// are empty rectangles, which contain no point.
        /// </summary>
        Rectangle btRectRight;
        Rectangle btRectMiddle;
        Rectangle btRectLeft;
        SolidBrush btLeftBrush;
        Pen penLeftButton;
        SolidBrush btMiddleBrush;
        Pen penMiddleButton;
        SolidBrush btRightBrush;
        Pen penRightButton;
        Rectangle rectClose;
        Rectangle rectMin;
        SolidBrush solidBrushClose;
        SolidBrush solidBrushMin;

        /// <summary>
        /// isShowLeft decides whether the Previous button is drawn and hit-tested at all. The isIn*
        /// flags record hover, and isCancelAgreement mirrors an unticked agreement box.
        /// </summary>
        bool isShowLeft = false;
        bool isInLeftButton = false;
        bool isInMiddleButton = false;
        bool isInRightButton = false;
        bool isCancelAgreement = false;
        bool isInCloseButton = false;
        bool isInMinButton = false;
        /// <summary>
        /// Page flags. AddSubFormInMainForm sets the flag of the page it shows but clears none of
        /// them. The click handler clears the flag of the page being left.
        /// </summary>
        bool isFirstFormShow = false;
        bool isSecondFormShow = false;
        bool isThirdFormShow = false;
        bool isDefaultButton = false;

        /// <summary>
        /// isFirstIn is true while the agreement page is current, so the environment result does
        /// not block Next there.
        /// </summary>
        bool isEnvChecked = false;
        bool isFirstIn = true;
        bool isFouthFormShow = false;
        /// <summary>
        /// Install result: 1 means success and 0 means failure. The starting value 100 matches
        /// neither, so the finish and error branches stay idle until WndProc assigns one.
        /// </summary>
        int isFinished = 100;
        bool isFiveFormShow = false;
        bool isSixFormShow = false;
        /// <summary>
        /// Copied from ThirdForm.getDiskExists() in WndProc once the path page exists; while it is
        /// false, Next is greyed.
        /// </summary>
        bool isDiskExists = true;

        /// <summary>
        /// One-shot counters used by WndProc, so the repaint after the environment check and the
        /// switch to the finish or error page each happen once rather than on every message.
        /// </summary>
        int count = 0;
        int finish = 0;

        /// <summary>
        /// Each field holds the most recent instance created by AddSubFormInMainForm; revisiting a
        /// page replaces it with a new instance.
        /// </summary>
        AgreementForm FirstForm;
        PathBrowser ThirdForm;
        EnviromentForm SecondForm;
        InstallForm FouthForm;
        FinishForm FiveForm;
        ErrorForm SixForm;
        EnviromentCheck EnvCheck;
        /// <summary>
        /// Native export from EnvCheckDLL.dll with ANSI string marshalling and last-error capture.
        /// The DLL must be found on the process search path when first called, or a
        /// DllNotFoundException is raised.
        /// </summary>
        [DllImport("EnvCheckDLL.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern bool JudgetIsSatisfyJianKongPinTaiEnvCheck();

        /// <summary>
        /// Static, so GETSqlLoginInfor can hand it out without a form instance; the Finish click
        /// passes it to FiveForm.
        /// </summary>
        static PathBrowser.SqlLoginInfor  m_sqlinfos;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components owned by the designer container, which holds the timer, are
            // disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DSDDMainForm));
            this.checkBoxAgree = new System.Windows.Forms.CheckBox();
            this.panelMiddle = new System.Windows.Forms.Panel();
            this.timerInvalidate = new System.Windows.Forms.Timer(this.components);
            this.panelTopImage = new System.Windows.Forms.Panel();
            this.pictureBoxMin = new System.Windows.Forms.PictureBox();
            this.pictureBoxClose = new System.Windows.Forms.PictureBox();
            this.panelTopImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxAgree
            // 
            this.checkBoxAgree.AutoSize = true;
            this.checkBoxAgree.Checked = true;
            this.checkBoxAgree.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAgree.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.checkBoxAgree.ForeColor = System.Drawing.Color.Gray;
            this.checkBoxAgree.Location = new System.Drawing.Point(23, 367);
            this.checkBoxAgree.Name = "checkBoxAgree";
            this.checkBoxAgree.Size = new System.Drawing.Size(126, 24);
            this.checkBoxAgree.TabIndex = 5;
            this.checkBoxAgree.Text = "我已阅读并同意";
            this.checkBoxAgree.UseVisualStyleBackColor = true;
            this.checkBoxAgree.CheckedChanged += new System.EventHandler(this.checkBoxAgree_CheckedChanged);
            // 
            // panelMiddle
            // 
            this.panelMiddle.BackColor = System.Drawing.Color.White;
            this.panelMiddle.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.panelMiddle.Location = new System.Drawing.Point(6, 98);
            this.panelMiddle.Name = "panelMiddle";
            this.panelMiddle.Size = new System.Drawing.Size(530, 237);
            this.panelMiddle.TabIndex = 6;
            // 
            // timerInvalidate
            // 
            this.timerInvalidate.Tick += new System.EventHandler(this.timerInvalidate_Tick);
            // 
            // panelTopImage
            // 
            this.panelTopImage.BackgroundImage = global::DSDDInstallShell.Properties.Resources.setup_banner1;
            this.panelTopImage.Controls.Add(this.pictureBoxMin);
            this.panelTopImage.Controls.Add(this.pictureBoxClose);
            this.panelTopImage.Location = new System.Drawing.Point(-2, -1);
            this.panelTopImage.Name = "panelTopImage";
            this.panelTopImage.Size = new System.Drawing.Size(544, 89);
            this.panelTopImage.TabIndex = 0;
            this.panelTopImage.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTopImage_Paint);
            this.panelTopImage.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelTop_MouseDown);
            this.panelTopImage.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelTop_MosuseMove);
            this.panelTopImage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTop_MosuseUp);
            // 
            // pictureBoxMin
            // 
            this.pictureBoxMin.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxMin.BackgroundImage = global::DSDDInstallShell.Properties.Resources.min_green;
            this.pictureBoxMin.Location = new System.Drawing.Point(478, 1);
            this.pictureBoxMin.Name = "pictureBoxMin";
            this.pictureBoxMin.Size = new System.Drawing.Size(27, 22);
            this.pictureBoxMin.TabIndex = 2;
            this.pictureBoxMin.TabStop = false;
            this.pictureBoxMin.Click += new System.EventHandler(this.pictureBoxClose_Click);
            this.pictureBoxMin.MouseEnter += new System.EventHandler(this.pictureBoxClose_MouseEnter);
            this.pictureBoxMin.MouseLeave += new System.EventHandler(this.pictureBoxClose_MouseLeave);
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxClose.BackgroundImage = global::DSDDInstallShell.Properties.Resources.close_green;
            this.pictureBoxClose.Location = new System.Drawing.Point(511, 1);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new System.Drawing.Size(27, 22);
            this.pictureBoxClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxClose.TabIndex = 1;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Click += new System.EventHandler(this.pictureBoxClose_Click);
            this.pictureBoxClose.MouseEnter += new System.EventHandler(this.pictureBoxClose_MouseEnter);
            this.pictureBoxClose.MouseLeave += new System.EventHandler(this.pictureBoxClose_MouseLeave);
            // 
            // DSDDMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(542, 400);
            this.Controls.Add(this.panelMiddle);
            this.Controls.Add(this.checkBoxAgree);
            this.Controls.Add(this.panelTopImage);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DSDDMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "电商订单中心";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DSDDMainForm_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DSDDMainForm_MouseClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DSDDMainForm_MouseMove);
            this.panelTopImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public DSDDMainForm()
        {
            InitializeComponent();

            // Width and Height are only valid after InitializeComponent sets ClientSize. With the
            // designed 542x400 size this gives (282, 365).
            ptClient = new Point(this.Width - 260, this.Height - 35);
            AddSubFormInMainForm("FIRST");
            EnvCheck = new EnviromentCheck();
            // Start enables the timer, so the first Tick comes about 1000 ms after construction.
            timerInvalidate.Enabled = false;
            timerInvalidate.Interval = 1000; //把间隔设为1000毫秒。  
            timerInvalidate.Start();
        }

        private void panelTop_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Records the press point relative to the panel. Because the panel moves with the
                // form, this offset stays constant while dragging.
                down = true;
                starX = e.X;
                starY = e.Y;
            }
        }

        private void panelTop_MosuseUp(object sender, MouseEventArgs e)
        {
            down = false;
        }

        private void panelTop_MosuseMove(object sender, MouseEventArgs e)
        {
            if (down)
            {
                // Moves the form by the cursor's offset from the press point. For example, a press
                // at (100, 40) followed by a move event at (110, 45) shifts the form 10 right and
                // 5 down.
                this.Location = new Point(this.Location.X + e.X - starX, this.Location.Y + e.Y - starY);
            }
        }

        /// <summary>
        /// Draws the border, a separator line and the three buttons. Button colours come from the
        /// flags: green for hover or a default button, grey for idle or disabled. Once isFinished
        /// becomes 0 or 1, the right caption is switched to "完成" here and stays that way.
        /// </summary>
        private void DSDDMainForm_Paint(object sender, PaintEventArgs e)
        {
            //使用边界矩形的大小，创建renTemp对象，确定重绘区域
            Rectangle recTemp = this.ClientRectangle;

            //创建画布
            System.Drawing.Graphics gra = e.Graphics;

            //创建画笔
            Pen penTemp = new Pen(Color.FromArgb(204, 204, 204), 2);
            Pen penLine = new Pen(Color.FromArgb(204, 204, 204), 1);
            SolidBrush txtBrushEnable = new SolidBrush(Color.Black);
            SolidBrush txtBrushDisable = new SolidBrush(Color.FromArgb(204, 204, 204));


            //创建StringFormat类实例
            StringFormat myformat = new StringFormat();
            myformat.LineAlignment = StringAlignment.Center; //设置垂直对齐方式为居中对齐
            myformat.Alignment = StringAlignment.Center; //设置水平对齐方式为居中对齐


            // Only one hover branch runs. When the left or right button is hovered, the brushes of
            // the other buttons keep the values from the previous paint.
            if (isInLeftButton)
            {
                penLeftButton = new Pen(Color.FromArgb(156, 210, 63), 1);
                btLeftBrush = new SolidBrush(Color.FromArgb(234, 251, 209));
            }
            else if (isInRightButton)
            {
                penRightButton = new Pen(Color.FromArgb(156, 210, 63), 1);
                btRightBrush = new SolidBrush(Color.FromArgb(234, 251, 209));
            }
            else
            {
                penLeftButton = new Pen(Color.FromArgb(204, 204, 204), 1);
                btLeftBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
                penMiddleButton = new Pen(Color.FromArgb(204, 204, 204), 1);
                btMiddleBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
                penRightButton = new Pen(Color.FromArgb(204, 204, 204), 1);
                btRightBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
            }


            // The middle hover is applied separately, so isDefaultButton can keep it green while
            // another button is hovered.
            if (isInMiddleButton)
            {
                penMiddleButton = new Pen(Color.FromArgb(156, 210, 63), 1);
                btMiddleBrush = new SolidBrush(Color.FromArgb(234, 251, 209));
            }

            //如果是一个界面或者未勾选或者安装环境检验是错误的
            //则下一步为置灰不可点击
            //同时如果第二个界面环境检验错误则下一步置灰
            if (isCancelAgreement || (!isEnvChecked && isSecondFormShow) || !isDiskExists)
            {
                // Greys Next when the agreement is unticked, when the environment page is shown
                // without a passed check, or when the path page reports a missing disk. This
                // overrides any hover colour set above.
                penMiddleButton = new Pen(Color.FromArgb(204, 204, 204), 1);
                btMiddleBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
            }

            //如果到了进度条界面则将上一步和下一步置灰不可点击
            if (isFouthFormShow)
            {
                // During installation both Previous and Next are greyed; the Cancel colours are
                // left unchanged.
                penLeftButton = new Pen(Color.FromArgb(204, 204, 204), 1);
                btLeftBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
                penMiddleButton = new Pen(Color.FromArgb(204, 204, 204), 1);
                btMiddleBrush = new SolidBrush(Color.FromArgb(243, 243, 243));
            }

            ///进度条走完的时候
            if (isFinished == 1 || isFinished == 0)
                btRight = "完成";

            //绘制边界矩形
            gra.DrawRectangle(penTemp, recTemp);

            // Separator 50 pixels above the bottom edge, at y = 350 for a 400-high form, just
            // above the buttons at y = 365.
            gra.DrawLine(penLine, 0, this.Height - 50, this.Width, this.Height - 50);

            //绘制按钮矩形
            if (isShowLeft)
            {
                // Each button is 70x25. Labels are drawn centred at (+35, +12), which is the
                // middle of the rectangle.
                btRectLeft = new Rectangle(ptClient.X, ptClient.Y, btWidth, btHeight);
                gra.FillRectangle(btLeftBrush, btRectLeft);
                gra.DrawRectangle(penLeftButton, btRectLeft);

                if (isFouthFormShow)
                    gra.DrawString(btLeft, checkBoxAgree.Font, txtBrushDisable,
                        ptClient.X + 35,
                        ptClient.Y + 12,
                        myformat);
                else
                    gra.DrawString(btLeft, checkBoxAgree.Font, txtBrushEnable,
                        ptClient.X + 35,
                        ptClient.Y + 12,
                        myformat);

            }

            // Buttons sit 85 pixels apart, leaving a 15-pixel gap. With ptClient (282, 365), Next
            // spans x 367–437 and Cancel spans x 452–522.
            btRectMiddle = new Rectangle(ptClient.X + 85, ptClient.Y, btWidth, btHeight);
            gra.FillRectangle(btMiddleBrush, btRectMiddle);
            gra.DrawRectangle(penMiddleButton, btRectMiddle);

            // The caption grey-out repeats the fill conditions and adds isFouthFormShow, so Next
            // text is also grey during installation.
            if (isCancelAgreement || (!isEnvChecked && isSecondFormShow) || isFouthFormShow || !isDiskExists)
                gra.DrawString(btMiddle, checkBoxAgree.Font, txtBrushDisable,
                    ptClient.X + 120,
                    ptClient.Y + 12,
                    myformat);
            else
                gra.DrawString(btMiddle, checkBoxAgree.Font, txtBrushEnable,
                    ptClient.X + 120,
                    ptClient.Y + 12,
                    myformat);


            btRectRight = new Rectangle(ptClient.X + 170, ptClient.Y, btWidth, btHeight);
            gra.FillRectangle(btRightBrush, btRectRight);
            gra.DrawRectangle(penRightButton, btRectRight);
            // The right button is always drawn with black text, whether it reads Cancel or Finish.
            gra.DrawString(btRight, checkBoxAgree.Font, txtBrushEnable,
                   ptClient.X + 205,
                  ptClient.Y + 12,
                  myformat);


        }

        /// <summary>
        /// The three rectangle tests run in sequence without else, and each block checks page flags
        /// in an order that lets one click move only one step.
        /// </summary>
        private void DSDDMainForm_MouseClick(object sender, MouseEventArgs e)
        {
            Point pTemp = new Point(e.X, e.Y);

            if (isShowLeft && btRectLeft.Contains(pTemp))
            {
                // Going back is disabled during installation and after it, because isFouthFormShow
                // stays set.
                if (isFouthFormShow)
                    return;

                // Second to first: the agreement checkbox returns and isFirstIn is restored, so
                // the environment result stops gating Next.
                if (isSecondFormShow)
                {
                    isDefaultButton = false;
                    AddSubFormInMainForm("FIRST");
                    isShowLeft = false;
                    checkBoxAgree.Visible = true;
                    btMiddle = "下一步";
                    isSecondFormShow = false;
                    isFirstIn = true;
                    this.Invalidate();
                }

                // This test follows the one above, but the block above clears isSecondFormShow,
                // and isThirdFormShow is false whenever the second page is showing, so only one of
                // the two runs per click.
                if (isThirdFormShow)
                {
                    AddSubFormInMainForm("SECOND");

                    btMiddle = "下一步";
                    isShowLeft = true;
                    checkBoxAgree.Visible = false;
                    isThirdFormShow = false;
                    this.Invalidate();
                    isSecondFormShow = true;

                    // Resets the flag that the Next guard below reads, so a missing-disk result
                    // from the path page does not block Next on the environment page.
                    ThirdForm.isDiskExists = true;


                }
            }

            if (btRectMiddle.Contains(pTemp))
            {
                // The environment result gates Next only after the first page has been left
                // (isFirstIn false).
                if (isCancelAgreement || (!isEnvChecked && !isFirstIn))
                    return;

                // ThirdForm stays non-null after the path page is first created, so this guard
                // keeps applying on every later page.
                if (ThirdForm != null && !ThirdForm.isDiskExists)
                    return;

                // Install runs only when the caption is "安装", which is set on entering the path
                // page, and only once, since isFouthFormShow then stays true.
                if (btMiddle.Equals("安装") && !isFouthFormShow)
                {
       
                    bool valid = true;
                    // Installation proceeds only if ThirdForm.IsU8Server() returns true; otherwise
                    // an error box is shown and the page does not change.
                    if (ThirdForm.IsU8Server())
                    {                       
                        valid = true;
                    }
                    else
                    {
                        valid = false;
                    }
                    if (!valid)
                    {
                        System.Windows.Forms.MessageBox.Show("必须是U8的服务端才可以安装电商订单的服务端",
                         "电商订单中心",
                         System.Windows.Forms.MessageBoxButtons.OK,
                         System.Windows.Forms.MessageBoxIcon.Error);
                    }

                    if (valid)
                    {
                        System.Windows.Forms.MessageBox.Show("为避免电商订单中心安装过程中被杀毒软件误识别的情况,建议暂时关闭杀毒软件",
                          "电商订单中心",
                          System.Windows.Forms.MessageBoxButtons.OK,
                          System.Windows.Forms.MessageBoxIcon.Information);

                        // Switching to the install page sets isFouthFormShow, which greys Previous
                        // and Next and turns Cancel into an abort.
                        AddSubFormInMainForm("FOUTH");
                        this.Invalidate();
                    }

                }

                // This check comes before the first-page check. Otherwise the first-to-second step
                // below would set isSecondFormShow and the same click would continue on to the
                // path page.
                if (isSecondFormShow)
                {
                    isInMiddleButton = true;
                    // Marks Next as the default button, so MouseMove keeps it green when the mouse
                    // is elsewhere.
                    isDefaultButton = true;
                    AddSubFormInMainForm("THIRD");
                    isShowLeft = true;
                    checkBoxAgree.Visible = false;
                    btMiddle = "安装";
                    isSecondFormShow = false;
                    this.Invalidate();
                }

                // isFirstIn is cleared here, so on the environment page Next stays blocked until
                // EnviromentForm.EnvChecked() reports success.
                if (isFirstFormShow)
                {
                    AddSubFormInMainForm("SECOND");
                    isShowLeft = true;
                    checkBoxAgree.Visible = false;
                    this.Invalidate();
                    isFirstFormShow = false;
                    isFirstIn = false;
                    this.Invalidate();
                }

            }

            if (btRectRight.Contains(pTemp))
            {
                // Cancel during installation: after a Yes, "msiexec" is passed to
                // EnvCheck.CheckProcessRunning with false before the form closes.
                if (isFouthFormShow && btRight.Equals("取消") && System.Windows.Forms.MessageBox.Show("是否要取消安装?",
                        "电商订单中心",
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    EnvCheck.CheckProcessRunning("msiexec", false);
                    this.Close();
                }

                // Cancel on any other page only asks for confirmation and then closes.
                if (!isFouthFormShow && btRight.Equals("取消") && System.Windows.Forms.MessageBox.Show("是否要取消安装?",
                        "电商订单中心",
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    this.Close();

                if (isFiveFormShow && btRight.Equals("完成"))
                {
                    // On the finish page, FiveForm decides from m_sqlinfos whether a restart is
                    // needed. If not, FinishInstall runs. If so, ShutDownWindows runs whatever
                    // setuptype is, because the two nested branches together cover both cases.
                    bool istype5 = FiveForm.IsRestartWinswosSystem(m_sqlinfos);
                    if (!istype5)
                    {
                        FiveForm.FinishInstall();
                    }
                    else
                    {
                        if (m_sqlinfos.setuptype == 3)
                        {
                            if (istype5)
                            {
                                FiveForm.ShutDownWindows();
                            }
                        }
                        if (m_sqlinfos.setuptype != 3)
                        {
                            FiveForm.ShutDownWindows();
                        }
                    }
                       
                    Close();
                }

                // Also covers the error page, where the caption is "完成" but isFiveFormShow is
                // false.
                if (btRight.Equals("完成"))
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Hit-tests the cursor against the rectangles from the last Paint in left, middle, right
        /// order and invalidates on every move, so hover colours follow the mouse.
        /// </summary>
        private void DSDDMainForm_MouseMove(object sender, MouseEventArgs e)
        {
            Point pTemp = this.PointToClient(System.Windows.Forms.Control.MousePosition);

            if (isShowLeft && btRectLeft.Contains(pTemp))
            {
                isInLeftButton = true;
                this.Invalidate();
            }
            else if (btRectMiddle.Contains(pTemp))
            {
                isInMiddleButton = true;
                this.Invalidate();
            }
            else if (btRectRight.Contains(pTemp))
            {
                isInRightButton = true;
                this.Invalidate();
            }
            else
            {
                isInLeftButton = false;
                // Leaving all buttons clears hover, but keeps Next highlighted while
                // isDefaultButton is set.
                if (isDefaultButton)
                    isInMiddleButton = true;
                else
                    isInMiddleButton = false;

                isInRightButton = false;

                this.Invalidate();
            }
        }

        /// <summary>
        /// These handlers reset their hover flag and cursor and repaint only the banner panel.
        /// </summary>
        private void panelClose_MouseLeave(object sender, EventArgs e)
        {
            isInCloseButton = false;
            this.Cursor = Cursors.Arrow;
            panelTopImage.Invalidate();
        }

        private void panelMin_MouseLeave(object sender, EventArgs e)
        {
            isInMinButton = false;
            this.Cursor = Cursors.Arrow;
            panelTopImage.Invalidate();
        }

        private void panelMin_MouseClick(object sender, MouseEventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void panelClose_MouseClick(object sender, MouseEventArgs e)
        {
            DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("是否取消安装", "电商订单中心", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult == DialogResult.Yes) Close();
        }

        /// <summary>
        /// Each case clears panelMiddle, creates a fresh page, embeds it and sets that page's flag.
        /// An unknown name changes nothing.
        /// </summary>
        public void AddSubFormInMainForm(string formName)
        {
            switch (formName)
            {
                case "FIRST":
                    panelMiddle.Controls.Clear();
                    FirstForm = new AgreementForm();
                    // A Form must have TopLevel set to false before it can be added as a child
                    // control; WinForms throws otherwise.
                    FirstForm.TopLevel = false;
                    panelMiddle.Controls.Add(FirstForm);
                    FirstForm.Show();
                    isFirstFormShow = true;
                    break;
               
                case "SECOND":
                    panelMiddle.Controls.Clear();
                    SecondForm = new EnviromentForm();
                    SecondForm.TopLevel = false;
                    panelMiddle.Controls.Add(SecondForm);
                    SecondForm.Show();
                    isSecondFormShow = true;
                    break;
                case "THIRD":
                    panelMiddle.Controls.Clear();
                    ThirdForm = new PathBrowser(true);
                    ThirdForm.TopLevel = false;
                    panelMiddle.Controls.Add(ThirdForm);
                    ThirdForm.Show();
                    isThirdFormShow = true;
                    break;
                case "FOUTH":
                    panelMiddle.Controls.Clear();
                    FouthForm = new InstallForm(true);
                    FouthForm.TopLevel = false;
                    panelMiddle.Controls.Add(FouthForm);
                    FouthForm.Show();
                    isFouthFormShow = true;
                    break;
                case "FIVE":
                    panelMiddle.Controls.Clear();
                    // Any exception while creating or showing the finish page is swallowed, and
                    // isFiveFormShow is set even if the page did not appear.
                    try
                    {
                        FiveForm = new FinishForm();
                        FiveForm.TopLevel = false;
                        panelMiddle.Controls.Add(FiveForm);
                        FiveForm.Show();
                    }
                    catch(Exception)
                    {

                    }
                    isFiveFormShow = true;
                    break;
                case "SIX":
                    panelMiddle.Controls.Clear();
                    SixForm = new ErrorForm();
                    SixForm.TopLevel = false;
                    panelMiddle.Controls.Add(SixForm);
                    SixForm.Show();
                    isSixFormShow = true;
                    break;
            }
        }

        /// <summary>
        /// Mirrors the checkbox into isCancelAgreement and repaints, so Next greys or un-greys at
        /// once.
        /// </summary>
        private void checkBoxAgree_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxAgree.Checked)
            {
                isCancelAgreement = true;
                this.Invalidate();
            }
            else
            {
                isCancelAgreement = false;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Runs for every window message, including paints from the timer and mouse moves, and
        /// refreshes the page state before the message itself is handled.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                // Once the install page reports progress finished, the GUID string is checked
                // through isSuccessInstalled, giving 1 or 0. Any exception leaves isFinished as it
                // was.
                if (InstallForm.progressFinished)
                {
                    if (FouthForm.isSuccessInstalled("{8F378862-47F6-4121-8706-BA565AF886B4}"))
                    {
                        isFinished = 1;
                    }
                    else
                    {
                        isFinished = 0;
                    }
                }
            }
            catch (Exception)
            {

            }

            // Read on every message. The count guard below invalidates once when the check first
            // passes, so Next turns black without waiting for the timer.
            isEnvChecked = EnviromentForm.EnvChecked();

            if (isEnvChecked && count == 0)
            {
                count++;
                this.Invalidate();
            }

            // The finish guard allows only one page switch, even though isFinished keeps its value
            // on every later message. Refresh paints immediately, before the queued invalidate.
            if (isFinished == 1 && finish == 0)
            {
                finish++;
                AddSubFormInMainForm("FIVE");
                this.Refresh();
                this.Invalidate();
            }

            // A failed install switches once to the error page instead of the finish page.
            if (isFinished == 0 && finish == 0)
            {
                finish++;
                AddSubFormInMainForm("SIX");
                this.Invalidate();
            }

            // Tracks the path page's disk result; the flag keeps its last value after leaving that
            // page.
            if (ThirdForm != null)
            {
                isDiskExists = ThirdForm.getDiskExists();
            }

            // Called last, so a paint message is handled with the flags just updated.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Gives other code access to the static login info without a reference to the form.
        /// </summary>
        public static PathBrowser.SqlLoginInfor GETSqlLoginInfor()
        {
            return m_sqlinfos;
        }
        /// <summary>
        /// Checks all rules without returning early, so several message boxes can appear in one
        /// call. The result is false if any rule failed.
        /// </summary>
        public bool VerificationSqlInformationIsCorrect(PathBrowser.SqlLoginInfor m_sqlinfos)
        {
            bool VerificationResult = true;
            string SqlLoginName = m_sqlinfos.sqldemo;
            string SqlLoginPasswd = m_sqlinfos.sqlpassword;
            string InstallPath = m_sqlinfos.sqlpath;


            // When sqlwindowscheck is set, only the instance name is required; otherwise a
            // password is required as well. Only the empty string counts as missing here.
            if (m_sqlinfos.sqlwindowscheck)
            {
                if (SqlLoginName == "")
                {
                   DialogResult temp= System.Windows.Forms.MessageBox.Show("数据库实例不能为空！", "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    VerificationResult = false;
                }
            }
            else
            {
                if (SqlLoginName == "" || SqlLoginPasswd == "")
                {
                    DialogResult temp = System.Windows.Forms.MessageBox.Show("数据库实例或者密码不能为空！", "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    VerificationResult = false;
                }
            }
            // A missing install path is created first. Then the part before the last backslash is
            // checked: for C:\data\app, C:\data must exist.
            if (System.IO.Directory.Exists(InstallPath) == false)
            {
                try
                {
                    System.IO.Directory.CreateDirectory(InstallPath);
                    // A path with no backslash makes LastIndexOf return -1 and Substring throw,
                    // which ends in the catch below.
                    if (System.IO.Directory.Exists(InstallPath.Substring(0, InstallPath.LastIndexOf(@"\"))) == false)
                    {
                        System.Windows.Forms.MessageBox.Show("数据存放目录不能为空！", "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Question);
                        VerificationResult = false;
                    }
                }
                catch (Exception)
                {

                    // Any failure from CreateDirectory or Substring, such as a drive that does not
                    // exist or a null path, is reported with the same partition message.
                    System.Windows.Forms.MessageBox.Show("你输入了不存在的磁盘分区！", "电商订单中心", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    VerificationResult = false;
                }
            }
            return VerificationResult;
        }

        /// <summary>
        /// Keeps paint messages, and therefore the WndProc polling, running once a second even
        /// without user input.
        /// </summary>
        private void timerInvalidate_Tick(object sender, EventArgs e)
        {
            this.Invalidate();//调用重新绘图
        }

        private void pictureBoxClose_Click(object sender, EventArgs e)
        {
            PictureBox box = (PictureBox)sender;
            // Both picture boxes share this handler. The control name, trimmed and upper-cased,
            // decides between close-with-confirmation and minimize.
            switch (box.Name.Trim().ToUpper())
            {
                case "PICTUREBOXCLOSE":
                    DialogResult dialogResult = System.Windows.Forms.MessageBox.Show("是否要退出取消安装?", "电商订单中心", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (DialogResult.Yes == dialogResult)
                        Close();
                    break;
                case "PICTUREBOXMIN":
                    //隐藏
                    this.WindowState = FormWindowState.Minimized;
                    break;
            }
        }

        private void pictureBoxClose_MouseLeave(object sender, EventArgs e)
        {
            PictureBox box = (PictureBox)sender;
            string strAppPath = Application.StartupPath;
            switch (box.Name.Trim().ToUpper())
            {
                case "PICTUREBOXCLOSE":
                    // Hover images are loaded from PNG files next to the executable, not from
                    // resources. Image.FromFile throws if the file is missing.
                    pictureBoxClose.BackgroundImage = Image.FromFile(System.IO.Path.Combine(strAppPath, "close_green.png"));
                    break;
                case "PICTUREBOXMIN":
                    pictureBoxMin.BackgroundImage = Image.FromFile(System.IO.Path.Combine(strAppPath, "min_green.png"));
                    break;
            }
        }

        /// <summary>
        /// Swaps in the highlighted image on enter; MouseLeave restores the normal image for the
        /// same box.
        /// </summary>
        private void pictureBoxClose_MouseEnter(object sender, EventArgs e)
        {
            PictureBox box = (PictureBox)sender;
            string strAppPath = Application.StartupPath;
            switch (box.Name.Trim().ToUpper())
            {
                case "PICTUREBOXCLOSE":
                    pictureBoxClose.BackgroundImage = Image.FromFile(System.IO.Path.Combine(strAppPath, "close_red.png"));
                    break;
                case "PICTUREBOXMIN":
                    pictureBoxMin.BackgroundImage = Image.FromFile(System.IO.Path.Combine(strAppPath, "min_ungreen.png"));
                    break;
            }
        }

        private void panelTopImage_Paint(object sender, PaintEventArgs e)
        {

        }

 

    }
}
