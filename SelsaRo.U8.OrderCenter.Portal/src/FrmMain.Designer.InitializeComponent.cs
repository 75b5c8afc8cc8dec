namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmMain
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法：上方工具栏、过滤条件、订单列表、分页栏，下方订单明细
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuBatModHead = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuBatModBody = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuLock = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUnLock = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReCalcWeight = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuUnShipLot = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAutoBatch = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAutoPosition = new System.Windows.Forms.ToolStripMenuItem();
            this.giftReCal = new System.Windows.Forms.ToolStripMenuItem();
            this.upLoadFlagAndMemo = new System.Windows.Forms.ToolStripMenuItem();
            this.lockTrade = new System.Windows.Forms.ToolStripMenuItem();
            this.unlockTrade = new System.Windows.Forms.ToolStripMenuItem();
            this.tmInvoice = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.bdnInfo = new System.Windows.Forms.BindingNavigator(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblLastPage = new System.Windows.Forms.ToolStripLabel();
            this.tslblNext = new System.Windows.Forms.ToolStripLabel();
            this.tslblPrevious = new System.Windows.Forms.ToolStripLabel();
            this.tslblFirstPage = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
            this.tsTxtCurrentPage = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel8 = new System.Windows.Forms.ToolStripLabel();
            this.tsTxtPageRows = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel7 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblTotalPages = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tslblTotalRows = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSelectCount = new System.Windows.Forms.ToolStripLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ebFilterCtrl1 = new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridVch_list = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.chkLookCL = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.contextMenuStrip1.SuspendLayout();
            this.bdnInfo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.splitContainerControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuBatModHead,
            this.MenuBatModBody,
            this.MenuLock,
            this.MenuUnLock,
            this.MenuReCalcWeight,
            this.MenuUnShipLot,
            this.MenuAutoBatch,
            this.MenuAutoPosition,
            this.giftReCal,
            this.upLoadFlagAndMemo,
            this.lockTrade,
            this.unlockTrade,
            this.tmInvoice});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            this.MenuBatModHead.Name = "MenuBatModHead";
            this.MenuBatModHead.Text = "批量修改";
            this.MenuBatModHead.Click += new System.EventHandler(this.MenuBatModHead_Click);
            this.MenuBatModBody.Name = "MenuBatModBody";
            this.MenuBatModBody.Text = "批改表体";
            this.MenuBatModBody.Click += new System.EventHandler(this.MenuBatModBody_Click_1);
            this.MenuLock.Name = "MenuLock";
            this.MenuLock.Text = "锁定";
            this.MenuLock.Click += new System.EventHandler(this.MenuLock_Click);
            this.MenuUnLock.Name = "MenuUnLock";
            this.MenuUnLock.Text = "解锁";
            this.MenuUnLock.Click += new System.EventHandler(this.MenuUnLock_Click);
            this.MenuReCalcWeight.Name = "MenuReCalcWeight";
            this.MenuReCalcWeight.Text = "重算物流";
            this.MenuReCalcWeight.Click += new System.EventHandler(this.MenuReCalcWeight_Click);
            this.MenuUnShipLot.Name = "MenuUnShipLot";
            this.MenuUnShipLot.Text = "取消发货批次";
            this.MenuUnShipLot.Click += new System.EventHandler(this.MenuUnShipLot_Click);
            this.MenuAutoBatch.Name = "MenuAutoBatch";
            this.MenuAutoBatch.Text = "自动指定批号";
            this.MenuAutoBatch.Click += new System.EventHandler(this.MenuAutoBatch_Click);
            this.MenuAutoPosition.Name = "MenuAutoPosition";
            this.MenuAutoPosition.Text = "自动指定批号货位";
            this.MenuAutoPosition.Click += new System.EventHandler(this.MenuAutoPosition_Click);
            this.giftReCal.Name = "giftReCal";
            this.giftReCal.Text = "礼品重算";
            this.giftReCal.Click += new System.EventHandler(this.giftReCal_Click);
            this.upLoadFlagAndMemo.Name = "upLoadFlagAndMemo";
            this.upLoadFlagAndMemo.Text = "上传旗帜备注";
            this.upLoadFlagAndMemo.Click += new System.EventHandler(this.upLoadFlagAndMemo_Click);
            this.lockTrade.Name = "lockTrade";
            this.lockTrade.Text = "一键锁单";
            this.lockTrade.Click += new System.EventHandler(this.lockTrade_Click);
            this.unlockTrade.Name = "unlockTrade";
            this.unlockTrade.Text = "一键解锁";
            this.unlockTrade.Click += new System.EventHandler(this.unlockTrade_Click);
            this.tmInvoice.Name = "tmInvoice";
            this.tmInvoice.Text = "天猫开票";
            this.tmInvoice.Click += new System.EventHandler(this.tmInvoice_Click);
            // 
            // bdnInfo 分页栏
            // 
            this.bdnInfo.AddNewItem = null;
            this.bdnInfo.CountItem = null;
            this.bdnInfo.DeleteItem = null;
            this.bdnInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bdnInfo.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1,
            this.tslblLastPage,
            this.tslblNext,
            this.tslblPrevious,
            this.tslblFirstPage,
            this.toolStripSeparator2,
            this.toolStripLabel6,
            this.tsTxtCurrentPage,
            this.toolStripLabel5,
            this.toolStripSeparator4,
            this.toolStripLabel8,
            this.tsTxtPageRows,
            this.toolStripLabel7,
            this.toolStripSeparator3,
            this.tslblTotalPages,
            this.toolStripSeparator5,
            this.tslblTotalRows,
            this.toolStripSeparator6,
            this.toolStripSelectCount});
            this.bdnInfo.MoveFirstItem = null;
            this.bdnInfo.MoveLastItem = null;
            this.bdnInfo.MoveNextItem = null;
            this.bdnInfo.MovePreviousItem = null;
            this.bdnInfo.Name = "bdnInfo";
            this.bdnInfo.PositionItem = null;
            this.bdnInfo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tslblLastPage.IsLink = true;
            this.tslblLastPage.Name = "tslblLastPage";
            this.tslblLastPage.Text = "末页";
            this.tslblLastPage.Click += new System.EventHandler(this.tslblLastPage_Click);
            this.tslblNext.IsLink = true;
            this.tslblNext.Name = "tslblNext";
            this.tslblNext.Text = "下一页";
            this.tslblNext.Click += new System.EventHandler(this.tslblNext_Click);
            this.tslblPrevious.IsLink = true;
            this.tslblPrevious.Name = "tslblPrevious";
            this.tslblPrevious.Text = "上一页";
            this.tslblPrevious.Click += new System.EventHandler(this.tslblPrevious_Click);
            this.tslblFirstPage.IsLink = true;
            this.tslblFirstPage.Name = "tslblFirstPage";
            this.tslblFirstPage.Text = "首页";
            this.tslblFirstPage.Click += new System.EventHandler(this.tslblFirstPage_Click);
            this.toolStripLabel6.Name = "toolStripLabel6";
            this.toolStripLabel6.Text = "页";
            this.tsTxtCurrentPage.Name = "tsTxtCurrentPage";
            this.tsTxtCurrentPage.Size = new System.Drawing.Size(40, 23);
            this.tsTxtCurrentPage.TextBox.MinimumSize = new System.Drawing.Size(40, 0);
            // 挂在内部文本框上：每次改值只触发一次（Mono 的 ToolStripTextBox 会先以空文本再触发一次）
            this.tsTxtCurrentPage.TextBox.TextChanged += new System.EventHandler(this.tsTxtCurrentPage_TextChanged);
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Text = "当前";
            this.toolStripLabel8.Name = "toolStripLabel8";
            this.toolStripLabel8.Text = "行";
            this.tsTxtPageRows.Name = "tsTxtPageRows";
            this.tsTxtPageRows.Size = new System.Drawing.Size(49, 23);
            this.tsTxtPageRows.TextBox.MinimumSize = new System.Drawing.Size(49, 0);
            this.toolStripLabel7.Name = "toolStripLabel7";
            this.toolStripLabel7.Text = "每页";
            this.tslblTotalPages.Name = "tslblTotalPages";
            this.tslblTotalPages.Tag = "共{0}页";
            this.tslblTotalPages.Text = "共{0}页";
            this.tslblTotalRows.Name = "tslblTotalRows";
            this.tslblTotalRows.Text = "共{0}条记录";
            this.toolStripSelectCount.Name = "toolStripSelectCount";
            this.toolStripSelectCount.Text = "已选择{0}条记录";
            // 
            // tableLayoutPanel1 行0工具栏（loadFrm 加入）、行1过滤条件、行2列表、行3分页
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ebFilterCtrl1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.gridControl1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.bdnInfo, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            // 
            // ebFilterCtrl1
            // 
            this.ebFilterCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebFilterCtrl1.Margin = new System.Windows.Forms.Padding(0);
            this.ebFilterCtrl1.Name = "ebFilterCtrl1";
            this.ebFilterCtrl1.SearchClick += new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl.SearchClickHandler(this.ebFilterCtrl1_SearchClick);
            // 
            // gridControl1
            // 
            this.gridControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.MainView = this.gridVch_list;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridVch_list});
            // 
            // gridVch_list
            // 
            this.gridVch_list.GridControl = this.gridControl1;
            this.gridVch_list.Name = "gridVch_list";
            this.gridVch_list.OptionsView.ShowGroupPanel = false;
            this.gridVch_list.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridVch_list_RowStyle);
            this.gridVch_list.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridVch_list_PopupMenuShowing);
            this.gridVch_list.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridVch_list_KeyDown);
            this.gridVch_list.DoubleClick += new System.EventHandler(this.gridList_DoubleClick);
            // 
            // splitContainerControl1 上方列表，下方订单明细
            // 
            this.splitContainerControl1.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainerControl1.Panel2.Controls.Add(this.layoutControl1);
            this.splitContainerControl1.SplitterPosition = 450;
            this.splitContainerControl1.SplitGroupPanelCollapsed += new DevExpress.XtraEditors.SplitGroupPanelCollapsedEventHandler(this.splitContainerControl1_SplitGroupPanelCollapsed);
            // 
            // layoutControl1 “查看存量”勾选在上，明细面板在下
            // 
            this.layoutControl1.Controls.Add(this.chkLookCL);
            this.layoutControl1.Controls.Add(this.panelControl2);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.chkLookCL.Name = "chkLookCL";
            this.chkLookCL.Properties.Caption = "查看存量";
            this.chkLookCL.Size = new System.Drawing.Size(120, 22);
            this.chkLookCL.CheckedChanged += new System.EventHandler(this.chkLookCL_CheckedChanged);
            this.panelControl2.Name = "panelControl2";
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.layoutControlItem1});
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(1200, 224);
            this.layoutControlGroup1.TextVisible = false;
            this.layoutControlItem2.Control = this.chkLookCL;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(1200, 26);
            this.layoutControlItem2.TextVisible = false;
            this.layoutControlItem1.Control = this.panelControl2;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 26);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(1200, 198);
            this.layoutControlItem1.TextVisible = false;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 678);
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "FrmMain";
            this.Text = "订单";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmDemo_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmMain_FormClosed);
            this.Resize += new System.EventHandler(this.FrmDemo_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.bdnInfo.ResumeLayout(false);
            this.bdnInfo.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainerControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
