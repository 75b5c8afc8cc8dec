namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FrmTwoLists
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTwoLists));
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            this.EB_RibbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btn_Save = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonGroup1 = new DevExpress.XtraBars.BarButtonGroup();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.btn_AddLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_DelLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_SpecifyBatch = new DevExpress.XtraBars.BarButtonItem();
            this.btn_SpecifyPosition = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem2 = new DevExpress.XtraBars.BarCheckItem();
            this.barToggleSwitchItem1 = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.barToggleSwitchItem2 = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.barCheckItem3 = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem4 = new DevExpress.XtraBars.BarCheckItem();
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.EBCtrl = new SelsaRo.U8.OrderCenter.VoucherControl.EBControl();
            this.EBCtrlHead = new SelsaRo.U8.OrderCenter.VoucherControl.EBControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.EB_RibbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // EB_RibbonControl
            // 
            this.EB_RibbonControl.DrawGroupsBorderMode = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ExpandCollapseItem.Id = 0;
            this.EB_RibbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.EB_RibbonControl.ExpandCollapseItem,
            this.btn_Save,
            this.barButtonGroup1,
            this.barButtonItem3,
            this.barCheckItem1,
            this.btn_AddLine,
            this.btn_DelLine,
            this.btn_SpecifyBatch,
            this.btn_SpecifyPosition,
            this.barCheckItem2,
            this.barToggleSwitchItem1,
            this.barToggleSwitchItem2,
            this.barCheckItem3,
            this.barCheckItem4});
            this.EB_RibbonControl.Location = new System.Drawing.Point(0, 0);
            this.EB_RibbonControl.MaxItemId = 23;
            this.EB_RibbonControl.Name = "EB_RibbonControl";
            this.EB_RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.EB_RibbonControl.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowCategoryInCaption = false;
            this.EB_RibbonControl.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
            this.EB_RibbonControl.ShowToolbarCustomizeItem = false;
            this.EB_RibbonControl.Size = new System.Drawing.Size(778, 77);
            this.EB_RibbonControl.Toolbar.ShowCustomizeItem = false;
            this.EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // btn_Save
            // 
            this.btn_Save.Caption = "保存";
            this.btn_Save.Id = 5;
            this.btn_Save.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_Save.ImageOptions.Image")));
            this.btn_Save.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_Save.ImageOptions.LargeImage")));
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.btn_Save.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_Save_ItemClick);
            // 
            // barButtonGroup1
            // 
            this.barButtonGroup1.Caption = "barButtonGroup1";
            this.barButtonGroup1.Id = 6;
            this.barButtonGroup1.Name = "barButtonGroup1";
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Caption = "barButtonItem3";
            this.barButtonItem3.Id = 8;
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // barCheckItem1
            // 
            this.barCheckItem1.Caption = "barCheckItem1";
            this.barCheckItem1.Id = 9;
            this.barCheckItem1.Name = "barCheckItem1";
            // 
            // btn_AddLine
            // 
            this.btn_AddLine.Caption = "增行";
            this.btn_AddLine.Id = 13;
            this.btn_AddLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_AddLine.ImageOptions.LargeImage")));
            this.btn_AddLine.Name = "btn_AddLine";
            this.btn_AddLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.btn_AddLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_AddLine_ItemClick);
            // 
            // btn_DelLine
            // 
            this.btn_DelLine.Caption = "删行";
            this.btn_DelLine.Id = 14;
            this.btn_DelLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_DelLine.ImageOptions.LargeImage")));
            this.btn_DelLine.Name = "btn_DelLine";
            this.btn_DelLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.btn_DelLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_DelLine_ItemClick);
            // 
            // btn_SpecifyBatch
            // 
            this.btn_SpecifyBatch.Caption = "指定批号";
            this.btn_SpecifyBatch.Id = 16;
            this.btn_SpecifyBatch.Name = "btn_SpecifyBatch";
            this.btn_SpecifyBatch.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btn_SpecifyBatch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
            // 
            // btn_SpecifyPosition
            // 
            this.btn_SpecifyPosition.Caption = "指定货位";
            this.btn_SpecifyPosition.Id = 17;
            this.btn_SpecifyPosition.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_SpecifyPosition.ImageOptions.Image")));
            this.btn_SpecifyPosition.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_SpecifyPosition.ImageOptions.LargeImage")));
            this.btn_SpecifyPosition.Name = "btn_SpecifyPosition";
            this.btn_SpecifyPosition.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            this.btn_SpecifyPosition.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.btn_SpecifyPosition.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_SpecifyPosition_ItemClick);
            // 
            // barCheckItem2
            // 
            this.barCheckItem2.Caption = "barCheckItem2";
            this.barCheckItem2.Id = 18;
            this.barCheckItem2.Name = "barCheckItem2";
            // 
            // barToggleSwitchItem1
            // 
            this.barToggleSwitchItem1.Caption = "barToggleSwitchItem1";
            this.barToggleSwitchItem1.Id = 19;
            this.barToggleSwitchItem1.Name = "barToggleSwitchItem1";
            // 
            // barToggleSwitchItem2
            // 
            this.barToggleSwitchItem2.Caption = "barToggleSwitchItem2";
            this.barToggleSwitchItem2.Id = 20;
            this.barToggleSwitchItem2.Name = "barToggleSwitchItem2";
            // 
            // barCheckItem3
            // 
            this.barCheckItem3.Caption = "barCheckItem3";
            this.barCheckItem3.Id = 21;
            this.barCheckItem3.Name = "barCheckItem3";
            // 
            // barCheckItem4
            // 
            this.barCheckItem4.Caption = "barCheckItem4";
            this.barCheckItem4.Id = 22;
            this.barCheckItem4.Name = "barCheckItem4";
            // 
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup2,
            this.ribbonPageGroup3});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "常用功能";
            // 
            // ribbonPageGroup2
            // 
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_AddLine);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_DelLine);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_Save);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.Text = "行操作";
            // 
            // ribbonPageGroup3
            // 
            this.ribbonPageGroup3.ItemLinks.Add(this.btn_SpecifyPosition);
            this.ribbonPageGroup3.Name = "ribbonPageGroup3";
            this.ribbonPageGroup3.Text = "其他操作";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 2;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.EBCtrl);
            this.layoutControl1.Controls.Add(this.EBCtrlHead);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 77);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(778, 314);
            this.layoutControl1.TabIndex = 4;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // EBCtrl
            // 
            this.EBCtrl.AutoWrap = false;
            this.EBCtrl.BodyData = null;
            this.EBCtrl.HeadData = null;
            this.EBCtrl.isAddFrm = null;
            this.EBCtrl.IsAutoColumn = true;
            this.EBCtrl.isnewaddrow = false;
            this.EBCtrl.LayOutType = SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherLayOutType.Normal;
            this.EBCtrl.Location = new System.Drawing.Point(2, 190);
            this.EBCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.EBCtrl.Name = "EBCtrl";
            this.EBCtrl.SelectOneRow = false;
            this.EBCtrl.Size = new System.Drawing.Size(774, 122);
            this.EBCtrl.TabIndex = 5;
            // 
            // EBCtrlHead
            // 
            this.EBCtrlHead.AutoWrap = false;
            this.EBCtrlHead.BodyData = null;
            this.EBCtrlHead.HeadData = null;
            this.EBCtrlHead.isAddFrm = null;
            this.EBCtrlHead.IsAutoColumn = true;
            this.EBCtrlHead.isnewaddrow = false;
            this.EBCtrlHead.LayOutType = SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherLayOutType.Normal;
            this.EBCtrlHead.Location = new System.Drawing.Point(0, 0);
            this.EBCtrlHead.Margin = new System.Windows.Forms.Padding(0);
            this.EBCtrlHead.Name = "EBCtrlHead";
            this.EBCtrlHead.SelectOneRow = false;
            this.EBCtrlHead.Size = new System.Drawing.Size(778, 188);
            this.EBCtrlHead.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 100D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1});
            rowDefinition1.Height = 60D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition2.Height = 40D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2});
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlGroup1.Size = new System.Drawing.Size(778, 314);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.EBCtrlHead;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem1.Size = new System.Drawing.Size(778, 188);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.EBCtrl;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 188);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem2.Size = new System.Drawing.Size(778, 126);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // EB_RibbonPageGroup1
            // 
            this.EB_RibbonPageGroup1.ImageOptions.ImageIndex = 1;
            this.EB_RibbonPageGroup1.Name = "EB_RibbonPageGroup1";
            this.EB_RibbonPageGroup1.Text = "编辑";
            // 
            // ribbonPageGroup1
            // 
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "浏览";
            // 
            // FrmTwoLists
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(778, 391);
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.EB_RibbonControl);
            this.Name = "FrmTwoLists";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FrmTwoLists";
            this.Load += new System.EventHandler(this.FrmTwoLists_Load);
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl EB_RibbonControl;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem btn_Save;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.BarButtonItem btn_AddLine;
        private DevExpress.XtraBars.BarButtonItem btn_DelLine;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup EB_RibbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.BarButtonItem btn_SpecifyBatch;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup3;
        private DevExpress.XtraBars.BarButtonItem btn_SpecifyPosition;
        private DevExpress.XtraBars.BarCheckItem barCheckItem2;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem1;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem2;
        private DevExpress.XtraBars.BarCheckItem barCheckItem3;
        private DevExpress.XtraBars.BarCheckItem barCheckItem4;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private SelsaRo.U8.OrderCenter.VoucherControl.EBControl EBCtrlHead;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private SelsaRo.U8.OrderCenter.VoucherControl.EBControl EBCtrl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
    }
}
