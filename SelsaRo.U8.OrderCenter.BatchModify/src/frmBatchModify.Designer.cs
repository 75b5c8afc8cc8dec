namespace SelsaRo.U8.OrderCenter
{
    partial class frmBatchModify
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
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition3 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition4 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition5 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition6 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition7 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition8 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition9 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition10 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition11 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition12 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition4 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition5 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition6 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition7 = new DevExpress.XtraLayout.RowDefinition();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panelHead = new System.Windows.Forms.Panel();
            this.batchModifyCell2 = new SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell();
            this.batchModifyCell1 = new SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell();
            this.batchModifyCell3 = new SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.batchModifyCell4 = new SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.txtTown = new DevExpress.XtraEditors.TextEdit();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.txtAddressDetail = new DevExpress.XtraEditors.TextEdit();
            this.cmbDistrtint = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbCity = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cmbState = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.itemCity = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemDistrint = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemAddState = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemAddDetail = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.ItemHead = new DevExpress.XtraLayout.LayoutControlItem();
            this.Itembody = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemAddress = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.groupBox1.SuspendLayout();
            this.panelHead.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTown.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddressDetail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDistrtint.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbState.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemCity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemDistrint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemAddState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemAddDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemHead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Itembody)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panelHead);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(471, 126);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "表头栏目";
            // 
            // panelHead
            // 
            this.panelHead.AutoSize = true;
            this.panelHead.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelHead.Controls.Add(this.batchModifyCell2);
            this.panelHead.Controls.Add(this.batchModifyCell1);
            this.panelHead.Controls.Add(this.batchModifyCell3);
            this.panelHead.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHead.Location = new System.Drawing.Point(3, 18);
            this.panelHead.Name = "panelHead";
            this.panelHead.Size = new System.Drawing.Size(465, 105);
            this.panelHead.TabIndex = 6;
            // 
            // batchModifyCell2
            // 
            this.batchModifyCell2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.batchModifyCell2.Location = new System.Drawing.Point(15, 38);
            this.batchModifyCell2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.batchModifyCell2.mXmlNodeList = null;
            this.batchModifyCell2.Name = "batchModifyCell2";
            this.batchModifyCell2.Size = new System.Drawing.Size(302, 13);
            this.batchModifyCell2.TabIndex = 1;
            // 
            // batchModifyCell1
            // 
            this.batchModifyCell1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.batchModifyCell1.Location = new System.Drawing.Point(15, 5);
            this.batchModifyCell1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.batchModifyCell1.mXmlNodeList = null;
            this.batchModifyCell1.Name = "batchModifyCell1";
            this.batchModifyCell1.Size = new System.Drawing.Size(302, 13);
            this.batchModifyCell1.TabIndex = 0;
            // 
            // batchModifyCell3
            // 
            this.batchModifyCell3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.batchModifyCell3.Location = new System.Drawing.Point(15, 73);
            this.batchModifyCell3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.batchModifyCell3.mXmlNodeList = null;
            this.batchModifyCell3.Name = "batchModifyCell3";
            this.batchModifyCell3.Size = new System.Drawing.Size(302, 13);
            this.batchModifyCell3.TabIndex = 2;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.batchModifyCell4);
            this.groupBox2.Location = new System.Drawing.Point(12, 142);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(471, 51);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "表体栏目";
            // 
            // batchModifyCell4
            // 
            this.batchModifyCell4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.batchModifyCell4.Location = new System.Drawing.Point(18, 18);
            this.batchModifyCell4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.batchModifyCell4.mXmlNodeList = null;
            this.batchModifyCell4.Name = "batchModifyCell4";
            this.batchModifyCell4.Size = new System.Drawing.Size(302, 13);
            this.batchModifyCell4.TabIndex = 0;
            // 
            // layoutControl1
            // 
            this.layoutControl1.AutoScroll = false;
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Controls.Add(this.btnOk);
            this.layoutControl1.Controls.Add(this.groupBox3);
            this.layoutControl1.Controls.Add(this.groupBox2);
            this.layoutControl1.Controls.Add(this.groupBox1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(495, 338);
            this.layoutControl1.TabIndex = 8;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(254, 300);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(71, 26);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(169, 300);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(71, 26);
            this.btnOk.StyleController = this.layoutControl1;
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.layoutControl2);
            this.groupBox3.Location = new System.Drawing.Point(12, 197);
            this.groupBox3.MinimumSize = new System.Drawing.Size(0, 62);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(471, 99);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "详细地址";
            // 
            // layoutControl2
            // 
            this.layoutControl2.AutoScroll = false;
            this.layoutControl2.Controls.Add(this.txtTown);
            this.layoutControl2.Controls.Add(this.simpleButton1);
            this.layoutControl2.Controls.Add(this.labelControl1);
            this.layoutControl2.Controls.Add(this.txtAddressDetail);
            this.layoutControl2.Controls.Add(this.cmbDistrtint);
            this.layoutControl2.Controls.Add(this.cmbCity);
            this.layoutControl2.Controls.Add(this.cmbState);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Location = new System.Drawing.Point(3, 18);
            this.layoutControl2.Margin = new System.Windows.Forms.Padding(0);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.Root = this.layoutControlGroup2;
            this.layoutControl2.Size = new System.Drawing.Size(465, 78);
            this.layoutControl2.TabIndex = 0;
            this.layoutControl2.Text = "layoutControl2";
            // 
            // txtTown
            // 
            this.txtTown.Location = new System.Drawing.Point(51, 42);
            this.txtTown.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txtTown.Name = "txtTown";
            this.txtTown.Size = new System.Drawing.Size(102, 20);
            this.txtTown.StyleController = this.layoutControl2;
            this.txtTown.TabIndex = 10;
            // 
            // simpleButton1
            // 
            this.simpleButton1.Location = new System.Drawing.Point(362, 44);
            this.simpleButton1.MaximumSize = new System.Drawing.Size(80, 0);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(80, 22);
            this.simpleButton1.StyleController = this.layoutControl2;
            this.simpleButton1.TabIndex = 9;
            this.simpleButton1.Text = "地址提取";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(157, 48);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(56, 14);
            this.labelControl1.StyleController = this.layoutControl2;
            this.labelControl1.TabIndex = 8;
            this.labelControl1.Text = "详细地址：";
            // 
            // txtAddressDetail
            // 
            this.txtAddressDetail.Location = new System.Drawing.Point(217, 45);
            this.txtAddressDetail.Name = "txtAddressDetail";
            this.txtAddressDetail.Size = new System.Drawing.Size(141, 20);
            this.txtAddressDetail.StyleController = this.layoutControl2;
            this.txtAddressDetail.TabIndex = 7;
            // 
            // cmbDistrtint
            // 
            this.cmbDistrtint.Location = new System.Drawing.Point(341, 15);
            this.cmbDistrtint.Name = "cmbDistrtint";
            this.cmbDistrtint.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbDistrtint.Size = new System.Drawing.Size(102, 20);
            this.cmbDistrtint.StyleController = this.layoutControl2;
            this.cmbDistrtint.TabIndex = 6;
            // 
            // cmbCity
            // 
            this.cmbCity.Location = new System.Drawing.Point(196, 15);
            this.cmbCity.Name = "cmbCity";
            this.cmbCity.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbCity.Size = new System.Drawing.Size(102, 20);
            this.cmbCity.StyleController = this.layoutControl2;
            this.cmbCity.TabIndex = 5;
            // 
            // cmbState
            // 
            this.cmbState.Location = new System.Drawing.Point(51, 15);
            this.cmbState.Name = "cmbState";
            this.cmbState.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbState.Size = new System.Drawing.Size(102, 20);
            this.cmbState.StyleController = this.layoutControl2;
            this.cmbState.TabIndex = 4;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.itemCity,
            this.ItemDistrint,
            this.layoutControlItem5,
            this.layoutControlItem3,
            this.ItemAddState,
            this.ItemAddDetail,
            this.layoutControlItem4});
            this.layoutControlGroup2.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition1.Width = 60D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition2.Width = 85D;
            columnDefinition3.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition3.Width = 60D;
            columnDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition4.Width = 85D;
            columnDefinition5.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition5.Width = 60D;
            columnDefinition6.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition6.Width = 85D;
            columnDefinition7.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition7.Width = 100D;
            this.layoutControlGroup2.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2,
            columnDefinition3,
            columnDefinition4,
            columnDefinition5,
            columnDefinition6,
            columnDefinition7});
            rowDefinition1.Height = 30D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition2.Height = 30D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition3.Height = 100D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroup2.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3});
            this.layoutControlGroup2.Size = new System.Drawing.Size(465, 81);
            this.layoutControlGroup2.TextVisible = false;
            // 
            // itemCity
            // 
            this.itemCity.Control = this.cmbCity;
            this.itemCity.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.itemCity.Location = new System.Drawing.Point(145, 0);
            this.itemCity.Name = "itemCity";
            this.itemCity.OptionsTableLayoutItem.ColumnIndex = 2;
            this.itemCity.OptionsTableLayoutItem.ColumnSpan = 2;
            this.itemCity.Size = new System.Drawing.Size(145, 30);
            this.itemCity.Text = "市：";
            this.itemCity.TextSize = new System.Drawing.Size(36, 14);
            this.itemCity.TrimClientAreaToControl = false;
            // 
            // ItemDistrint
            // 
            this.ItemDistrint.Control = this.cmbDistrtint;
            this.ItemDistrint.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ItemDistrint.CustomizationFormText = "ItemDistrint";
            this.ItemDistrint.Location = new System.Drawing.Point(290, 0);
            this.ItemDistrint.Name = "ItemDistrint";
            this.ItemDistrint.OptionsTableLayoutItem.ColumnIndex = 4;
            this.ItemDistrint.OptionsTableLayoutItem.ColumnSpan = 2;
            this.ItemDistrint.Size = new System.Drawing.Size(145, 30);
            this.ItemDistrint.Text = "区：";
            this.ItemDistrint.TextSize = new System.Drawing.Size(36, 14);
            this.ItemDistrint.TrimClientAreaToControl = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.txtTown;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 30);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItem5.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem5.Size = new System.Drawing.Size(145, 30);
            this.layoutControlItem5.Text = "街道：";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(36, 14);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.labelControl1;
            this.layoutControlItem3.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem3.Location = new System.Drawing.Point(145, 30);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem3.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem3.Size = new System.Drawing.Size(60, 30);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            this.layoutControlItem3.TrimClientAreaToControl = false;
            // 
            // ItemAddState
            // 
            this.ItemAddState.Control = this.cmbState;
            this.ItemAddState.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ItemAddState.Location = new System.Drawing.Point(0, 0);
            this.ItemAddState.Name = "ItemAddState";
            this.ItemAddState.OptionsTableLayoutItem.ColumnSpan = 2;
            this.ItemAddState.Size = new System.Drawing.Size(145, 30);
            this.ItemAddState.Text = "省：";
            this.ItemAddState.TextSize = new System.Drawing.Size(36, 14);
            this.ItemAddState.TrimClientAreaToControl = false;
            // 
            // ItemAddDetail
            // 
            this.ItemAddDetail.Control = this.txtAddressDetail;
            this.ItemAddDetail.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ItemAddDetail.Location = new System.Drawing.Point(205, 30);
            this.ItemAddDetail.Name = "ItemAddDetail";
            this.ItemAddDetail.OptionsTableLayoutItem.ColumnIndex = 3;
            this.ItemAddDetail.OptionsTableLayoutItem.ColumnSpan = 2;
            this.ItemAddDetail.OptionsTableLayoutItem.RowIndex = 1;
            this.ItemAddDetail.Size = new System.Drawing.Size(145, 30);
            this.ItemAddDetail.Text = "址：";
            this.ItemAddDetail.TextSize = new System.Drawing.Size(0, 0);
            this.ItemAddDetail.TextVisible = false;
            this.ItemAddDetail.TrimClientAreaToControl = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.simpleButton1;
            this.layoutControlItem4.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem4.Location = new System.Drawing.Point(350, 30);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.OptionsTableLayoutItem.ColumnIndex = 5;
            this.layoutControlItem4.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem4.Size = new System.Drawing.Size(85, 30);
            this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            this.layoutControlItem4.TrimClientAreaToControl = false;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.ItemHead,
            this.Itembody,
            this.ItemAddress,
            this.layoutControlItem1,
            this.layoutControlItem2});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition8.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition8.Width = 50D;
            columnDefinition9.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition9.Width = 75D;
            columnDefinition10.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition10.Width = 10D;
            columnDefinition11.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition11.Width = 75D;
            columnDefinition12.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition12.Width = 50D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition8,
            columnDefinition9,
            columnDefinition10,
            columnDefinition11,
            columnDefinition12});
            rowDefinition4.Height = 130D;
            rowDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition5.Height = 55D;
            rowDefinition5.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition6.Height = 100D;
            rowDefinition6.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition7.Height = 30D;
            rowDefinition7.SizeType = System.Windows.Forms.SizeType.Absolute;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition4,
            rowDefinition5,
            rowDefinition6,
            rowDefinition7});
            this.layoutControlGroup1.Size = new System.Drawing.Size(495, 338);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // ItemHead
            // 
            this.ItemHead.Control = this.groupBox1;
            this.ItemHead.Location = new System.Drawing.Point(0, 0);
            this.ItemHead.Name = "ItemHead";
            this.ItemHead.OptionsTableLayoutItem.ColumnSpan = 5;
            this.ItemHead.Size = new System.Drawing.Size(475, 130);
            this.ItemHead.TextSize = new System.Drawing.Size(0, 0);
            this.ItemHead.TextVisible = false;
            // 
            // Itembody
            // 
            this.Itembody.Control = this.groupBox2;
            this.Itembody.Location = new System.Drawing.Point(0, 130);
            this.Itembody.Name = "Itembody";
            this.Itembody.OptionsTableLayoutItem.ColumnSpan = 5;
            this.Itembody.OptionsTableLayoutItem.RowIndex = 1;
            this.Itembody.Size = new System.Drawing.Size(475, 55);
            this.Itembody.TextSize = new System.Drawing.Size(0, 0);
            this.Itembody.TextVisible = false;
            // 
            // ItemAddress
            // 
            this.ItemAddress.Control = this.groupBox3;
            this.ItemAddress.Location = new System.Drawing.Point(0, 185);
            this.ItemAddress.Name = "ItemAddress";
            this.ItemAddress.OptionsTableLayoutItem.ColumnSpan = 5;
            this.ItemAddress.OptionsTableLayoutItem.RowIndex = 2;
            this.ItemAddress.Size = new System.Drawing.Size(475, 103);
            this.ItemAddress.TextSize = new System.Drawing.Size(0, 0);
            this.ItemAddress.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.btnOk;
            this.layoutControlItem1.Location = new System.Drawing.Point(157, 288);
            this.layoutControlItem1.MinSize = new System.Drawing.Size(37, 26);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItem1.Size = new System.Drawing.Size(75, 30);
            this.layoutControlItem1.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.btnCancel;
            this.layoutControlItem2.Location = new System.Drawing.Point(242, 288);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(37, 26);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItem2.Size = new System.Drawing.Size(75, 30);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // frmBatchModify
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 338);
            this.Controls.Add(this.layoutControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBatchModify";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "批量修改";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmBatchModify_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelHead.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtTown.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAddressDetail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbDistrtint.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbState.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemCity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemDistrint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemAddState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemAddDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemHead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Itembody)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell batchModifyCell3;
        private SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell batchModifyCell2;
        private SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell batchModifyCell1;
        private System.Windows.Forms.Panel panelHead;
        private System.Windows.Forms.GroupBox groupBox2;
        private SelsaRo.U8.OrderCenter.EBFilter.BatchModifyCell batchModifyCell4;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem ItemHead;
        private DevExpress.XtraLayout.LayoutControlItem Itembody;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private System.Windows.Forms.GroupBox groupBox3;
        private DevExpress.XtraLayout.LayoutControlItem ItemAddress;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraEditors.TextEdit txtAddressDetail;
        private DevExpress.XtraEditors.ComboBoxEdit cmbDistrtint;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCity;
        private DevExpress.XtraEditors.ComboBoxEdit cmbState;
        private DevExpress.XtraLayout.LayoutControlItem itemCity;
        private DevExpress.XtraLayout.LayoutControlItem ItemDistrint;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.TextEdit txtTown;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem ItemAddState;
        private DevExpress.XtraLayout.LayoutControlItem ItemAddDetail;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    }
}
