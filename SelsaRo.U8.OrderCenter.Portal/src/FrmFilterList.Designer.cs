using SelsaRo.U8.OrderCenter.EBFilter;

namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FrmFilterList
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFilterList));
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.EBPanel = new System.Windows.Forms.Panel();
            this.EBCtrl = new SelsaRo.U8.OrderCenter.VoucherControl.EBControl();
            this.EB_RibbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.btn_AddLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_DelLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Save = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Clear = new DevExpress.XtraBars.BarButtonItem();
            this.Btn_SplitByQuantity = new DevExpress.XtraBars.BarCheckItem();
            this.Btn_SplitByItem = new DevExpress.XtraBars.BarCheckItem();
            this.repositoryItemRadioGroup1 = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.repositoryItemRadioGroup2 = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.repositoryItemRadioGroup3 = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.repositoryItemCheckEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.barButtonGroup1 = new DevExpress.XtraBars.BarButtonGroup();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.barCheckItem1 = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem2 = new DevExpress.XtraBars.BarCheckItem();
            this.btn_SplitStyle = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.barHeaderItem1 = new DevExpress.XtraBars.BarHeaderItem();
            this.barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
            this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
            this.barEditItem2 = new DevExpress.XtraBars.BarEditItem();
            this.barEditItem3 = new DevExpress.XtraBars.BarEditItem();
            this.barCheckItem3 = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem4 = new DevExpress.XtraBars.BarCheckItem();
            this.barEditItem4 = new DevExpress.XtraBars.BarEditItem();
            this.barToggleSwitchItem1 = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.barCheckItem5 = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItem6 = new DevExpress.XtraBars.BarCheckItem();
            this.barToggleSwitchItem2 = new DevExpress.XtraBars.BarToggleSwitchItem();
            this.EB_RibbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ebFilterCtrl1 = new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl();
            this.EBPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).BeginInit();
            this.SuspendLayout();
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "barButtonItem1";
            this.barButtonItem1.Id = 2;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // EBPanel
            // 
            this.EBPanel.BackColor = System.Drawing.Color.Transparent;
            this.EBPanel.Controls.Add(this.EBCtrl);
            this.EBPanel.Location = new System.Drawing.Point(124, 272);
            this.EBPanel.Name = "EBPanel";
            this.EBPanel.Size = new System.Drawing.Size(932, 360);
            this.EBPanel.TabIndex = 3;
            // 
            // EBCtrl
            // 
            this.EBCtrl.AutoWrap = false;
            this.EBCtrl.BodyData = null;
            this.EBCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EBCtrl.HeadData = null;
            this.EBCtrl.isnewaddrow = false;
            this.EBCtrl.LayOutType = SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherLayOutType.浏览视图;
            this.EBCtrl.Location = new System.Drawing.Point(0, 0);
            this.EBCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.EBCtrl.Name = "EBCtrl";
            this.EBCtrl.SelectOneRow = false;
            this.EBCtrl.Size = new System.Drawing.Size(932, 360);
            this.EBCtrl.TabIndex = 2;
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
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup2});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "常用功能";
            // 
            // ribbonPageGroup2
            // 
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_AddLine);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_DelLine);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_Save);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_Clear);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.Text = "行操作";
            // 
            // btn_AddLine
            // 
            this.btn_AddLine.Caption = "增行";
            this.btn_AddLine.Id = 13;
            this.btn_AddLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_AddLine.ImageOptions.Image")));
            this.btn_AddLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_AddLine.ImageOptions.LargeImage")));
            this.btn_AddLine.Name = "btn_AddLine";
            this.btn_AddLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btn_AddLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btn_DelLine
            // 
            this.btn_DelLine.Caption = "删行";
            this.btn_DelLine.Id = 14;
            this.btn_DelLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_DelLine.ImageOptions.Image")));
            this.btn_DelLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_DelLine.ImageOptions.LargeImage")));
            this.btn_DelLine.Name = "btn_DelLine";
            this.btn_DelLine.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btn_DelLine.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btn_Save
            // 
            this.btn_Save.Caption = "保存";
            this.btn_Save.Id = 5;
            this.btn_Save.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_Save.ImageOptions.Image")));
            this.btn_Save.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btn_Save.ImageOptions.LargeImage")));
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btn_Save.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // btn_Clear
            // 
            this.btn_Clear.Caption = "删除日志";
            this.btn_Clear.Id = 35;
            this.btn_Clear.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btn_Clear.ImageOptions.Image")));
            this.btn_Clear.Name = "btn_Clear";
            this.btn_Clear.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.SmallWithText;
            this.btn_Clear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_Clear_ItemClick);
            // 
            // Btn_SplitByQuantity
            // 
            this.Btn_SplitByQuantity.BindableChecked = true;
            this.Btn_SplitByQuantity.Caption = "按数量拆单";
            this.Btn_SplitByQuantity.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.AfterText;
            this.Btn_SplitByQuantity.Checked = true;
            this.Btn_SplitByQuantity.Id = 33;
            this.Btn_SplitByQuantity.Name = "Btn_SplitByQuantity";
            // 
            // Btn_SplitByItem
            // 
            this.Btn_SplitByItem.Caption = "按商品拆单";
            this.Btn_SplitByItem.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.AfterText;
            this.Btn_SplitByItem.Id = 34;
            this.Btn_SplitByItem.Name = "Btn_SplitByItem";
            // 
            // repositoryItemRadioGroup1
            // 
            this.repositoryItemRadioGroup1.Name = "repositoryItemRadioGroup1";
            // 
            // repositoryItemRadioGroup2
            // 
            this.repositoryItemRadioGroup2.Name = "repositoryItemRadioGroup2";
            // 
            // repositoryItemRadioGroup3
            // 
            this.repositoryItemRadioGroup3.Name = "repositoryItemRadioGroup3";
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Caption = "Check";
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Caption = "Check";
            this.repositoryItemCheckEdit2.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            // 
            // repositoryItemCheckEdit3
            // 
            this.repositoryItemCheckEdit3.AutoHeight = false;
            this.repositoryItemCheckEdit3.Caption = "Check";
            this.repositoryItemCheckEdit3.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.repositoryItemCheckEdit3.Name = "repositoryItemCheckEdit3";
            this.repositoryItemCheckEdit3.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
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
            // barCheckItem2
            // 
            this.barCheckItem2.Caption = "barCheckItem2";
            this.barCheckItem2.Id = 16;
            this.barCheckItem2.Name = "barCheckItem2";
            // 
            // btn_SplitStyle
            // 
            this.btn_SplitStyle.Caption = "按商品";
            this.btn_SplitStyle.Id = 17;
            this.btn_SplitStyle.Name = "btn_SplitStyle";
            this.btn_SplitStyle.Tag = "";
            // 
            // barHeaderItem1
            // 
            this.barHeaderItem1.Caption = "barHeaderItem1";
            this.barHeaderItem1.Id = 18;
            this.barHeaderItem1.Name = "barHeaderItem1";
            // 
            // barStaticItem1
            // 
            this.barStaticItem1.Caption = "barStaticItem1";
            this.barStaticItem1.Id = 19;
            this.barStaticItem1.Name = "barStaticItem1";
            // 
            // barStaticItem2
            // 
            this.barStaticItem2.Caption = "批量拆单方式";
            this.barStaticItem2.Id = 20;
            this.barStaticItem2.Name = "barStaticItem2";
            // 
            // barEditItem1
            // 
            this.barEditItem1.Caption = "barEditItem1";
            this.barEditItem1.Edit = this.repositoryItemRadioGroup1;
            this.barEditItem1.Id = 21;
            this.barEditItem1.Name = "barEditItem1";
            // 
            // barEditItem2
            // 
            this.barEditItem2.Caption = "barEditItem2";
            this.barEditItem2.Edit = this.repositoryItemRadioGroup2;
            this.barEditItem2.Id = 22;
            this.barEditItem2.Name = "barEditItem2";
            // 
            // barEditItem3
            // 
            this.barEditItem3.Caption = "barEditItem3";
            this.barEditItem3.Edit = this.repositoryItemRadioGroup3;
            this.barEditItem3.Id = 23;
            this.barEditItem3.Name = "barEditItem3";
            // 
            // barCheckItem3
            // 
            this.barCheckItem3.Caption = "barCheckItem3";
            this.barCheckItem3.Id = 24;
            this.barCheckItem3.Name = "barCheckItem3";
            this.barCheckItem3.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            this.barCheckItem3.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonItemStyles.Large;
            // 
            // barCheckItem4
            // 
            this.barCheckItem4.Caption = "barCheckItem4";
            this.barCheckItem4.Id = 25;
            this.barCheckItem4.Name = "barCheckItem4";
            // 
            // barEditItem4
            // 
            this.barEditItem4.Caption = "barEditItem4";
            this.barEditItem4.Edit = this.repositoryItemCheckEdit1;
            this.barEditItem4.Id = 26;
            this.barEditItem4.Name = "barEditItem4";
            // 
            // barToggleSwitchItem1
            // 
            this.barToggleSwitchItem1.Caption = "barToggleSwitchItem1";
            this.barToggleSwitchItem1.Id = 29;
            this.barToggleSwitchItem1.Name = "barToggleSwitchItem1";
            // 
            // barCheckItem5
            // 
            this.barCheckItem5.Caption = "barCheckItem5";
            this.barCheckItem5.Id = 30;
            this.barCheckItem5.Name = "barCheckItem5";
            // 
            // barCheckItem6
            // 
            this.barCheckItem6.Caption = "barCheckItem6";
            this.barCheckItem6.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.AfterText;
            this.barCheckItem6.Id = 31;
            this.barCheckItem6.Name = "barCheckItem6";
            // 
            // barToggleSwitchItem2
            // 
            this.barToggleSwitchItem2.Caption = "barToggleSwitchItem2";
            this.barToggleSwitchItem2.Id = 32;
            this.barToggleSwitchItem2.Name = "barToggleSwitchItem2";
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
            this.barCheckItem2,
            this.btn_SplitStyle,
            this.barHeaderItem1,
            this.barStaticItem1,
            this.barStaticItem2,
            this.barEditItem1,
            this.barEditItem2,
            this.barEditItem3,
            this.barCheckItem3,
            this.barCheckItem4,
            this.barEditItem4,
            this.barToggleSwitchItem1,
            this.barCheckItem5,
            this.barCheckItem6,
            this.barToggleSwitchItem2,
            this.Btn_SplitByQuantity,
            this.Btn_SplitByItem,
            this.btn_Clear});
            this.EB_RibbonControl.Location = new System.Drawing.Point(0, 0);
            this.EB_RibbonControl.MaxItemId = 36;
            this.EB_RibbonControl.Name = "EB_RibbonControl";
            this.EB_RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.EB_RibbonControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemRadioGroup1,
            this.repositoryItemRadioGroup2,
            this.repositoryItemRadioGroup3,
            this.repositoryItemCheckEdit1,
            this.repositoryItemCheckEdit2,
            this.repositoryItemCheckEdit3});
            this.EB_RibbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.OfficeUniversal;
            this.EB_RibbonControl.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowCategoryInCaption = false;
            this.EB_RibbonControl.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.EB_RibbonControl.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.EB_RibbonControl.ShowToolbarCustomizeItem = false;
            this.EB_RibbonControl.Size = new System.Drawing.Size(923, 29);
            this.EB_RibbonControl.Toolbar.ShowCustomizeItem = false;
            this.EB_RibbonControl.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ebFilterCtrl1
            // 
            this.ebFilterCtrl1.CellCaptionWidth = 0;
            this.ebFilterCtrl1.CellEditorWidth = 0;
            this.ebFilterCtrl1.CellMarginWidth = 0;
            this.ebFilterCtrl1.DataUrl = null;
            this.ebFilterCtrl1.FilterId = null;
            this.ebFilterCtrl1.IsNeedSaveLastInput = false;
            this.ebFilterCtrl1.IsShowAdvCodition = true;
            this.ebFilterCtrl1.IsShowBatchSearchButton = true;
            this.ebFilterCtrl1.IsShowSearchButton = true;
            this.ebFilterCtrl1.IsShowSolution = true;
            this.ebFilterCtrl1.Location = new System.Drawing.Point(10, 72);
            this.ebFilterCtrl1.m_Helper = null;
            this.ebFilterCtrl1.Margin = new System.Windows.Forms.Padding(1);
            this.ebFilterCtrl1.Name = "ebFilterCtrl1";
            this.ebFilterCtrl1.Size = new System.Drawing.Size(816, 138);
            this.ebFilterCtrl1.TabIndex = 9;
            // 
            // FrmFilterList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(923, 478);
            this.Controls.Add(this.ebFilterCtrl1);
            this.Controls.Add(this.EBPanel);
            this.Controls.Add(this.EB_RibbonControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmFilterList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FrmLogList_Load);
            this.Resize += new System.EventHandler(this.FrmLogList_OnResize);
            this.EBPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRadioGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region 窗体设计器
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private System.Windows.Forms.Panel EBPanel;
        private SelsaRo.U8.OrderCenter.VoucherControl.EBControl EBCtrl;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup EB_RibbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private DevExpress.XtraBars.BarButtonItem btn_AddLine;
        private DevExpress.XtraBars.BarButtonItem btn_DelLine;
        private DevExpress.XtraBars.BarButtonItem btn_Save;
        private DevExpress.XtraBars.BarCheckItem Btn_SplitByQuantity;
        private DevExpress.XtraBars.BarCheckItem Btn_SplitByItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup repositoryItemRadioGroup1;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup repositoryItemRadioGroup2;
        private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup repositoryItemRadioGroup3;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit3;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarCheckItem barCheckItem1;
        private DevExpress.XtraBars.BarCheckItem barCheckItem2;
        private DevExpress.XtraBars.BarToggleSwitchItem btn_SplitStyle;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem1;
        private DevExpress.XtraBars.BarStaticItem barStaticItem2;
        private DevExpress.XtraBars.BarEditItem barEditItem1;
        private DevExpress.XtraBars.BarEditItem barEditItem2;
        private DevExpress.XtraBars.BarEditItem barEditItem3;
        private DevExpress.XtraBars.BarCheckItem barCheckItem3;
        private DevExpress.XtraBars.BarCheckItem barCheckItem4;
        private DevExpress.XtraBars.BarEditItem barEditItem4;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem1;
        private DevExpress.XtraBars.BarCheckItem barCheckItem5;
        private DevExpress.XtraBars.BarCheckItem barCheckItem6;
        private DevExpress.XtraBars.BarToggleSwitchItem barToggleSwitchItem2;
        private DevExpress.XtraBars.Ribbon.RibbonControl EB_RibbonControl;
        private DevExpress.XtraBars.BarButtonItem btn_Clear;
        private EBFilterCtrl ebFilterCtrl1;
        #endregion
    }
}
