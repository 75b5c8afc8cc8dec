/*
 * Shows a small borderless, always-on-top window near the bottom-right of the primary screen that
 * displays batch progress. While the window is visible, a two-second timer raises MinFormHttpEvent
 * so the subscriber can fetch progress. The subscriber pushes results back through
 * paintMiniBallControl for the percentage and bigFormBallControl for per-action counts.
 * Double-clicking the label toggles the grid and resizes the window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 批量审核进度的悬浮球：显示期间定时经MinFormHttpEvent请调用方查询进度，
    /// 调用方用paintMiniBallControl显示百分比、bigFormBallControl显示各操作的成功失败数（双击悬浮球展开）
    /// </summary>
    public class MiniForm : DevExpress.XtraEditors.XtraForm
    {
        public delegate void MinFormHttpDelegate(object sender, Dictionary<string, object> reservDic);
        /// <summary>
        /// Subscribers receive the form as sender and an empty dictionary on every tick.
        /// </summary>
        public event MinFormHttpDelegate MinFormHttpEvent;

        /// <summary>
        /// Holds one row per action name; the primary key on actionname lets Rows.Find locate
        /// existing rows.
        /// </summary>
        private DataTable bigDt;
        private DevExpress.XtraEditors.LabelControl lblRate;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private System.Windows.Forms.Timer timer1;

        public MiniForm()
        {
            InitializeComponent();
            bigDt = new DataTable();
            bigDt.Columns.Add("actionname");
            bigDt.Columns.Add("sucCount", typeof(int));
            bigDt.Columns.Add("failCount", typeof(int));
            bigDt.Columns.Add("message");
            bigDt.PrimaryKey = new DataColumn[] { bigDt.Columns["actionname"] };
            this.gridControl1.DataSource = bigDt;
        }

        /// <summary>
        /// 悬浮球上显示的进度（如“75%”）
        /// </summary>
        public void paintMiniBallControl(string rate)
        {
            this.lblRate.Text = rate;
        }

        /// <summary>
        /// 按操作显示成功、失败数
        /// </summary>
        public void bigFormBallControl(List<ProcessRateModel> processRates)
        {
            foreach (ProcessRateModel item in processRates)
            {
                // Finds the row for this action, or adds one with only the name set, then fills
                // it. If the list repeats an action name, the later item overwrites the earlier
                // counts.
                DataRow dr = bigDt.Rows.Find(item.actionname) ?? bigDt.Rows.Add(item.actionname);
                dr["sucCount"] = item.sucCount;
                dr["failCount"] = item.failCount;
                dr["message"] = item.message;
            }
        }

        /// <summary>
        /// 清空各操作的进度
        /// </summary>
        public void ClearBigDt()
        {
            bigDt.Clear();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The WinForms timer ticks on the UI thread; with no subscriber nothing happens.
            MinFormHttpEvent?.Invoke(this, new Dictionary<string, object>());
        }

        private void MiniForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                System.Drawing.Rectangle area = Screen.PrimaryScreen.WorkingArea;
                // Sits 20 pixels in from the working area's bottom-right corner. For example, a
                // 1920x1040 area and an 80x80 form give (1820, 940).
                this.Location = new System.Drawing.Point(area.Right - this.Width - 20, area.Bottom - this.Height - 20);
            }
            // Polling runs only while the form is shown.
            this.timer1.Enabled = this.Visible;
        }

        private void lblRate_DoubleClick(object sender, EventArgs e)
        {
            this.gridControl1.Visible = !this.gridControl1.Visible;
            this.Size = this.gridControl1.Visible ? new System.Drawing.Size(420, 220) : new System.Drawing.Size(80, 80);
            // Re-runs placement so the resized window stays anchored at the bottom-right.
            MiniForm_VisibleChanged(sender, e);
        }

        private void InitializeComponent()
        {
            this.lblRate = new DevExpress.XtraEditors.LabelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.timer1 = new System.Windows.Forms.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRate
            // 
            this.lblRate.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblRate.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.lblRate.Name = "lblRate";
            this.lblRate.Size = new System.Drawing.Size(80, 80);
            this.lblRate.Text = "0%";
            this.lblRate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblRate.DoubleClick += new System.EventHandler(this.lblRate_DoubleClick);
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Visible = false;
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // MiniForm
            // 
            this.ClientSize = new System.Drawing.Size(80, 80);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.lblRate);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MiniForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.VisibleChanged += new System.EventHandler(this.MiniForm_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
