/*
 * Holds four independent pieces. The first is a form that runs a paged order-list query: a filter
 * control and a pager trigger it, a worker task runs the query, and a modal wait dialog blocks the
 * UI thread meanwhile. Results, totals and dialog closing go back to the UI thread through
 * RunMethod. The others are a plain property bag for weighing data, a static helper that plays WAV
 * files through one shared player, and a user control that scrolls a label leftward on a timer and
 * wraps it back to the right edge.
 */
namespace SelsaRo.U8.OrderCenter.Portal.Weight
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraLayout;
    using DevExpress.XtraLayout.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using SelsaRo.U8.OrderCenter.CommonCls;
    using SelsaRo.U8.OrderCenter.CommonCls.Enum;
    using SelsaRo.U8.OrderCenter.Portal.CommonMethod;

    public class FrmWeightSearch : XtraForm
    {
        private EBFilter.EBFilterCtrl ebFilterCtrl1;
        private GridControl gridControl1;
        private GridView gridView1;
        private IContainer components = null;
        /// <summary>
        /// False until the pager raises BindSource for the first time; that first call only sets
        /// the page size, and later calls load data.
        /// </summary>
        private bool isLoaddata;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;
        private int pageCurrent = 1;
        private Portal.PageUc.PageControl pageControl1;
        /// <summary>
        /// 0x3e8 is 1000 rows per request; the same value is pushed to the pager after each load.
        /// </summary>
        private int pageSize = 0x3e8;
        private PanelControl panelControl1;
        /// <summary>
        /// Null when no wait dialog exists; ShowWaitDialog creates it and CloseWaitDailog clears it
        /// on the UI thread.
        /// </summary>
        private FrmWaitNew mWaitDailog;
        private enumCardType _enumCardType;
        /// <summary>
        /// Written by LoadData on the worker thread and read afterwards inside RunMethod to set the
        /// pager's Record count.
        /// </summary>
        private int totalNum;

        public FrmWeightSearch()
        {
            this.InitializeComponent();
            this.isLoaddata = false;
            this._enumCardType = enumCardType.CardTypeOrder;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsBehavior.Editable = false;
            base.Load += new EventHandler(this.FrmWeightSearch_Load);
            // Page changes on the pager raise BindSource, which reloads the requested page through
            // PageControl1_BindSource.
            this.pageControl1.BindSource += new Portal.PageUc.PageControl.BindHandle(this.PageControl1_BindSource);
            this.gridView1.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            GridViewSelItemHelper.setCopy(this.gridControl1, this.gridView1);
        }

        private void EbFilterCtrl1_BatchSearchClick(object sender, EventArgs e)
        {
            // The page number is read on the UI thread before the task starts, so the worker never
            // touches the pager directly.
            int currentPage = this.pageControl1.CurrentPage;
            Task.Run(() => {
                this.LoadData(this._enumCardType, this.pageSize, currentPage, true, true);
                // Runs after LoadData returns, so Record reflects the total from this query;
                // PageSize keeps the pager at 1000 rows per page.
                this.RunMethod(() => {
                    this.pageControl1.Record = this.totalNum;
                    this.pageControl1.PageSize = this.pageSize;
                }, this);
                this.CloseWaitDailog(true);
            });
            // ShowDialog blocks here until CloseWaitDailog(true) runs from the task. The close is
            // marshalled to the UI thread, so it only takes effect once the modal loop is pumping
            // and the dialog created here exists.
            this.ShowWaitDialog(true);
        }

        /// <summary>
        /// With isDailog true it sets DialogResult, which ends the ShowDialog loop in
        /// ShowWaitDialog, and then disposes the dialog; otherwise it closes a modeless dialog. The
        /// outer test lets a worker-thread call through even while the field looks null, and the
        /// inner null check repeats on the UI thread where the field is actually changed.
        /// </summary>
        private void CloseWaitDailog(bool isDailog = false)
        {
            try
            {
                if (this.mWaitDailog != null || base.InvokeRequired)
                {
                    this.RunMethod(() => {
                        if (this.mWaitDailog == null)
                        {
                            return;
                        }
                        if (isDailog)
                        {
                            this.mWaitDailog.DialogResult = DialogResult.OK;
                            this.mWaitDailog.Dispose();
                            this.mWaitDailog = null;
                        }
                        else
                        {
                            this.mWaitDailog.Close();
                            this.mWaitDailog = null;
                        }
                    }, this);
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("关闭等待提示框出错", DevTips.MsgType.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grid columns are built first; the filter is then configured and Init is called only
        /// after all settings are set. FilterId and the grid name both come from the enum name.
        /// Both SearchClick and BatchSearchClick go to the same handler.
        /// </summary>
        private void FrmWeightSearch_Load(object sender, EventArgs e)
        {
            this.InitGridView();
            string filterId = this._enumCardType.ToString();
            this.ebFilterCtrl1.IsShowSolution = false;
            this.ebFilterCtrl1.IsShowBatchSearchButton = false;
            this.ebFilterCtrl1.isNotShowBtnClear = true;
            this.ebFilterCtrl1.IsShowAdvCodition = false;
            this.ebFilterCtrl1.FilterId = filterId;
            this.gridView1.Name = filterId;
            this.ebFilterCtrl1.DataUrl = "";
            this.ebFilterCtrl1.CellCaptionWidth = 60;
            // 0x94 is 148 pixels per editor cell.
            this.ebFilterCtrl1.CellEditorWidth = 0x94;
            this.ebFilterCtrl1.CellMarginWidth = 5;
            this.ebFilterCtrl1.m_Helper = PubFuncYH.helper;
            this.ebFilterCtrl1.Init();
            this.ebFilterCtrl1.BatchSearchClick += new EBFilter.EBFilterCtrl.SearchClickHandler(this.EbFilterCtrl1_BatchSearchClick);
            this.ebFilterCtrl1.SearchClick += new EBFilter.EBFilterCtrl.SearchClickHandler(this.EbFilterCtrl1_BatchSearchClick);
        }

        /// <summary>
        /// Column definitions are cached as XML under a SelectFieldInfo folder, keyed by the value
        /// from ConstClass.GetSetColBiinum. When the cache has no rows, they are fetched as JSON
        /// from the service, converted to a table named with that key, and written back, so later
        /// loads read the cache.
        /// </summary>
        private void InitGridView()
        {
            DataTable dtSelFieldInfo = new DataTable();
            dtSelFieldInfo = CardFormFunc.ReadXml(ConstClass.GetSetColBiinum(TradeEnum.订单, this._enumCardType), @"\SelectFieldInfo\");
            if (dtSelFieldInfo.Rows.Count == 0)
            {
                string rJson = PubFuncYH.OmsGetViewRetrunJson(ConstClass.GetSetColBiinum(TradeEnum.订单, this._enumCardType));
                dtSelFieldInfo = new OmsBill.OmsListCloum(rJson).GetListColums();
                dtSelFieldInfo.TableName = ConstClass.GetSetColBiinum(TradeEnum.订单, this._enumCardType);
                CardFormFunc.WriteXml(ConstClass.GetSetColBiinum(TradeEnum.订单, this._enumCardType), @"\SelectFieldInfo\", dtSelFieldInfo);
            }
            Dictionary<string, string> dicColsWidth = new Dictionary<string, string>();
            GridViewSelItemHelper.InitColumns(enumCardType.CardTypeOrder, dtSelFieldInfo, this.gridView1, true, ref dicColsWidth);
        }

        /// <summary>
        /// Designer layout: a one-column table with a 70-pixel filter row, a grid row taking the
        /// remaining height, and a 35-pixel pager row.
        /// </summary>
        private void InitializeComponent()
        {
            ColumnDefinition columnDefinition1 = new ColumnDefinition();
            RowDefinition rowDefinition1 = new RowDefinition();
            RowDefinition rowDefinition2 = new RowDefinition();
            RowDefinition rowDefinition3 = new RowDefinition();
            this.layoutControl1 = new LayoutControl();
            this.pageControl1 = new Portal.PageUc.PageControl();
            this.panelControl1 = new PanelControl();
            this.ebFilterCtrl1 = new EBFilter.EBFilterCtrl();
            this.gridControl1 = new GridControl();
            this.gridView1 = new GridView();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.layoutControlItem2 = new LayoutControlItem();
            this.layoutControlItem1 = new LayoutControlItem();
            this.layoutControlItem3 = new LayoutControlItem();
            ((ISupportInitialize)this.layoutControl1).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((ISupportInitialize)this.panelControl1).BeginInit();
            this.panelControl1.SuspendLayout();
            ((ISupportInitialize)this.gridControl1).BeginInit();
            ((ISupportInitialize)this.gridView1).BeginInit();
            ((ISupportInitialize)this.layoutControlGroup1).BeginInit();
            ((ISupportInitialize)this.layoutControlItem2).BeginInit();
            ((ISupportInitialize)this.layoutControlItem1).BeginInit();
            ((ISupportInitialize)this.layoutControlItem3).BeginInit();
            this.SuspendLayout();
            this.layoutControl1.Controls.Add(this.pageControl1);
            this.layoutControl1.Controls.Add(this.panelControl1);
            this.layoutControl1.Controls.Add(this.gridControl1);
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new Size(0x3cf, 0x23d);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            this.pageControl1.CurrentPage = 1;
            this.pageControl1.Location = new Point(12, 530);
            this.pageControl1.Name = "pageControl1";
            this.pageControl1.PageSize = 20;
            this.pageControl1.Record = 0;
            this.pageControl1.Size = new Size(0x3b7, 0x1f);
            this.pageControl1.TabIndex = 7;
            this.panelControl1.Controls.Add(this.ebFilterCtrl1);
            this.panelControl1.Location = new Point(12, 12);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x3b7, 66);
            this.panelControl1.TabIndex = 6;
            this.ebFilterCtrl1.Appearance.BackColor = Color.Transparent;
            this.ebFilterCtrl1.Appearance.Options.UseBackColor = true;
            this.ebFilterCtrl1.batchSearchType = null;
            this.ebFilterCtrl1.CellCaptionWidth = 0;
            this.ebFilterCtrl1.CellEditorWidth = 0;
            this.ebFilterCtrl1.CellMarginWidth = 0;
            this.ebFilterCtrl1.DataUrl = null;
            this.ebFilterCtrl1.Dock = DockStyle.Fill;
            this.ebFilterCtrl1.FilterId = null;
            this.ebFilterCtrl1.IsNeedSaveLastInput = false;
            this.ebFilterCtrl1.isNotShowBtnClear = false;
            this.ebFilterCtrl1.IsShowAdvCodition = true;
            this.ebFilterCtrl1.IsShowBatchSearchButton = true;
            this.ebFilterCtrl1.IsShowSearchButton = true;
            this.ebFilterCtrl1.IsShowSolution = true;
            this.ebFilterCtrl1.Location = new Point(2, 2);
            this.ebFilterCtrl1.m_Helper = null;
            this.ebFilterCtrl1.Margin = new System.Windows.Forms.Padding(1);
            this.ebFilterCtrl1.Name = "ebFilterCtrl1";
            this.ebFilterCtrl1.Size = new Size(0x3b3, 0x8a);
            this.ebFilterCtrl1.TabIndex = 0;
            this.gridControl1.Location = new Point(12, 0x52);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new Size(0x3b7, 0x1bc);
            this.gridControl1.TabIndex = 5;
            this.gridControl1.ViewCollection.AddRange(new BaseView[] { this.gridView1 });
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { this.layoutControlItem2, this.layoutControlItem1, this.layoutControlItem3 });
            this.layoutControlGroup1.LayoutMode = LayoutMode.Table;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition1.SizeType = SizeType.Percent;
            columnDefinition1.Width = 100.0;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new ColumnDefinition[] { columnDefinition1 });
            rowDefinition1.Height = 70.0;
            rowDefinition1.SizeType = SizeType.Absolute;
            rowDefinition2.Height = 100.0;
            rowDefinition2.SizeType = SizeType.Percent;
            rowDefinition3.Height = 35.0;
            rowDefinition3.SizeType = SizeType.Absolute;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new RowDefinition[] { rowDefinition1, rowDefinition2, rowDefinition3 });
            this.layoutControlGroup1.Size = new Size(0x3cf, 0x23d);
            this.layoutControlGroup1.TextVisible = false;
            this.layoutControlItem2.Control = this.gridControl1;
            this.layoutControlItem2.Location = new Point(0, 70);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem2.Size = new Size(0x3bb, 0x1c0);
            this.layoutControlItem2.TextSize = new Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            this.layoutControlItem1.Control = this.panelControl1;
            this.layoutControlItem1.Location = new Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new Size(0x3bb, 70);
            this.layoutControlItem1.TextSize = new Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            this.layoutControlItem3.Control = this.pageControl1;
            this.layoutControlItem3.Location = new Point(0, 0x206);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItem3.Size = new Size(0x3bb, 0x23);
            this.layoutControlItem3.TextSize = new Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            this.AutoScaleDimensions = new SizeF(7f, 14f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x3cf, 0x23d);
            base.Controls.Add(this.layoutControl1);
            base.Name = "FrmWeightSearch";
            this.Text = "查询";
            ((ISupportInitialize)this.layoutControl1).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)this.panelControl1).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((ISupportInitialize)this.gridControl1).EndInit();
            ((ISupportInitialize)this.gridView1).EndInit();
            ((ISupportInitialize)this.layoutControlGroup1).EndInit();
            ((ISupportInitialize)this.layoutControlItem2).EndInit();
            ((ISupportInitialize)this.layoutControlItem1).EndInit();
            ((ISupportInitialize)this.layoutControlItem3).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs on a worker thread. The filter conditions are read through RunMethod because the
        /// filter control belongs to the UI thread. System and batch conditions are sent empty, and
        /// "weightFromSearch" is sent as "1".
        /// </summary>
        private void LoadData(enumCardType _enumCardType, int pageSize, int current, bool reCreateColumns, bool needRefresh = false)
        {
            // Stays 0 if the query throws; totalNum is then reset to 0 in the catch block.
            int total = 0;
            try
            {
                List<OmsBill.SystemCondition> systemConditions = new List<OmsBill.SystemCondition>();
                Dictionary<string, object> ebBatchConditions = new Dictionary<string, object>();
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                List<Dictionary<string, object>> ebFilterConditions = null;
                this.RunMethod(() => ebFilterConditions = this.ebFilterCtrl1.GetConditions(), this);
                parameters.Add("systemConditions", systemConditions);
                parameters.Add("ebFilterConditions", ebFilterConditions);
                parameters.Add("ebBatchConditions", ebBatchConditions);
                parameters.Add("weightFromSearch", "1");
                // GetListData returns one page of rows and writes the overall row count into total
                // by reference.
                DataTable dtSource = OmsBill.OmsBillData.GetListData(_enumCardType, parameters, pageSize, current, ref total, TradeEnum.订单);
                this.totalNum = total;
                // The grid's data source is assigned on the UI thread through RunMethod.
                this.RunMethod(() => {
                    this.gridControl1.DataSource = dtSource;
                    this.gridControl1.RefreshDataSource();
                }, this);
            }
            catch (Exception ex)
            {
                // Failures are logged and shown; the grid and total are cleared, and the caller
                // still closes the wait dialog.
                WriteLogMsg.Write(ex.Message);
                this.totalNum = 0;
                this.RunMethod(() => {
                    this.gridControl1.DataSource = null;
                    this.gridControl1.RefreshDataSource();
                    DevTips.ShowMsg("查询出错：" + ex.Message, DevTips.MsgType.Error);
                }, this);
            }
        }

        /// <summary>
        /// When the pager asks for page 3, CurrentPage is 3 and LoadData requests rows 2001–3000 at
        /// the fixed 1000-row page size. The wait dialog is shown after the task is queued, and the
        /// task closes it.
        /// </summary>
        private void PageControl1_BindSource(object sender, EventArgs e)
        {
            if (this.isLoaddata)
            {
                int currentPage = this.pageControl1.CurrentPage;
                Task.Run(() => {
                    this.LoadData(this._enumCardType, this.pageSize, currentPage, false, true);
                    this.RunMethod(() => this.pageControl1.Record = this.totalNum, this);
                    this.CloseWaitDailog(true);
                });
                this.ShowWaitDialog(true);
            }
            this.pageControl1.PageSize = this.pageSize;
            this.isLoaddata = true;
        }

        /// <summary>
        /// InvokeRequired is tested on the form, but the call is invoked on contol; every caller
        /// here passes the form itself. Invoke throws InvalidOperationException when the control
        /// has no window handle, and in that case the action is skipped without notice.
        /// </summary>
        private void RunMethod(Action action, Control contol)
        {
            try
            {
                if (base.InvokeRequired)
                {
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// A new dialog is created only while the field is null. With isDailog true, ShowDialog
        /// blocks this thread until CloseWaitDailog sets DialogResult; otherwise the dialog is
        /// shown modeless and this method returns immediately.
        /// </summary>
        private void ShowWaitDialog(bool isDailog = false)
        {
            try
            {
                if ((this.mWaitDailog != null) && this.mWaitDailog.Visible)
                {
                    this.mWaitDailog.Close();
                }
                if (this.mWaitDailog == null)
                {
                    this.mWaitDailog = new FrmWaitNew();
                    this.mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                    this.mWaitDailog.SetFrmWaitValue("请稍候", "正在处理 ...");
                    if (isDailog)
                    {
                        this.mWaitDailog.ShowDialog();
                    }
                    else
                    {
                        this.mWaitDailog.TopLevel = true;
                        this.mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                        this.mWaitDailog.Show();
                    }
                }
            }
            catch (Exception)
            {
                DevTips.ShowMsg("显示等待提示框出错", DevTips.MsgType.Error);
            }
        }
    }
}

namespace SelsaRo.U8.OrderCenter.Portal.Weight
{
    using System;

    /// <summary>
    /// Every value is a string except isRepeatWeight, including the weight and the time.
    /// </summary>
    public class WeightParams
    {
        public string cexpresscode { get; set; }

        public string cweighter { get; set; }

        public string dweighttime { get; set; }

        public string errorlog { get; set; }

        public string id { get; set; }

        public string iweight { get; set; }

        public bool isRepeatWeight { get; set; }

        public string parentid { get; set; }

        public string pubts { get; set; }

        public string tid { get; set; }
    }
}

namespace SelsaRo.U8.OrderCenter.Portal.Weight
{
    using System;
    using System.IO;
    using System.Media;
    using SelsaRo.U8.OrderCenter.Portal.CommonMethod;

    /// <summary>
    /// One static SoundPlayer is created on first use and reused, with its SoundLocation replaced
    /// for each file.
    /// </summary>
    public class SoundPlay
    {
        private static SoundPlayer sp;

        public static void CompleteSound()
        {
            PlaySound("complete.wav");
        }

        public static void ErrorSound()
        {
            PlaySound("error.wav");
        }

        public static void OKSound()
        {
            PlaySound("OK.wav");
        }

        private static void PlaySound(string fileName)
        {
            try
            {
                // The path is relative to the process's current directory. A missing file plays
                // nothing and raises no error; any exception from loading or playing is only
                // logged.
                string path = @".\WAV\" + fileName;
                if (File.Exists(path))
                {
                    if (sp == null)
                    {
                        sp = new SoundPlayer();
                    }
                    sp.SoundLocation = path;
                    sp.Play();
                }
            }
            catch (Exception exception)
            {
                WriteLogMsg.Write(exception.Message);
            }
        }

        public static void StartSound()
        {
            PlaySound("start.wav");
        }
    }
}

namespace SelsaRo.U8.OrderCenter.Portal.ScrollUC
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Scrolls one label from right to left inside a borderless panel and restarts it at the right
    /// edge after it leaves on the left.
    /// </summary>
    public class XtraUCScroll : XtraUserControl
    {
        private IContainer components = null;
        private double mTime = 0.0;
        private LabelControl mLabel = new LabelControl();
        private int mPostionX;
        private int mPostionY;
        private int mHeight;
        private int mWidth;
        private string msg;
        private int _fontSize;
        private Color _backColor;
        private Color _foreColor;
        private PanelControl panelControl1;
        private Timer timer1;
        private double speed = 0.1;

        public XtraUCScroll()
        {
            this.InitializeComponent();
            this.Load += new EventHandler(this.XtraUCScroll_Load);
        }

        /// <summary>
        /// Call this after the control has its final size, since InitScrollShow records the panel
        /// size once; it then starts the timer.
        /// </summary>
        public void Init(string message, double speedTime, Color backColor, Color foreColor, int fontSize)
        {
            this.msg = message;
            this.speed = speedTime;
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._fontSize = fontSize;
            this.InitScrollShow();
            this.timer1.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelControl1 = new PanelControl();
            this.timer1 = new Timer();
            ((ISupportInitialize)this.panelControl1).BeginInit();
            base.SuspendLayout();
            this.panelControl1.Appearance.BackColor = Color.Transparent;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.BorderStyle = BorderStyles.NoBorder;
            this.panelControl1.Dock = DockStyle.Fill;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Margin = new Padding(0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(0x16a, 0x2e);
            this.panelControl1.TabIndex = 0;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            base.Appearance.BackColor = Color.Transparent;
            base.Appearance.Options.UseBackColor = true;
            base.AutoScaleDimensions = new SizeF(7f, 14f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.panelControl1);
            base.Margin = new Padding(0);
            base.Name = "XtraUCScroll";
            base.Size = new Size(0x16a, 0x2e);
            ((ISupportInitialize)this.panelControl1).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The label starts just past the right edge (x equals the panel width) and bottom-aligned.
        /// With the 46-pixel panel height and a 16-pixel font height, y is 30.
        /// </summary>
        private void InitScrollShow()
        {
            this.mHeight = this.panelControl1.Height;
            this.mWidth = this.panelControl1.Width;
            this.mLabel.Font = new Font("宋体", this._fontSize, FontStyle.Bold);
            this.mHeight -= this.mLabel.Font.Height;
            this.mPostionX = this.mWidth;
            this.mPostionY = this.mHeight;
            this.mLabel.Location = new Point(this.mPostionX, this.mPostionY);
            this.mLabel.BackColor = this._backColor;
            this.mLabel.ForeColor = this._foreColor;
            this.mLabel.Text = this.msg;
            this.mLabel.AutoSize = true;
            this.panelControl1.Controls.Add(this.mLabel);
            this.mLabel.Visible = true;
        }

        /// <summary>
        /// Each tick moves the label 3 pixels left. With a 362-pixel panel and a 200-pixel label, x
        /// goes 362, 359, … and reaches −202 on tick 188, which passes the −200 test and resets x
        /// to 362. The wrap point uses the width captured in InitScrollShow, so resizing the
        /// control later does not change it.
        /// </summary>
        private void ScrollShow()
        {
            this.mPostionX -= 3;
            this.mLabel.Location = new Point(this.mPostionX, this.mPostionY);
            if (this.mPostionX <= -this.mLabel.Size.Width)
            {
                this.mPostionX = this.mWidth;
            }
            this.mLabel.Visible = true;
        }

        /// <summary>
        /// Each timer tick advances the scroll by one step, so scrolling speed depends on the
        /// timer's interval.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            this.mTime += 0.1;
            this.ScrollShow();
        }

        private void XtraUCScroll_Load(object sender, EventArgs e)
        {
        }
    }
}
