namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FormPortal
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPortal));
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            this.outerTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.innerTabControl = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPage3 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage4 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroupOrder = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarTradeVouch = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarApprove = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarApprove_fin = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarPrint = new DevExpress.XtraNavBar.NavBarItem();
            this.nBItemInspection = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarWeighing = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarShip = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarAll = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarServicecustomerSearchTrade = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarLog = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupRefund = new DevExpress.XtraNavBar.NavBarGroup();
            this.NavRefundSource = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarRefundList = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarTMExchange = new DevExpress.XtraNavBar.NavBarItem();
            this.navRefundOrderTMExchange = new DevExpress.XtraNavBar.NavBarItem();
            this.navRefundSourceJD = new DevExpress.XtraNavBar.NavBarItem();
            this.navRefundOrderJD = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarGroupExosystem = new DevExpress.XtraNavBar.NavBarGroup();
            this.navQMWMS = new DevExpress.XtraNavBar.NavBarItem();
            this.navQMRefundWMS = new DevExpress.XtraNavBar.NavBarItem();
            this.navChannelTrade = new DevExpress.XtraNavBar.NavBarItem();
            this.navChannelRefund = new DevExpress.XtraNavBar.NavBarItem();
            this.navSFWMSDelivey = new DevExpress.XtraNavBar.NavBarItem();
            this.navSFRefundWMS = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItem2 = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItemProDetail = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarStockQuery = new DevExpress.XtraNavBar.NavBarItem();
            this.navBarItem1 = new DevExpress.XtraNavBar.NavBarItem();
            this.bindingNavigator1 = new System.Windows.Forms.BindingNavigator(this.components);
            this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelDate = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelUser = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelAcc = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelServer = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelTenancy = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabelVer = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.userOrgCtrl1 = new UserOrgCtrl();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.outerTabControl)).BeginInit();
            this.outerTabControl.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.innerTabControl)).BeginInit();
            this.innerTabControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).BeginInit();
            this.bindingNavigator1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // outerTabControl
            // 
            this.outerTabControl.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InActiveTabPageHeaderAndOnMouseHover;
            this.outerTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outerTabControl.Location = new System.Drawing.Point(0, 0);
            this.outerTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.outerTabControl.Name = "outerTabControl";
            this.outerTabControl.SelectedTabPage = this.xtraTabPage1;
            this.outerTabControl.Size = new System.Drawing.Size(1030, 664);
            this.outerTabControl.TabIndex = 1;
            this.outerTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage1,
            this.xtraTabPage2});
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.AutoScroll = true;
            this.xtraTabPage1.Controls.Add(this.innerTabControl);
            this.xtraTabPage1.Margin = new System.Windows.Forms.Padding(0);
            this.xtraTabPage1.MaximumSize = new System.Drawing.Size(817, 0);
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(817, 645);
            // 
            // innerTabControl
            // 
            this.innerTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.innerTabControl.Location = new System.Drawing.Point(0, 0);
            this.innerTabControl.Margin = new System.Windows.Forms.Padding(0);
            this.innerTabControl.Name = "innerTabControl";
            this.innerTabControl.SelectedTabPage = this.xtraTabPage3;
            this.innerTabControl.Size = new System.Drawing.Size(817, 645);
            this.innerTabControl.TabIndex = 0;
            this.innerTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPage3,
            this.xtraTabPage4});
            // 
            // xtraTabPage3
            // 
            this.xtraTabPage3.AutoScroll = true;
            this.xtraTabPage3.Margin = new System.Windows.Forms.Padding(0);
            this.xtraTabPage3.Name = "xtraTabPage3";
            this.xtraTabPage3.Size = new System.Drawing.Size(811, 616);
            this.xtraTabPage3.Text = "xtraTabPage3";
            // 
            // xtraTabPage4
            // 
            this.xtraTabPage4.Margin = new System.Windows.Forms.Padding(0);
            this.xtraTabPage4.Name = "xtraTabPage4";
            this.xtraTabPage4.Size = new System.Drawing.Size(811, 616);
            this.xtraTabPage4.Text = "xtraTabPage4";
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Margin = new System.Windows.Forms.Padding(0);
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(1024, 645);
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = this.navBarGroupOrder;
            this.navBarControl1.AllowHorizontalResizing = DevExpress.Utils.DefaultBoolean.True;
            this.navBarControl1.Appearance.Background.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
            this.navBarControl1.Appearance.ButtonPressed.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.navBarControl1.ExplorerBarStretchLastGroup = true;
            this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroupOrder,
            this.navBarGroupRefund,
            this.navBarGroupExosystem});
            this.navBarControl1.HotTrackedItemCursor = System.Windows.Forms.Cursors.Arrow;
            this.navBarControl1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.navBarControl1.Items.AddRange(new DevExpress.XtraNavBar.NavBarItem[] {
            this.navBarApprove,
            this.navBarPrint,
            this.navBarAll,
            this.navBarShip,
            this.navBarLog,
            this.navBarRefundList,
            this.navBarItemProDetail,
            this.navBarStockQuery,
            this.navBarItem1,
            this.navBarApprove_fin,
            this.navBarTradeVouch,
            this.NavRefundSource,
            this.navQMWMS,
            this.navQMRefundWMS,
            this.navChannelTrade,
            this.navChannelRefund,
            this.navBarTMExchange,
            this.navSFWMSDelivey,
            this.navRefundOrderTMExchange,
            this.navSFRefundWMS,
            this.navRefundSourceJD,
            this.navRefundOrderJD,
            this.navBarWeighing,
            this.navBarServicecustomerSearchTrade,
            this.navBarItem2,
            this.nBItemInspection});
            this.navBarControl1.Location = new System.Drawing.Point(0, 82);
            this.navBarControl1.LookAndFeel.SkinMaskColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.navBarControl1.MinimumSize = new System.Drawing.Size(117, 0);
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsLayout.StoreAppearance = true;
            this.navBarControl1.OptionsNavPane.AllowOptionsMenuItem = true;
            this.navBarControl1.OptionsNavPane.ExpandedWidth = 117;
            this.navBarControl1.OptionsNavPane.PopupFormSize = new System.Drawing.Size(1000, 1000);
            this.navBarControl1.OptionsNavPane.ShowGroupImageInHeader = true;
            this.navBarControl1.OptionsNavPane.ShowOverflowPanel = false;
            this.navBarControl1.PaintStyleKind = DevExpress.XtraNavBar.NavBarViewKind.NavigationPane;
            this.navBarControl1.Size = new System.Drawing.Size(117, 595);
            this.navBarControl1.TabIndex = 2;
            this.navBarControl1.TabStop = true;
            this.navBarControl1.Text = "navBarControl1";
            this.navBarControl1.View = new DevExpress.XtraNavBar.ViewInfo.StandardSkinNavigationPaneViewInfoRegistrator("DevExpress Style");
            this.navBarControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.navBarControl1_KeyDown);
            // 
            // navBarGroupOrder
            // 
            this.navBarGroupOrder.Caption = "订单处理";
            this.navBarGroupOrder.DragDropFlags = ((DevExpress.XtraNavBar.NavBarDragDrop)((((DevExpress.XtraNavBar.NavBarDragDrop.Default | DevExpress.XtraNavBar.NavBarDragDrop.AllowDrag) 
            | DevExpress.XtraNavBar.NavBarDragDrop.AllowDrop) 
            | DevExpress.XtraNavBar.NavBarDragDrop.AllowOuterDrop)));
            this.navBarGroupOrder.Expanded = true;
            this.navBarGroupOrder.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.LargeIconsList;
            this.navBarGroupOrder.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarGroupOrder.ImageOptions.SmallImage")));
            this.navBarGroupOrder.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarTradeVouch),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarApprove),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarApprove_fin),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarPrint),
            new DevExpress.XtraNavBar.NavBarItemLink(this.nBItemInspection),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarWeighing),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarShip),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarAll),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarServicecustomerSearchTrade),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarLog)});
            this.navBarGroupOrder.Name = "navBarGroupOrder";
            // 
            // navBarTradeVouch
            // 
            this.navBarTradeVouch.Caption = "原单管理";
            this.navBarTradeVouch.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarTradeVouch.ImageOptions.LargeImage")));
            this.navBarTradeVouch.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarTradeVouch.ImageOptions.SmallImage")));
            this.navBarTradeVouch.Name = "navBarTradeVouch";
            this.navBarTradeVouch.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarTradeVouch_LinkClicked);
            // 
            // navBarApprove
            // 
            this.navBarApprove.Caption = "订单客审";
            this.navBarApprove.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarApprove.ImageOptions.LargeImage")));
            this.navBarApprove.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarApprove.ImageOptions.SmallImage")));
            this.navBarApprove.Name = "navBarApprove";
            this.navBarApprove.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarApprove_LinkClicked);
            // 
            // navBarApprove_fin
            // 
            this.navBarApprove_fin.Caption = "订单财审";
            this.navBarApprove_fin.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarApprove_fin.ImageOptions.LargeImage")));
            this.navBarApprove_fin.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarApprove_fin.ImageOptions.SmallImage")));
            this.navBarApprove_fin.Name = "navBarApprove_fin";
            this.navBarApprove_fin.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarApprove_fin_LinkClicked);
            // 
            // navBarPrint
            // 
            this.navBarPrint.Caption = "单据打印";
            this.navBarPrint.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarPrint.ImageOptions.LargeImage")));
            this.navBarPrint.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarPrint.ImageOptions.SmallImage")));
            this.navBarPrint.Name = "navBarPrint";
            this.navBarPrint.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarItem2_LinkClicked);
            // 
            // nBItemInspection
            // 
            this.nBItemInspection.Caption = "订单验货";
            this.nBItemInspection.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("nBItemInspection.ImageOptions.LargeImage")));
            this.nBItemInspection.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("nBItemInspection.ImageOptions.SmallImage")));
            this.nBItemInspection.Name = "nBItemInspection";
            this.nBItemInspection.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.nBItemInspection_LinkClicked);
            // 
            // navBarWeighing
            // 
            this.navBarWeighing.Caption = "订单称重";
            this.navBarWeighing.ImageOptions.LargeImage = global::SelsaRo.U8.OrderCenter.Portal.Properties.Resources.weight;
            this.navBarWeighing.ImageOptions.SmallImage = global::SelsaRo.U8.OrderCenter.Portal.Properties.Resources.weight16;
            this.navBarWeighing.Name = "navBarWeighing";
            this.navBarWeighing.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarWeighing_LinkClicked);
            // 
            // navBarShip
            // 
            this.navBarShip.Caption = "订单发货";
            this.navBarShip.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarShip.ImageOptions.LargeImage")));
            this.navBarShip.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarShip.ImageOptions.SmallImage")));
            this.navBarShip.Name = "navBarShip";
            this.navBarShip.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarShip_LinkClicked);
            // 
            // navBarAll
            // 
            this.navBarAll.Caption = "订单列表";
            this.navBarAll.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarAll.ImageOptions.LargeImage")));
            this.navBarAll.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarAll.ImageOptions.SmallImage")));
            this.navBarAll.Name = "navBarAll";
            this.navBarAll.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarItem5_LinkClicked);
            // 
            // navBarServicecustomerSearchTrade
            // 
            this.navBarServicecustomerSearchTrade.Caption = "客服查单";
            this.navBarServicecustomerSearchTrade.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarServicecustomerSearchTrade.ImageOptions.LargeImage")));
            this.navBarServicecustomerSearchTrade.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarServicecustomerSearchTrade.ImageOptions.SmallImage")));
            this.navBarServicecustomerSearchTrade.Name = "navBarServicecustomerSearchTrade";
            this.navBarServicecustomerSearchTrade.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarServicecustomerSearchTrade_LinkClicked);
            // 
            // navBarLog
            // 
            this.navBarLog.Caption = "处理日志";
            this.navBarLog.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarLog.ImageOptions.LargeImage")));
            this.navBarLog.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarLog.ImageOptions.SmallImage")));
            this.navBarLog.Name = "navBarLog";
            this.navBarLog.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarItem10_LinkClicked);
            // 
            // navBarGroupRefund
            // 
            this.navBarGroupRefund.Caption = "售后处理";
            this.navBarGroupRefund.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarGroupRefund.ImageOptions.SmallImage")));
            this.navBarGroupRefund.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.NavRefundSource),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarRefundList),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarTMExchange),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navRefundOrderTMExchange),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navRefundSourceJD),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navRefundOrderJD)});
            this.navBarGroupRefund.Name = "navBarGroupRefund";
            // 
            // NavRefundSource
            // 
            this.NavRefundSource.Caption = "退款原单";
            this.NavRefundSource.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("NavRefundSource.ImageOptions.SmallImage")));
            this.NavRefundSource.Name = "NavRefundSource";
            this.NavRefundSource.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.NavRefundSource_LinkClicked);
            // 
            // navBarRefundList
            // 
            this.navBarRefundList.Caption = "退换货单";
            this.navBarRefundList.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarRefundList.ImageOptions.LargeImage")));
            this.navBarRefundList.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarRefundList.ImageOptions.SmallImage")));
            this.navBarRefundList.Name = "navBarRefundList";
            this.navBarRefundList.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarRefundList_LinkClicked);
            // 
            // navBarTMExchange
            // 
            this.navBarTMExchange.Caption = "天猫换货原单";
            this.navBarTMExchange.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarTMExchange.ImageOptions.LargeImage")));
            this.navBarTMExchange.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarTMExchange.ImageOptions.SmallImage")));
            this.navBarTMExchange.Name = "navBarTMExchange";
            this.navBarTMExchange.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarTMExchange_LinkClicked);
            // 
            // navRefundOrderTMExchange
            // 
            this.navRefundOrderTMExchange.Caption = "天猫换货单";
            this.navRefundOrderTMExchange.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navRefundOrderTMExchange.ImageOptions.SmallImage")));
            this.navRefundOrderTMExchange.Name = "navRefundOrderTMExchange";
            this.navRefundOrderTMExchange.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navRefundOrderTMExchange_LinkClicked);
            // 
            // navRefundSourceJD
            // 
            this.navRefundSourceJD.Caption = "京东售后原单";
            this.navRefundSourceJD.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navRefundSourceJD.ImageOptions.LargeImage")));
            this.navRefundSourceJD.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navRefundSourceJD.ImageOptions.SmallImage")));
            this.navRefundSourceJD.Name = "navRefundSourceJD";
            this.navRefundSourceJD.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navRefundSourceJD_LinkClicked);
            // 
            // navRefundOrderJD
            // 
            this.navRefundOrderJD.Caption = "京东售后单列表";
            this.navRefundOrderJD.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navRefundOrderJD.ImageOptions.LargeImage")));
            this.navRefundOrderJD.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navRefundOrderJD.ImageOptions.SmallImage")));
            this.navRefundOrderJD.Name = "navRefundOrderJD";
            this.navRefundOrderJD.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navRefundOrderJD_LinkClicked);
            // 
            // navBarGroupExosystem
            // 
            this.navBarGroupExosystem.Appearance.Image = ((System.Drawing.Image)(resources.GetObject("navBarGroupExosystem.Appearance.Image")));
            this.navBarGroupExosystem.Appearance.Options.UseImage = true;
            this.navBarGroupExosystem.Caption = "集成应用";
            this.navBarGroupExosystem.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("navBarGroupExosystem.ImageOptions.LargeImage")));
            this.navBarGroupExosystem.ImageOptions.SmallImage = ((System.Drawing.Image)(resources.GetObject("navBarGroupExosystem.ImageOptions.SmallImage")));
            this.navBarGroupExosystem.ItemLinks.AddRange(new DevExpress.XtraNavBar.NavBarItemLink[] {
            new DevExpress.XtraNavBar.NavBarItemLink(this.navQMWMS),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navQMRefundWMS),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navChannelTrade),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navChannelRefund),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navSFWMSDelivey),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navSFRefundWMS),
            new DevExpress.XtraNavBar.NavBarItemLink(this.navBarItem2)});
            this.navBarGroupExosystem.Name = "navBarGroupExosystem";
            // 
            // navQMWMS
            // 
            this.navQMWMS.Caption = "奇门发货单";
            this.navQMWMS.Name = "navQMWMS";
            this.navQMWMS.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navQMWMS_LinkClicked);
            // 
            // navQMRefundWMS
            // 
            this.navQMRefundWMS.Caption = "奇门退货单";
            this.navQMRefundWMS.Name = "navQMRefundWMS";
            this.navQMRefundWMS.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navQMRefundWMS_LinkClicked);
            // 
            // navChannelTrade
            // 
            this.navChannelTrade.Caption = "渠道云发货单";
            this.navChannelTrade.Name = "navChannelTrade";
            this.navChannelTrade.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navChannelTrade_LinkClicked);
            // 
            // navChannelRefund
            // 
            this.navChannelRefund.Caption = "渠道云退货单";
            this.navChannelRefund.Name = "navChannelRefund";
            this.navChannelRefund.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navChannelRefund_LinkClicked);
            // 
            // navSFWMSDelivey
            // 
            this.navSFWMSDelivey.Caption = "顺丰发货单";
            this.navSFWMSDelivey.Name = "navSFWMSDelivey";
            this.navSFWMSDelivey.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navSFWMSDelivey_LinkClicked);
            // 
            // navSFRefundWMS
            // 
            this.navSFRefundWMS.Caption = "顺丰退货单";
            this.navSFRefundWMS.Name = "navSFRefundWMS";
            this.navSFRefundWMS.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navSFRefundWMS_LinkClicked);
            // 
            // navBarItem2
            // 
            this.navBarItem2.Caption = "WMS交换信息";
            this.navBarItem2.Name = "navBarItem2";
            this.navBarItem2.LinkClicked += new DevExpress.XtraNavBar.NavBarLinkEventHandler(this.navBarItem2_LinkClicked_1);
            // 
            // navBarItemProDetail
            // 
            this.navBarItemProDetail.Name = "navBarItemProDetail";
            // 
            // navBarStockQuery
            // 
            this.navBarStockQuery.Name = "navBarStockQuery";
            // 
            // navBarItem1
            // 
            this.navBarItem1.Name = "navBarItem1";
            // 
            // bindingNavigator1
            // 
            this.bindingNavigator1.AddNewItem = null;
            this.bindingNavigator1.CountItem = null;
            this.bindingNavigator1.DeleteItem = null;
            this.bindingNavigator1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.bindingNavigator1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorSeparator,
            this.toolStripLabel1,
            this.toolStripSeparator1,
            this.toolStripLabelDate,
            this.toolStripSeparator2,
            this.toolStripLabelUser,
            this.toolStripSeparator3,
            this.toolStripLabelAcc,
            this.toolStripSeparator4,
            this.toolStripLabelServer,
            this.toolStripSeparator5,
            this.toolStripLabelTenancy,
            this.toolStripLabelVer,
            this.toolStripSeparator6});
            this.bindingNavigator1.Location = new System.Drawing.Point(0, 664);
            this.bindingNavigator1.MoveFirstItem = null;
            this.bindingNavigator1.MoveLastItem = null;
            this.bindingNavigator1.MoveNextItem = null;
            this.bindingNavigator1.MovePreviousItem = null;
            this.bindingNavigator1.Name = "bindingNavigator1";
            this.bindingNavigator1.PositionItem = null;
            this.bindingNavigator1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.bindingNavigator1.Size = new System.Drawing.Size(1030, 25);
            this.bindingNavigator1.TabIndex = 2;
            this.bindingNavigator1.Text = "bindingNavigator1";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(53, 22);
            this.toolStripLabel1.Text = "示例科技";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabelDate
            // 
            this.toolStripLabelDate.Name = "toolStripLabelDate";
            this.toolStripLabelDate.Size = new System.Drawing.Size(65, 22);
            this.toolStripLabelDate.Text = "2001-12-23";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabelUser
            // 
            this.toolStripLabelUser.Name = "toolStripLabelUser";
            this.toolStripLabelUser.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripLabelUser.Size = new System.Drawing.Size(71, 22);
            this.toolStripLabelUser.Text = "abcd (名字)";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabelAcc
            // 
            this.toolStripLabelAcc.Name = "toolStripLabelAcc";
            this.toolStripLabelAcc.Size = new System.Drawing.Size(29, 22);
            this.toolStripLabelAcc.Text = "账套";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabelServer
            // 
            this.toolStripLabelServer.Name = "toolStripLabelServer";
            this.toolStripLabelServer.Size = new System.Drawing.Size(95, 22);
            this.toolStripLabelServer.Text = "255.255.255.255";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabelTenancy
            // 
            this.toolStripLabelTenancy.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.toolStripLabelTenancy.ForeColor = System.Drawing.Color.Red;
            this.toolStripLabelTenancy.Name = "toolStripLabelTenancy";
            this.toolStripLabelTenancy.Size = new System.Drawing.Size(641, 22);
            this.toolStripLabelTenancy.Text = "贵公司的租约将于2019-06-17过期，还有11天到期，如需继续使用，请联系客服续约！联系电话： 010-12345678 / 转1";
            // 
            // toolStripLabelVer
            // 
            this.toolStripLabelVer.Name = "toolStripLabelVer";
            this.toolStripLabelVer.Size = new System.Drawing.Size(167, 12);
            this.toolStripLabelVer.Text = "版本：oms3.0.ver20200114001";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.bindingNavigator1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.outerTabControl, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1030, 693);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.layoutControl1);
            this.splitContainer1.Panel1.Controls.Add(this.splitter1);
            this.splitContainer1.Panel1MinSize = 90;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel2.Cursor = System.Windows.Forms.Cursors.Default;
            this.splitContainer1.Panel2MinSize = 200;
            this.splitContainer1.Size = new System.Drawing.Size(1148, 693);
            this.splitContainer1.SplitterDistance = 116;
            this.splitContainer1.SplitterWidth = 2;
            this.splitContainer1.TabIndex = 5;
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.userOrgCtrl1);
            this.layoutControl1.Controls.Add(this.pictureEdit1);
            this.layoutControl1.Controls.Add(this.navBarControl1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(3, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(113, 693);
            this.layoutControl1.TabIndex = 4;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // userOrgCtrl1
            // 
            this.userOrgCtrl1.Location = new System.Drawing.Point(0, 55);
            this.userOrgCtrl1.LoginOrgId = null;
            this.userOrgCtrl1.Margin = new System.Windows.Forms.Padding(0);
            this.userOrgCtrl1.Name = "userOrgCtrl1";
            this.userOrgCtrl1.Size = new System.Drawing.Size(117, 26);
            this.userOrgCtrl1.TabIndex = 5;
            // 
            // pictureEdit1
            // 
            this.pictureEdit1.Cursor = System.Windows.Forms.Cursors.Default;
            this.pictureEdit1.EditValue = global::SelsaRo.U8.OrderCenter.Portal.Properties.Resources.title;
            this.pictureEdit1.Location = new System.Drawing.Point(0, 0);
            this.pictureEdit1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            this.pictureEdit1.Size = new System.Drawing.Size(117, 55);
            this.pictureEdit1.StyleController = this.layoutControl1;
            this.pictureEdit1.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2,
            this.layoutControlItem3});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 100D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1});
            rowDefinition1.Height = 55D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition2.Height = 27D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition3.Height = 595D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.AutoSize;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3});
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(117, 677);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.navBarControl1;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 82);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem1.Size = new System.Drawing.Size(117, 595);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.pictureEdit1;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem2.Size = new System.Drawing.Size(117, 55);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.userOrgCtrl1;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 55);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem3.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem3.Size = new System.Drawing.Size(117, 27);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 693);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FormPortal
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1148, 693);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Default;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormPortal";
            this.Text = "电商通";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPortal_FormClosed);
            this.Load += new System.EventHandler(this.FormPortal_Load);
            ((System.ComponentModel.ISupportInitialize)(this.outerTabControl)).EndInit();
            this.outerTabControl.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.innerTabControl)).EndInit();
            this.innerTabControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingNavigator1)).EndInit();
            this.bindingNavigator1.ResumeLayout(false);
            this.bindingNavigator1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraTab.XtraTabControl outerTabControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroupOrder;
        private DevExpress.XtraNavBar.NavBarItem navBarApprove;
        private DevExpress.XtraNavBar.NavBarItem navBarPrint;
        private DevExpress.XtraNavBar.NavBarItem navBarAll;
        private DevExpress.XtraNavBar.NavBarItem navBarShip;
        private DevExpress.XtraTab.XtraTabControl innerTabControl;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage4;
        private DevExpress.XtraNavBar.NavBarItem navBarLog;
        private System.Windows.Forms.BindingNavigator bindingNavigator1;
        private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel toolStripLabelDate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabelUser;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroupRefund;
        private DevExpress.XtraNavBar.NavBarItem navBarRefundList;
        private System.Windows.Forms.ToolStripLabel toolStripLabelAcc;
        private System.Windows.Forms.ToolStripLabel toolStripLabelServer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevExpress.XtraNavBar.NavBarItem navBarItemProDetail;
        private DevExpress.XtraNavBar.NavBarItem navBarStockQuery;
        private DevExpress.XtraNavBar.NavBarItem navBarItem1;
        private DevExpress.XtraNavBar.NavBarItem navBarApprove_fin;
        private DevExpress.XtraNavBar.NavBarItem navBarTradeVouch;
        private DevExpress.XtraNavBar.NavBarItem NavRefundSource;
        private System.Windows.Forms.Splitter splitter1;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage3;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private UserOrgCtrl userOrgCtrl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripLabel toolStripLabelTenancy;
        private DevExpress.XtraNavBar.NavBarItem navQMWMS;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroupExosystem;
        private DevExpress.XtraNavBar.NavBarItem navQMRefundWMS;
        private DevExpress.XtraNavBar.NavBarItem navChannelTrade;
        private System.Windows.Forms.Timer timer1;
        private DevExpress.XtraNavBar.NavBarItem navChannelRefund;
        private DevExpress.XtraNavBar.NavBarItem navBarTMExchange;
        private DevExpress.XtraNavBar.NavBarItem navSFWMSDelivey;
        private DevExpress.XtraNavBar.NavBarItem navRefundOrderTMExchange;
        private DevExpress.XtraNavBar.NavBarItem navSFRefundWMS;
        private DevExpress.XtraNavBar.NavBarItem navRefundSourceJD;
        private DevExpress.XtraNavBar.NavBarItem navRefundOrderJD;
        private System.Windows.Forms.ToolStripLabel toolStripLabelVer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private DevExpress.XtraNavBar.NavBarItem navBarWeighing;
        private DevExpress.XtraNavBar.NavBarItem navBarServicecustomerSearchTrade;
        private DevExpress.XtraNavBar.NavBarItem navBarItem2;
        private DevExpress.XtraNavBar.NavBarItem nBItemInspection;
    }
}
