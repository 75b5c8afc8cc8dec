namespace SelsaRo.U8.OrderCenter.Portal.Refund
{
    partial class FrmSplitInbound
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSplitInbound));
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition3 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition4 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition4 = new DevExpress.XtraLayout.RowDefinition();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.EBCtrl = new SelsaRo.U8.OrderCenter.VoucherControl.EBControl();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.barManager1 = new DevExpress.XtraBars.BarManager();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.btnOk = new DevExpress.XtraBars.BarButtonItem();
            this.btnAddLine = new DevExpress.XtraBars.BarButtonItem();
            this.btnDelLine = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.textEdit2 = new DevExpress.XtraEditors.TextEdit();
            this.textEdit3 = new DevExpress.XtraEditors.TextEdit();
            this.textEdit4 = new DevExpress.XtraEditors.TextEdit();
            this.textEdit5 = new DevExpress.XtraEditors.TextEdit();
            this.GroupUp = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lytItemCode = new DevExpress.XtraLayout.LayoutControlItem();
            this.lycItemName = new DevExpress.XtraLayout.LayoutControlItem();
            this.lycItemNum = new DevExpress.XtraLayout.LayoutControlItem();
            this.lycItemActualNum = new DevExpress.XtraLayout.LayoutControlItem();
            this.lycItemFee = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lytItemCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemActualNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemFee)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.EBCtrl);
            this.layoutControl1.Controls.Add(this.layoutControl2);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 24);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.BorderColor = System.Drawing.Color.White;
            this.layoutControl1.OptionsPrint.AppearanceGroupCaption.Options.UseBorderColor = true;
            this.layoutControl1.Padding = new System.Windows.Forms.Padding(15);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(697, 380);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // EBCtrl
            // 
            this.EBCtrl.AutoWrap = false;
            this.EBCtrl.BodyData = null;
            this.EBCtrl.HeadData = null;
            this.EBCtrl.IsAutoColumn = true;
            this.EBCtrl.isnewaddrow = false;
            this.EBCtrl.LayOutType = SelsaRo.U8.OrderCenter.VoucherControl.EBVoucherLayOutType.HORIZONTAL;
            this.EBCtrl.Location = new System.Drawing.Point(18, 93);
            this.EBCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.EBCtrl.Name = "EBCtrl";
            this.EBCtrl.SelectOneRow = false;
            this.EBCtrl.Size = new System.Drawing.Size(661, 269);
            this.EBCtrl.TabIndex = 5;
            // 
            // layoutControl2
            // 
            this.layoutControl2.AutoScroll = false;
            this.layoutControl2.Controls.Add(this.textEdit1);
            this.layoutControl2.Controls.Add(this.textEdit2);
            this.layoutControl2.Controls.Add(this.textEdit3);
            this.layoutControl2.Controls.Add(this.textEdit4);
            this.layoutControl2.Controls.Add(this.textEdit5);
            this.layoutControl2.Location = new System.Drawing.Point(18, 13);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(259, 192, 650, 400);
            this.layoutControl2.Root = this.GroupUp;
            this.layoutControl2.Size = new System.Drawing.Size(661, 76);
            this.layoutControl2.TabIndex = 4;
            this.layoutControl2.Text = "layoutControl2";
            // 
            // textEdit1
            // 
            this.textEdit1.Location = new System.Drawing.Point(74, 11);
            this.textEdit1.MenuManager = this.barManager1;
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Size = new System.Drawing.Size(134, 20);
            this.textEdit1.StyleController = this.layoutControl2;
            this.textEdit1.TabIndex = 4;
            // 
            // barManager1
            // 
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btnOk,
            this.btnAddLine,
            this.btnDelLine});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 3;
            // 
            // bar2
            // 
            this.bar2.BarAppearance.Normal.BackColor = System.Drawing.Color.Transparent;
            this.bar2.BarAppearance.Normal.BackColor2 = System.Drawing.Color.Transparent;
            this.bar2.BarAppearance.Normal.Options.UseBackColor = true;
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnOk),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnAddLine),
            new DevExpress.XtraBars.LinkPersistInfo(this.btnDelLine)});
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "Main menu";
            // 
            // btnOk
            // 
            this.btnOk.Caption = "确定";
            this.btnOk.Id = 0;
            this.btnOk.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.ImageOptions.Image")));
            this.btnOk.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnOk.ImageOptions.LargeImage")));
            this.btnOk.Name = "btnOk";
            this.btnOk.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnOk.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnOk_ItemClick);
            // 
            // btnAddLine
            // 
            this.btnAddLine.Caption = "增行";
            this.btnAddLine.Id = 1;
            this.btnAddLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnAddLine.ImageOptions.Image")));
            this.btnAddLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnAddLine.ImageOptions.LargeImage")));
            this.btnAddLine.Name = "btnAddLine";
            this.btnAddLine.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnAddLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAddLine_ItemClick);
            // 
            // btnDelLine
            // 
            this.btnDelLine.Caption = "删行";
            this.btnDelLine.Id = 2;
            this.btnDelLine.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelLine.ImageOptions.Image")));
            this.btnDelLine.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("btnDelLine.ImageOptions.LargeImage")));
            this.btnDelLine.Name = "btnDelLine";
            this.btnDelLine.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.btnDelLine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnDelLine_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(697, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 404);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(697, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 380);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(697, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 380);
            // 
            // textEdit2
            // 
            this.textEdit2.Location = new System.Drawing.Point(291, 11);
            this.textEdit2.MenuManager = this.barManager1;
            this.textEdit2.Name = "textEdit2";
            this.textEdit2.Size = new System.Drawing.Size(359, 20);
            this.textEdit2.StyleController = this.layoutControl2;
            this.textEdit2.TabIndex = 5;
            // 
            // textEdit3
            // 
            this.textEdit3.Location = new System.Drawing.Point(74, 51);
            this.textEdit3.MenuManager = this.barManager1;
            this.textEdit3.Name = "textEdit3";
            this.textEdit3.Size = new System.Drawing.Size(134, 20);
            this.textEdit3.StyleController = this.layoutControl2;
            this.textEdit3.TabIndex = 6;
            // 
            // textEdit4
            // 
            this.textEdit4.Location = new System.Drawing.Point(291, 51);
            this.textEdit4.MenuManager = this.barManager1;
            this.textEdit4.Name = "textEdit4";
            this.textEdit4.Size = new System.Drawing.Size(134, 20);
            this.textEdit4.StyleController = this.layoutControl2;
            this.textEdit4.TabIndex = 7;
            // 
            // textEdit5
            // 
            this.textEdit5.Location = new System.Drawing.Point(508, 51);
            this.textEdit5.MenuManager = this.barManager1;
            this.textEdit5.Name = "textEdit5";
            this.textEdit5.Size = new System.Drawing.Size(142, 20);
            this.textEdit5.StyleController = this.layoutControl2;
            this.textEdit5.TabIndex = 8;
            // 
            // GroupUp
            // 
            this.GroupUp.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.GroupUp.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lytItemCode,
            this.lycItemName,
            this.lycItemNum,
            this.lycItemActualNum,
            this.lycItemFee});
            this.GroupUp.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.GroupUp.Name = "Root";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 33D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 33D;
            columnDefinition3.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition3.Width = 34D;
            this.GroupUp.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2,
            columnDefinition3});
            rowDefinition1.Height = 48D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition2.Height = 52D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            this.GroupUp.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2});
            this.GroupUp.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.GroupUp.Size = new System.Drawing.Size(661, 85);
            this.GroupUp.TextVisible = false;
            // 
            // lytItemCode
            // 
            this.lytItemCode.Control = this.textEdit1;
            this.lytItemCode.Location = new System.Drawing.Point(0, 0);
            this.lytItemCode.Name = "lytItemCode";
            this.lytItemCode.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.lytItemCode.Size = new System.Drawing.Size(217, 40);
            this.lytItemCode.Text = "商品编码：";
            this.lytItemCode.TextSize = new System.Drawing.Size(60, 14);
            // 
            // lycItemName
            // 
            this.lycItemName.Control = this.textEdit2;
            this.lycItemName.CustomizationFormText = "商品名称：";
            this.lycItemName.Location = new System.Drawing.Point(217, 0);
            this.lycItemName.Name = "lycItemName";
            this.lycItemName.OptionsTableLayoutItem.ColumnIndex = 1;
            this.lycItemName.OptionsTableLayoutItem.ColumnSpan = 2;
            this.lycItemName.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.lycItemName.Size = new System.Drawing.Size(442, 40);
            this.lycItemName.Text = "商品名称：";
            this.lycItemName.TextSize = new System.Drawing.Size(60, 14);
            // 
            // lycItemNum
            // 
            this.lycItemNum.Control = this.textEdit3;
            this.lycItemNum.Location = new System.Drawing.Point(0, 40);
            this.lycItemNum.Name = "lycItemNum";
            this.lycItemNum.OptionsTableLayoutItem.RowIndex = 1;
            this.lycItemNum.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.lycItemNum.Size = new System.Drawing.Size(217, 43);
            this.lycItemNum.Text = "退货数量：";
            this.lycItemNum.TextSize = new System.Drawing.Size(60, 14);
            // 
            // lycItemActualNum
            // 
            this.lycItemActualNum.Control = this.textEdit4;
            this.lycItemActualNum.CustomizationFormText = "实收数量：";
            this.lycItemActualNum.Location = new System.Drawing.Point(217, 40);
            this.lycItemActualNum.Name = "lycItemActualNum";
            this.lycItemActualNum.OptionsTableLayoutItem.ColumnIndex = 1;
            this.lycItemActualNum.OptionsTableLayoutItem.RowIndex = 1;
            this.lycItemActualNum.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.lycItemActualNum.Size = new System.Drawing.Size(217, 43);
            this.lycItemActualNum.Text = "实收数量：";
            this.lycItemActualNum.TextSize = new System.Drawing.Size(60, 14);
            // 
            // lycItemFee
            // 
            this.lycItemFee.Control = this.textEdit5;
            this.lycItemFee.Location = new System.Drawing.Point(434, 40);
            this.lycItemFee.Name = "lycItemFee";
            this.lycItemFee.OptionsTableLayoutItem.ColumnIndex = 2;
            this.lycItemFee.OptionsTableLayoutItem.RowIndex = 1;
            this.lycItemFee.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.lycItemFee.Size = new System.Drawing.Size(225, 43);
            this.lycItemFee.Text = "申请金额：";
            this.lycItemFee.TextSize = new System.Drawing.Size(60, 14);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition4.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition4.Width = 100D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition4});
            rowDefinition3.Height = 80D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition4.Height = 100D;
            rowDefinition4.SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition3,
            rowDefinition4});
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 10, 10, 10);
            this.layoutControlGroup1.Size = new System.Drawing.Size(697, 380);
            this.layoutControlGroup1.Spacing = new DevExpress.XtraLayout.Utils.Padding(5, 5, 0, 5);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.layoutControl2;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(665, 80);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.EBCtrl;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 80);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem2.Size = new System.Drawing.Size(665, 273);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // FrmSplitInbound
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(697, 404);
            this.Controls.Add(this.layoutControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "FrmSplitInbound";
            this.Text = "退货行拆分";
            this.Load += new System.EventHandler(this.FrmSplitInbound_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lytItemCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemActualNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lycItemFee)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarButtonItem btnOk;
        private DevExpress.XtraBars.BarButtonItem btnAddLine;
        private DevExpress.XtraBars.BarButtonItem btnDelLine;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraEditors.TextEdit textEdit2;
        private DevExpress.XtraEditors.TextEdit textEdit3;
        private DevExpress.XtraEditors.TextEdit textEdit4;
        private DevExpress.XtraLayout.LayoutControlGroup GroupUp;
        private DevExpress.XtraLayout.LayoutControlItem lytItemCode;
        private DevExpress.XtraLayout.LayoutControlItem lycItemName;
        private DevExpress.XtraLayout.LayoutControlItem lycItemNum;
        private DevExpress.XtraLayout.LayoutControlItem lycItemActualNum;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private SelsaRo.U8.OrderCenter.VoucherControl.EBControl EBCtrl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.TextEdit textEdit5;
        private DevExpress.XtraLayout.LayoutControlItem lycItemFee;
    }
}
