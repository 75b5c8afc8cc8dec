namespace SelsaRo.U8.OrderCenter.PopDevRefCtrl
{
    partial class CustomDevExpress
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            DevExpress.XtraBars.Bar bar;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomDevExpress));
            this.BEISearchTxt = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.bBISearch = new DevExpress.XtraBars.BarButtonItem();
            this.bBISubmit = new DevExpress.XtraBars.BarButtonItem();
            this.bt_checkAll = new DevExpress.XtraBars.BarButtonItem();
            this.bBIReturn = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.bEItext = new DevExpress.XtraBars.BarEditItem();
            this.bBIFilter = new DevExpress.XtraBars.BarButtonItem();
            this.bBISubmmit = new DevExpress.XtraBars.BarButtonItem();
            this.bBICancel = new DevExpress.XtraBars.BarButtonItem();
            this.bSIStatic = new DevExpress.XtraBars.BarStaticItem();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.barDockControl5 = new DevExpress.XtraBars.BarDockControl();
            this.DEVGridControl = new DevExpress.XtraGrid.GridControl();
            this.DEVContent = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.bMControl = new DevExpress.XtraBars.BarManager();
            this.bar3 = new DevExpress.XtraBars.Bar();
            this.lblCurrentPage = new DevExpress.XtraBars.BarButtonItem();
            this.lblPageCount = new DevExpress.XtraBars.BarButtonItem();
            this.txtPageSize = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit7 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.lblAllPage = new DevExpress.XtraBars.BarButtonItem();
            this.lblAllLineNo = new DevExpress.XtraBars.BarButtonItem();
            this.bt_previous = new DevExpress.XtraBars.BarButtonItem();
            this.bt_first = new DevExpress.XtraBars.BarButtonItem();
            this.bt_end = new DevExpress.XtraBars.BarButtonItem();
            this.bt_next = new DevExpress.XtraBars.BarButtonItem();
            this.lb_goto = new DevExpress.XtraBars.BarStaticItem();
            this.txt_goto = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemTextEdit5 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.bt_goto = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem3 = new DevExpress.XtraBars.BarStaticItem();
            this.repositoryItemTextEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemTextEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.repositoryItemTextEdit6 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.splitter1 = new System.Windows.Forms.Splitter();
            bar = new DevExpress.XtraBars.Bar();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DEVGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DEVContent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bMControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit6)).BeginInit();
            this.SuspendLayout();
            // 
            // bar
            // 
            bar.BarName = "Main menu";
            bar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            bar.DockCol = 0;
            bar.DockRow = 0;
            bar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BEISearchTxt),
            new DevExpress.XtraBars.LinkPersistInfo(this.bBISearch),
            new DevExpress.XtraBars.LinkPersistInfo(this.bBISubmit),
            new DevExpress.XtraBars.LinkPersistInfo(this.bt_checkAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.bBIReturn)});
            bar.OptionsBar.DisableCustomization = true;
            bar.OptionsBar.MultiLine = true;
            bar.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(bar, "bar");
            // 
            // BEISearchTxt
            // 
            resources.ApplyResources(this.BEISearchTxt, "BEISearchTxt");
            this.BEISearchTxt.Edit = this.repositoryItemTextEdit1;
            this.BEISearchTxt.Id = 3;
            this.BEISearchTxt.Name = "BEISearchTxt";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.ValidateOnEnterKey = true;
            this.repositoryItemTextEdit1.EditValueChanged += new System.EventHandler(this.repositoryItemTextEdit1_EditValueChanged);
            this.repositoryItemTextEdit1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.repositoryItemTextEdit1_KeyDown);
            // 
            // bBISearch
            // 
            resources.ApplyResources(this.bBISearch, "bBISearch");
            this.bBISearch.Id = 0;
            this.bBISearch.Name = "bBISearch";
            this.bBISearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bBISearch_ItemClick);
            // 
            // bBISubmit
            // 
            resources.ApplyResources(this.bBISubmit, "bBISubmit");
            this.bBISubmit.Id = 1;
            this.bBISubmit.Name = "bBISubmit";
            this.bBISubmit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bBISubmit_ItemClick);
            // 
            // bt_checkAll
            // 
            resources.ApplyResources(this.bt_checkAll, "bt_checkAll");
            this.bt_checkAll.Id = 28;
            this.bt_checkAll.Name = "bt_checkAll";
            this.bt_checkAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bt_checkAll_ItemClick);
            // 
            // bBIReturn
            // 
            resources.ApplyResources(this.bBIReturn, "bBIReturn");
            this.bBIReturn.Id = 2;
            this.bBIReturn.Name = "bBIReturn";
            this.bBIReturn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bBIReturn_ItemClick);
            // 
            // repositoryItemTextEdit2
            // 
            resources.ApplyResources(this.repositoryItemTextEdit2, "repositoryItemTextEdit2");
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // bEItext
            // 
            resources.ApplyResources(this.bEItext, "bEItext");
            this.bEItext.Edit = this.repositoryItemTextEdit2;
            this.bEItext.Id = 7;
            this.bEItext.Name = "bEItext";
            // 
            // bBIFilter
            // 
            resources.ApplyResources(this.bBIFilter, "bBIFilter");
            this.bBIFilter.Id = 6;
            this.bBIFilter.Name = "bBIFilter";
            // 
            // bBISubmmit
            // 
            resources.ApplyResources(this.bBISubmmit, "bBISubmmit");
            this.bBISubmmit.Id = 0;
            this.bBISubmmit.Name = "bBISubmmit";
            // 
            // bBICancel
            // 
            resources.ApplyResources(this.bBICancel, "bBICancel");
            this.bBICancel.Id = 2;
            this.bBICancel.Name = "bBICancel";
            // 
            // bSIStatic
            // 
            this.bSIStatic.Id = 5;
            this.bSIStatic.Name = "bSIStatic";
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = null;
            // 
            // barButtonItem2
            // 
            resources.ApplyResources(this.barButtonItem2, "barButtonItem2");
            this.barButtonItem2.Id = 0;
            this.barButtonItem2.Name = "barButtonItem2";
            // 
            // barButtonItem3
            // 
            resources.ApplyResources(this.barButtonItem3, "barButtonItem3");
            this.barButtonItem3.Id = 2;
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Id = 5;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // barButtonItem1
            // 
            resources.ApplyResources(this.barButtonItem1, "barButtonItem1");
            this.barButtonItem1.Id = 6;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // barEditItem1
            // 
            resources.ApplyResources(this.barEditItem1, "barEditItem1");
            this.barEditItem1.Edit = null;
            this.barEditItem1.Id = 7;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // barDockControl5
            // 
            this.barDockControl5.CausesValidation = false;
            resources.ApplyResources(this.barDockControl5, "barDockControl5");
            this.barDockControl5.Manager = null;
            // 
            // DEVGridControl
            // 
            this.DEVGridControl.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.DEVGridControl, "DEVGridControl");
            this.DEVGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DEVGridControl.MainView = this.DEVContent;
            this.DEVGridControl.Name = "DEVGridControl";
            this.DEVGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.DEVContent});
            this.DEVGridControl.Click += new System.EventHandler(this.DEVGridControl_Click);
            // 
            // DEVContent
            // 
            this.DEVContent.GridControl = this.DEVGridControl;
            this.DEVContent.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.DEVContent.Name = "DEVContent";
            this.DEVContent.OptionsView.AllowHtmlDrawGroups = false;
            this.DEVContent.OptionsView.ShowAutoFilterRow = true;
            this.DEVContent.OptionsView.ShowGroupPanel = false;
            this.DEVContent.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Always;
            this.DEVContent.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.DEVContent_CellValueChanged);
            this.DEVContent.DoubleClick += new System.EventHandler(this.DEVContent_DoubleClick);
            // 
            // bMControl
            // 
            this.bMControl.AllowCustomization = false;
            this.bMControl.AllowMoveBarOnToolbar = false;
            this.bMControl.AllowQuickCustomization = false;
            this.bMControl.AllowShowToolbarsPopup = false;
            this.bMControl.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            bar,
            this.bar3});
            this.bMControl.DockControls.Add(this.barDockControlTop);
            this.bMControl.DockControls.Add(this.barDockControlBottom);
            this.bMControl.DockControls.Add(this.barDockControlLeft);
            this.bMControl.DockControls.Add(this.barDockControl1);
            this.bMControl.Form = this;
            this.bMControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.bBISearch,
            this.bBISubmit,
            this.bBIReturn,
            this.BEISearchTxt,
            this.barStaticItem2,
            this.barStaticItem3,
            this.bt_previous,
            this.bt_first,
            this.bt_end,
            this.bt_next,
            this.lb_goto,
            this.txt_goto,
            this.bt_goto,
            this.bt_checkAll,
            this.txtPageSize,
            this.lblPageCount,
            this.lblAllPage,
            this.lblAllLineNo,
            this.lblCurrentPage});
            this.bMControl.MainMenu = bar;
            this.bMControl.MaxItemId = 38;
            this.bMControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemTextEdit3,
            this.repositoryItemTextEdit4,
            this.repositoryItemTextEdit5,
            this.repositoryItemTextEdit6,
            this.repositoryItemTextEdit7});
            this.bMControl.StatusBar = this.bar3;
            // 
            // bar3
            // 
            this.bar3.BarName = "Status bar";
            this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.bar3.DockCol = 0;
            this.bar3.DockRow = 0;
            this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.lblCurrentPage),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblPageCount),
            new DevExpress.XtraBars.LinkPersistInfo(this.txtPageSize),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblAllPage),
            new DevExpress.XtraBars.LinkPersistInfo(this.lblAllLineNo),
            new DevExpress.XtraBars.LinkPersistInfo(this.bt_previous, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.bt_first),
            new DevExpress.XtraBars.LinkPersistInfo(this.bt_end),
            new DevExpress.XtraBars.LinkPersistInfo(this.bt_next),
            new DevExpress.XtraBars.LinkPersistInfo(this.lb_goto),
            new DevExpress.XtraBars.LinkPersistInfo(this.txt_goto),
            new DevExpress.XtraBars.LinkPersistInfo(this.bt_goto)});
            this.bar3.OptionsBar.AllowQuickCustomization = false;
            this.bar3.OptionsBar.DrawDragBorder = false;
            this.bar3.OptionsBar.MultiLine = true;
            this.bar3.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar3, "bar3");
            // 
            // lblCurrentPage
            // 
            resources.ApplyResources(this.lblCurrentPage, "lblCurrentPage");
            this.lblCurrentPage.Id = 37;
            this.lblCurrentPage.Name = "lblCurrentPage";
            // 
            // lblPageCount
            // 
            resources.ApplyResources(this.lblPageCount, "lblPageCount");
            this.lblPageCount.Id = 34;
            this.lblPageCount.Name = "lblPageCount";
            // 
            // txtPageSize
            // 
            this.txtPageSize.Edit = this.repositoryItemTextEdit7;
            this.txtPageSize.Id = 33;
            this.txtPageSize.Name = "txtPageSize";
            this.txtPageSize.EditValueChanged += new System.EventHandler(this.txtPageSize_EditValueChanged);
            // 
            // repositoryItemTextEdit7
            // 
            this.repositoryItemTextEdit7.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this.repositoryItemTextEdit7, "repositoryItemTextEdit7");
            this.repositoryItemTextEdit7.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.repositoryItemTextEdit7.Name = "repositoryItemTextEdit7";
            // 
            // lblAllPage
            // 
            resources.ApplyResources(this.lblAllPage, "lblAllPage");
            this.lblAllPage.Id = 35;
            this.lblAllPage.Name = "lblAllPage";
            // 
            // lblAllLineNo
            // 
            resources.ApplyResources(this.lblAllLineNo, "lblAllLineNo");
            this.lblAllLineNo.Id = 36;
            this.lblAllLineNo.Name = "lblAllLineNo";
            // 
            // bt_previous
            // 
            resources.ApplyResources(this.bt_previous, "bt_previous");
            this.bt_previous.Id = 9;
            this.bt_previous.Name = "bt_previous";
            this.bt_previous.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bt_previous_ItemClick);
            // 
            // bt_first
            // 
            resources.ApplyResources(this.bt_first, "bt_first");
            this.bt_first.Id = 10;
            this.bt_first.Name = "bt_first";
            this.bt_first.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bt_first_ItemClick);
            // 
            // bt_end
            // 
            resources.ApplyResources(this.bt_end, "bt_end");
            this.bt_end.Id = 11;
            this.bt_end.Name = "bt_end";
            this.bt_end.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bt_end_ItemClick);
            // 
            // bt_next
            // 
            resources.ApplyResources(this.bt_next, "bt_next");
            this.bt_next.Id = 12;
            this.bt_next.Name = "bt_next";
            this.bt_next.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bt_next_ItemClick);
            // 
            // lb_goto
            // 
            resources.ApplyResources(this.lb_goto, "lb_goto");
            this.lb_goto.Id = 14;
            this.lb_goto.Name = "lb_goto";
            // 
            // txt_goto
            // 
            resources.ApplyResources(this.txt_goto, "txt_goto");
            this.txt_goto.Edit = this.repositoryItemTextEdit5;
            this.txt_goto.Id = 22;
            this.txt_goto.Name = "txt_goto";
            this.txt_goto.EditValueChanged += new System.EventHandler(this.txt_goto_EditValueChanged);
            // 
            // repositoryItemTextEdit5
            // 
            this.repositoryItemTextEdit5.Name = "repositoryItemTextEdit5";
            // 
            // bt_goto
            // 
            resources.ApplyResources(this.bt_goto, "bt_goto");
            this.bt_goto.Id = 24;
            this.bt_goto.Name = "bt_goto";
            this.bt_goto.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bt_goto_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.bMControl;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.bMControl;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.bMControl;
            // 
            // barDockControl1
            // 
            this.barDockControl1.CausesValidation = false;
            resources.ApplyResources(this.barDockControl1, "barDockControl1");
            this.barDockControl1.Manager = this.bMControl;
            // 
            // barStaticItem2
            // 
            this.barStaticItem2.Id = 25;
            this.barStaticItem2.Name = "barStaticItem2";
            // 
            // barStaticItem3
            // 
            this.barStaticItem3.Id = 26;
            this.barStaticItem3.Name = "barStaticItem3";
            // 
            // repositoryItemTextEdit3
            // 
            this.repositoryItemTextEdit3.Name = "repositoryItemTextEdit3";
            // 
            // repositoryItemTextEdit4
            // 
            this.repositoryItemTextEdit4.Name = "repositoryItemTextEdit4";
            // 
            // repositoryItemTextEdit6
            // 
            this.repositoryItemTextEdit6.Name = "repositoryItemTextEdit6";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // CustomDevExpress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.DEVGridControl);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControl5);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControl1);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "CustomDevExpress";
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DEVGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DEVContent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bMControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit6)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarEditItem bEItext;
        private DevExpress.XtraBars.BarButtonItem bBIFilter;
        private DevExpress.XtraBars.BarButtonItem bBISubmmit;
        private DevExpress.XtraBars.BarButtonItem bBICancel;
        private DevExpress.XtraBars.BarStaticItem bSIStatic;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarDockControl barDockControl5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraGrid.GridControl DEVGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView DEVContent;
        private DevExpress.XtraBars.BarManager bMControl;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarEditItem BEISearchTxt;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraBars.BarButtonItem bBISearch;
        private DevExpress.XtraBars.BarButtonItem bBISubmit;
        private DevExpress.XtraBars.BarButtonItem bBIReturn;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraBars.BarStaticItem barStaticItem3;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit3;
        private DevExpress.XtraBars.BarButtonItem bt_previous;
        private DevExpress.XtraBars.BarButtonItem bt_first;
        private DevExpress.XtraBars.BarButtonItem bt_end;
        private DevExpress.XtraBars.BarButtonItem bt_next;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit4;
        private DevExpress.XtraBars.BarStaticItem lb_goto;
        private DevExpress.XtraBars.BarEditItem txt_goto;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit5;
        private System.Windows.Forms.Splitter splitter1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit6;
        private DevExpress.XtraBars.BarButtonItem bt_goto;
        private DevExpress.XtraBars.BarButtonItem bt_checkAll;
        private DevExpress.XtraBars.BarButtonItem lblCurrentPage;
        private DevExpress.XtraBars.BarButtonItem lblPageCount;
        private DevExpress.XtraBars.BarEditItem txtPageSize;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit7;
        private DevExpress.XtraBars.BarButtonItem lblAllPage;
        private DevExpress.XtraBars.BarButtonItem lblAllLineNo;
    }
}
