namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmVoucher : DevExpress.XtraEditors.XtraForm
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition3 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition4 = new DevExpress.XtraLayout.ColumnDefinition();
            this.EB_RibbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.btn_Add = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Modify = new DevExpress.XtraBars.BarButtonItem();
            this.btn_del = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Save = new DevExpress.XtraBars.BarButtonItem();
            this.btn_First = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Previous = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Next = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Last = new DevExpress.XtraBars.BarButtonItem();
            this.btn_AddLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_DelLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_InsertLine = new DevExpress.XtraBars.BarButtonItem();
            this.btn_GetAvaQty = new DevExpress.XtraBars.BarButtonItem();
            this.btn_ColSet = new DevExpress.XtraBars.BarButtonItem();
            this.btn_Exit = new DevExpress.XtraBars.BarButtonItem();
            this.btn_RefTrade = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonPage1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.ribbonPageGroup2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.EB_RibbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.EBPanel = new System.Windows.Forms.Panel();
            this.EBCtrl = new SelsaRo.U8.OrderCenter.VoucherControl.EBControl();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.HeadGroupRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.comboBoxEdit1 = new DevExpress.XtraEditors.ComboBoxEdit();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.btnTiQuInfo = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlItemHeadCmb = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).BeginInit();
            this.EBPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // EB_RibbonControl
            // 
            this.EB_RibbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btn_Add,
            this.btn_Modify,
            this.btn_del,
            this.btn_Save,
            this.btn_First,
            this.btn_Previous,
            this.btn_Next,
            this.btn_Last,
            this.btn_AddLine,
            this.btn_DelLine,
            this.btn_InsertLine,
            this.btn_GetAvaQty,
            this.btn_ColSet,
            this.btn_Exit,
            this.btn_RefTrade});
            this.EB_RibbonControl.Location = new System.Drawing.Point(0, 0);
            this.EB_RibbonControl.Name = "EB_RibbonControl";
            this.EB_RibbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPage1});
            this.EB_RibbonControl.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
            this.EB_RibbonControl.Size = new System.Drawing.Size(1140, 29);
            // 
            // 按钮
            // 
            this.btn_Add.Caption = "增加";
            this.btn_Add.Name = "btn_Add";
            this.btn_Modify.Caption = "修改";
            this.btn_Modify.Name = "btn_Modify";
            this.btn_del.Caption = "删除";
            this.btn_del.Name = "btn_del";
            this.btn_Save.Caption = "保存";
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_Save_ItemClick);
            this.btn_First.Caption = "首页";
            this.btn_First.Name = "btn_First";
            this.btn_Previous.Caption = "上一页";
            this.btn_Previous.Name = "btn_Previous";
            this.btn_Next.Caption = "下一页";
            this.btn_Next.Name = "btn_Next";
            this.btn_Last.Caption = "末页";
            this.btn_Last.Name = "btn_Last";
            this.btn_AddLine.Caption = "增行";
            this.btn_AddLine.Name = "btn_AddLine";
            this.btn_AddLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_AddLine_ItemClick);
            this.btn_DelLine.Caption = "删行";
            this.btn_DelLine.Name = "btn_DelLine";
            this.btn_DelLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_DelLine_ItemClick);
            this.btn_InsertLine.Caption = "插行";
            this.btn_InsertLine.Name = "btn_InsertLine";
            this.btn_GetAvaQty.Caption = "刷新可用量";
            this.btn_GetAvaQty.Name = "btn_GetAvaQty";
            this.btn_GetAvaQty.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_GetAvaQty_ItemClick);
            this.btn_ColSet.Caption = "栏目设置";
            this.btn_ColSet.Name = "btn_ColSet";
            this.btn_ColSet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_ColSet_ItemClick);
            this.btn_Exit.Caption = "退出";
            this.btn_Exit.Name = "btn_Exit";
            this.btn_Exit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_Exit_ItemClick);
            this.btn_RefTrade.Caption = "参照订单";
            this.btn_RefTrade.Name = "btn_RefTrade";
            this.btn_RefTrade.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btn_RefTrade_ItemClick);
            // 
            // ribbonPage1
            // 
            this.ribbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup2,
            this.EB_RibbonPageGroup1,
            this.ribbonPageGroup1});
            this.ribbonPage1.Name = "ribbonPage1";
            this.ribbonPage1.Text = "常用功能";
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_AddLine);
            this.ribbonPageGroup2.ItemLinks.Add(this.btn_DelLine);
            this.ribbonPageGroup2.Name = "ribbonPageGroup2";
            this.ribbonPageGroup2.Text = "行操作";
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btn_Save);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btn_RefTrade);
            this.EB_RibbonPageGroup1.ItemLinks.Add(this.btn_GetAvaQty);
            this.EB_RibbonPageGroup1.Name = "EB_RibbonPageGroup1";
            this.EB_RibbonPageGroup1.Text = "单据操作";
            this.ribbonPageGroup1.ItemLinks.Add(this.btn_ColSet);
            this.ribbonPageGroup1.ItemLinks.Add(this.btn_Exit);
            this.ribbonPageGroup1.Name = "ribbonPageGroup1";
            this.ribbonPageGroup1.Text = "设置";
            // 
            // EBPanel
            // 
            this.EBPanel.Controls.Add(this.EBCtrl);
            this.EBPanel.Name = "EBPanel";
            this.EBPanel.Size = new System.Drawing.Size(1136, 600);
            // 
            // EBCtrl
            // 
            this.EBCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EBCtrl.IsAutoColumn = true;
            this.EBCtrl.LayOutType = SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherLayOutType.standard;
            this.EBCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.EBCtrl.Name = "EBCtrl";
            // 
            // layoutControl2：地址解析
            // 
            this.layoutControl2.Controls.Add(this.comboBoxEdit1);
            this.layoutControl2.Controls.Add(this.textEdit1);
            this.layoutControl2.Controls.Add(this.btnTiQuInfo);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.Root = this.HeadGroupRoot;
            this.HeadGroupRoot.GroupBordersVisible = false;
            this.HeadGroupRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemHeadCmb,
            this.layoutControlItem3,
            this.layoutControlItem4});
            this.HeadGroupRoot.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.HeadGroupRoot.Name = "HeadGroupRoot";
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition2.Width = 200D;
            columnDefinition3.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition3.Width = 100D;
            columnDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition4.Width = 100D;
            this.HeadGroupRoot.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition2,
            columnDefinition3,
            columnDefinition4});
            this.HeadGroupRoot.TextVisible = false;
            this.comboBoxEdit1.Name = "comboBoxEdit1";
            this.textEdit1.Name = "textEdit1";
            this.btnTiQuInfo.Name = "btnTiQuInfo";
            this.btnTiQuInfo.Text = "提取";
            this.btnTiQuInfo.Click += new System.EventHandler(this.btnTiQuInfo_Click);
            this.layoutControlItemHeadCmb.Control = this.comboBoxEdit1;
            this.layoutControlItemHeadCmb.Name = "layoutControlItemHeadCmb";
            this.layoutControlItemHeadCmb.TextVisible = false;
            this.layoutControlItem3.Control = this.textEdit1;
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItem3.TextVisible = false;
            this.layoutControlItem4.Control = this.btnTiQuInfo;
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.layoutControl2);
            this.layoutControl1.Controls.Add(this.EBPanel);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2,
            this.layoutControlItem1});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "Root";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 100D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1});
            rowDefinition1.Height = 34D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition2.Height = 100D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2});
            this.layoutControlGroup1.TextVisible = false;
            this.layoutControlItem2.Control = this.layoutControl2;
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.TextVisible = false;
            this.layoutControlItem1.Control = this.EBPanel;
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem1.TextVisible = false;
            // 
            // FrmVoucher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1140, 695);
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.EB_RibbonControl);
            this.KeyPreview = true;
            this.Name = "FrmVoucher";
            this.Text = "订单";
            this.Load += new System.EventHandler(this.FrmVoucher_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmVoucher_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.EB_RibbonControl)).EndInit();
            this.EBPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
