namespace SelsaRo.U8.OrderCenter.Portal.Weight
{
    partial class FrmWeight
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraLayout.ColumnDefinition columnDefinition1 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition2 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition3 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition4 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition4 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition5 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition6 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition7 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition8 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition9 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition10 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition11 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition12 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition13 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition5 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition14 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition15 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition16 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition6 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition7 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition8 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition9 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition10 = new DevExpress.XtraLayout.RowDefinition();
            this.layoutControlOut = new DevExpress.XtraLayout.LayoutControl();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.txtSearch = new DevExpress.XtraEditors.TextEdit();
            this.txtWeight = new DevExpress.XtraEditors.TextEdit();
            this.RootSearch = new DevExpress.XtraLayout.LayoutControlGroup();
            this.ItemSearch = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.lblTips = new DevExpress.XtraEditors.LabelControl();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.bChkReWeight = new DevExpress.XtraEditors.CheckEdit();
            this.lblCZSM = new DevExpress.XtraEditors.LabelControl();
            this.txtDW = new DevExpress.XtraEditors.TextEdit();
            this.lblCZWC = new DevExpress.XtraEditors.LabelControl();
            this.cmbCZ = new DevExpress.XtraEditors.ComboBoxEdit();
            this.bChkBatchCW = new DevExpress.XtraEditors.CheckEdit();
            this.bChkCZWC = new DevExpress.XtraEditors.CheckEdit();
            this.bChkVoice = new DevExpress.XtraEditors.CheckEdit();
            this.RootChk = new DevExpress.XtraLayout.LayoutControlGroup();
            this.ItemChkVoice = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemChkCZWC = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemChkBatchCW = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemCmb = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemlblCZWC = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemTxtDW = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemlblCZSM = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemChkReWeight = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroupOut = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemGridView = new DevExpress.XtraLayout.LayoutControlItem();
            this.ItemlblTips = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();

            ((System.ComponentModel.ISupportInitialize)(this.layoutControlOut)).BeginInit();
            this.layoutControlOut.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RootSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bChkReWeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDW.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCZ.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bChkBatchCW.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bChkCZWC.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bChkVoice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RootChk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkVoice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkCZWC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkBatchCW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemCmb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemlblCZWC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemTxtDW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemlblCZSM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkReWeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemlblTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControlOut
            // 
            this.layoutControlOut.AutoScroll = false;
            this.layoutControlOut.Controls.Add(this.layoutControl2);
            this.layoutControlOut.Controls.Add(this.lblTips);
            this.layoutControlOut.Controls.Add(this.gridControl1);
            this.layoutControlOut.Controls.Add(this.layoutControl1);
            this.layoutControlOut.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControlOut.Location = new System.Drawing.Point(0, 0);
            this.layoutControlOut.Margin = new System.Windows.Forms.Padding(0);
            this.layoutControlOut.Name = "layoutControlOut";
            this.layoutControlOut.Root = this.layoutControlGroupOut;
            this.layoutControlOut.Size = new System.Drawing.Size(1028, 643);
            this.layoutControlOut.TabIndex = 0;
            this.layoutControlOut.Text = "layoutControl1";
            // 
            // layoutControl2
            // 
            this.layoutControl2.Controls.Add(this.txtSearch);
            this.layoutControl2.Controls.Add(this.txtWeight);
            this.layoutControl2.Location = new System.Drawing.Point(6, 81);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.Root = this.RootSearch;
            this.layoutControl2.Size = new System.Drawing.Size(1016, 36);
            this.layoutControl2.TabIndex = 7;
            this.layoutControl2.Text = "layoutControl2";
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(272, 8);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(207, 20);
            this.txtSearch.StyleController = this.layoutControl2;
            this.txtSearch.TabIndex = 0;
            // 
            // txtWeight
            // 
            this.txtWeight.Location = new System.Drawing.Point(112, 8);
            this.txtWeight.Name = "txtWeight";
            this.txtWeight.Size = new System.Drawing.Size(67, 20);
            this.txtWeight.StyleController = this.layoutControl2;
            this.txtWeight.TabIndex = 4;
            this.txtWeight.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtWeight_KeyDown);
            // 
            // RootSearch
            // 
            this.RootSearch.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.RootSearch.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.ItemSearch,
            this.layoutControlItem3});
            this.RootSearch.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.RootSearch.Name = "Root";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition1.Width = 180D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition2.Width = 300D;
            columnDefinition3.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition3.Width = 100D;
            this.RootSearch.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2,
            columnDefinition3});
            rowDefinition1.Height = 25D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition2.Height = 25D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition3.Height = 25D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.Percent;
            rowDefinition4.Height = 25D;
            rowDefinition4.SizeType = System.Windows.Forms.SizeType.Percent;
            this.RootSearch.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3,
            rowDefinition4});
            this.RootSearch.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.RootSearch.Size = new System.Drawing.Size(1016, 36);
            this.RootSearch.TextVisible = false;
            // 
            // ItemSearch
            // 
            this.ItemSearch.Control = this.txtSearch;
            this.ItemSearch.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ItemSearch.Location = new System.Drawing.Point(180, 0);
            this.ItemSearch.Name = "ItemSearch";
            this.ItemSearch.OptionsTableLayoutItem.ColumnIndex = 1;
            this.ItemSearch.OptionsTableLayoutItem.RowSpan = 4;
            this.ItemSearch.Size = new System.Drawing.Size(300, 34);
            this.ItemSearch.Text = "扫描快递单号：";
            this.ItemSearch.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.ItemSearch.TextSize = new System.Drawing.Size(84, 14);
            this.ItemSearch.TextToControlDistance = 5;
            this.ItemSearch.TrimClientAreaToControl = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.layoutControlItem3.AppearanceItemCaption.FontStyleDelta = System.Drawing.FontStyle.Bold;
            this.layoutControlItem3.AppearanceItemCaption.Options.UseFont = true;
            this.layoutControlItem3.Control = this.txtWeight;
            this.layoutControlItem3.ControlAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.OptionsTableLayoutItem.RowSpan = 4;
            this.layoutControlItem3.Size = new System.Drawing.Size(180, 34);
            this.layoutControlItem3.Text = "重量（Kg）：";
            this.layoutControlItem3.TextSize = new System.Drawing.Size(106, 19);
            this.layoutControlItem3.TrimClientAreaToControl = false;
            // 
            // lblTips
            // 
            this.lblTips.Location = new System.Drawing.Point(6, 132);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(18, 14);
            this.lblTips.StyleController = this.layoutControlOut;
            this.lblTips.TabIndex = 6;
            this.lblTips.Text = "xxx";
            // 
            // gridControl1
            // 
            this.gridControl1.Location = new System.Drawing.Point(6, 161);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1016, 476);
            this.gridControl1.TabIndex = 5;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsView.ColumnAutoWidth = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // layoutControl1
            // 
            this.layoutControl1.AutoScroll = false;
            this.layoutControl1.Controls.Add(this.bChkReWeight);
            this.layoutControl1.Controls.Add(this.lblCZSM);
            this.layoutControl1.Controls.Add(this.txtDW);
            this.layoutControl1.Controls.Add(this.lblCZWC);
            this.layoutControl1.Controls.Add(this.cmbCZ);
            this.layoutControl1.Controls.Add(this.bChkBatchCW);
            this.layoutControl1.Controls.Add(this.bChkCZWC);
            this.layoutControl1.Controls.Add(this.bChkVoice);
            this.layoutControl1.Location = new System.Drawing.Point(4, 29);
            this.layoutControl1.Margin = new System.Windows.Forms.Padding(0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.RootChk;
            this.layoutControl1.Size = new System.Drawing.Size(1020, 50);
            this.layoutControl1.TabIndex = 4;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // bChkReWeight
            // 
            this.bChkReWeight.Location = new System.Drawing.Point(841, 25);
            this.bChkReWeight.Name = "bChkReWeight";
            this.bChkReWeight.Properties.Caption = "重复称重";
            this.bChkReWeight.Size = new System.Drawing.Size(75, 19);
            this.bChkReWeight.StyleController = this.layoutControl1;
            this.bChkReWeight.TabIndex = 15;
            // 
            // lblCZSM
            // 
            this.lblCZSM.Location = new System.Drawing.Point(491, 27);
            this.lblCZSM.Name = "lblCZSM";
            this.lblCZSM.Size = new System.Drawing.Size(186, 14);
            this.lblCZSM.StyleController = this.layoutControl1;
            this.lblCZSM.TabIndex = 14;
            this.lblCZSM.Text = "称重误差Kg=商品净重*称重误差%";
            // 
            // txtDW
            // 
            this.txtDW.Location = new System.Drawing.Point(378, 24);
            this.txtDW.Name = "txtDW";
            this.txtDW.Size = new System.Drawing.Size(101, 20);
            this.txtDW.StyleController = this.layoutControl1;
            this.txtDW.TabIndex = 13;
            // 
            // lblCZWC
            // 
            this.lblCZWC.Location = new System.Drawing.Point(291, 27);
            this.lblCZWC.Name = "lblCZWC";
            this.lblCZWC.Size = new System.Drawing.Size(82, 14);
            this.lblCZWC.StyleController = this.layoutControl1;
            this.lblCZWC.TabIndex = 9;
            this.lblCZWC.Text = "称重误差(%)：";
            // 
            // cmbCZ
            // 
            this.cmbCZ.Location = new System.Drawing.Point(198, 24);
            this.cmbCZ.Name = "cmbCZ";
            this.cmbCZ.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cmbCZ.Size = new System.Drawing.Size(81, 20);
            this.cmbCZ.StyleController = this.layoutControl1;
            this.cmbCZ.TabIndex = 8;
            // 
            // bChkBatchCW
            // 
            this.bChkBatchCW.Location = new System.Drawing.Point(713, 25);
            this.bChkBatchCW.Name = "bChkBatchCW";
            this.bChkBatchCW.Properties.Caption = "是否批量称重";
            this.bChkBatchCW.Size = new System.Drawing.Size(116, 19);
            this.bChkBatchCW.StyleController = this.layoutControl1;
            this.bChkBatchCW.TabIndex = 6;
            // 
            // bChkCZWC
            // 
            this.bChkCZWC.Location = new System.Drawing.Point(121, 25);
            this.bChkCZWC.Name = "bChkCZWC";
            this.bChkCZWC.Properties.Caption = "称重误差";
            this.bChkCZWC.Size = new System.Drawing.Size(75, 19);
            this.bChkCZWC.StyleController = this.layoutControl1;
            this.bChkCZWC.TabIndex = 5;
            // 
            // bChkVoice
            // 
            this.bChkVoice.Location = new System.Drawing.Point(3, 25);
            this.bChkVoice.Name = "bChkVoice";
            this.bChkVoice.Properties.Caption = "开启语音提示";
            this.bChkVoice.Size = new System.Drawing.Size(116, 19);
            this.bChkVoice.StyleController = this.layoutControl1;
            this.bChkVoice.TabIndex = 4;
            // 
            // RootChk
            // 
            this.RootChk.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.ItemChkVoice,
            this.ItemChkCZWC,
            this.ItemChkBatchCW,
            this.ItemCmb,
            this.ItemlblCZWC,
            this.ItemTxtDW,
            this.ItemlblCZSM,
            this.ItemChkReWeight});
            this.RootChk.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.RootChk.Name = "RootChk";
            columnDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition4.Width = 120D;
            columnDefinition5.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition5.Width = 75D;
            columnDefinition6.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition6.Width = 85D;
            columnDefinition7.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition7.Width = 95D;
            columnDefinition8.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition8.Width = 20D;
            columnDefinition9.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition9.Width = 65D;
            columnDefinition10.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition10.Width = 20D;
            columnDefinition11.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition11.Width = 230D;
            columnDefinition12.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition12.Width = 120D;
            columnDefinition13.SizeType = System.Windows.Forms.SizeType.Absolute;
            columnDefinition13.Width = 85D;
            columnDefinition14.SizeType = System.Windows.Forms.SizeType.AutoSize;
            columnDefinition14.Width = 103D;
            this.RootChk.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition4,
            columnDefinition5,
            columnDefinition6,
            columnDefinition7,
            columnDefinition8,
            columnDefinition9,
            columnDefinition10,
            columnDefinition11,
            columnDefinition12,
            columnDefinition13,
            columnDefinition14});
            rowDefinition5.Height = 100D;
            rowDefinition5.SizeType = System.Windows.Forms.SizeType.Percent;
            this.RootChk.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition5});
            this.RootChk.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.RootChk.Size = new System.Drawing.Size(1020, 50);
            this.RootChk.Text = "称重参数设置：";
            // 
            // ItemChkVoice
            // 
            this.ItemChkVoice.Control = this.bChkVoice;
            this.ItemChkVoice.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemChkVoice.Location = new System.Drawing.Point(0, 0);
            this.ItemChkVoice.Name = "ItemChkVoice";
            this.ItemChkVoice.Size = new System.Drawing.Size(120, 29);
            this.ItemChkVoice.TextSize = new System.Drawing.Size(0, 0);
            this.ItemChkVoice.TextVisible = false;
            this.ItemChkVoice.TrimClientAreaToControl = false;
            // 
            // ItemChkCZWC
            // 
            this.ItemChkCZWC.Control = this.bChkCZWC;
            this.ItemChkCZWC.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemChkCZWC.Location = new System.Drawing.Point(120, 0);
            this.ItemChkCZWC.Name = "ItemChkCZWC";
            this.ItemChkCZWC.OptionsTableLayoutItem.ColumnIndex = 1;
            this.ItemChkCZWC.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.ItemChkCZWC.Size = new System.Drawing.Size(75, 29);
            this.ItemChkCZWC.TextSize = new System.Drawing.Size(0, 0);
            this.ItemChkCZWC.TextVisible = false;
            this.ItemChkCZWC.TrimClientAreaToControl = false;
            // 
            // ItemChkBatchCW
            // 
            this.ItemChkBatchCW.Control = this.bChkBatchCW;
            this.ItemChkBatchCW.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemChkBatchCW.Location = new System.Drawing.Point(710, 0);
            this.ItemChkBatchCW.Name = "ItemChkBatchCW";
            this.ItemChkBatchCW.OptionsTableLayoutItem.ColumnIndex = 8;
            this.ItemChkBatchCW.Size = new System.Drawing.Size(120, 29);
            this.ItemChkBatchCW.TextSize = new System.Drawing.Size(0, 0);
            this.ItemChkBatchCW.TextVisible = false;
            this.ItemChkBatchCW.TrimClientAreaToControl = false;
            // 
            // ItemCmb
            // 
            this.ItemCmb.Control = this.cmbCZ;
            this.ItemCmb.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemCmb.Location = new System.Drawing.Point(195, 0);
            this.ItemCmb.Name = "ItemCmb";
            this.ItemCmb.OptionsTableLayoutItem.ColumnIndex = 2;
            this.ItemCmb.Size = new System.Drawing.Size(85, 29);
            this.ItemCmb.TextSize = new System.Drawing.Size(0, 0);
            this.ItemCmb.TextVisible = false;
            this.ItemCmb.TrimClientAreaToControl = false;
            // 
            // ItemlblCZWC
            // 
            this.ItemlblCZWC.Control = this.lblCZWC;
            this.ItemlblCZWC.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemlblCZWC.Location = new System.Drawing.Point(280, 0);
            this.ItemlblCZWC.Name = "ItemlblCZWC";
            this.ItemlblCZWC.OptionsTableLayoutItem.ColumnIndex = 3;
            this.ItemlblCZWC.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            this.ItemlblCZWC.Size = new System.Drawing.Size(95, 29);
            this.ItemlblCZWC.TextSize = new System.Drawing.Size(0, 0);
            this.ItemlblCZWC.TextVisible = false;
            this.ItemlblCZWC.TrimClientAreaToControl = false;
            // 
            // ItemTxtDW
            // 
            this.ItemTxtDW.Control = this.txtDW;
            this.ItemTxtDW.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemTxtDW.Location = new System.Drawing.Point(375, 0);
            this.ItemTxtDW.Name = "ItemTxtDW";
            this.ItemTxtDW.OptionsTableLayoutItem.ColumnIndex = 4;
            this.ItemTxtDW.OptionsTableLayoutItem.ColumnSpan = 3;
            this.ItemTxtDW.Size = new System.Drawing.Size(105, 29);
            this.ItemTxtDW.TextSize = new System.Drawing.Size(0, 0);
            this.ItemTxtDW.TextVisible = false;
            this.ItemTxtDW.TrimClientAreaToControl = false;
            // 
            // ItemlblCZSM
            // 
            this.ItemlblCZSM.Control = this.lblCZSM;
            this.ItemlblCZSM.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemlblCZSM.Location = new System.Drawing.Point(480, 0);
            this.ItemlblCZSM.Name = "ItemlblCZSM";
            this.ItemlblCZSM.OptionsTableLayoutItem.ColumnIndex = 7;
            this.ItemlblCZSM.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            this.ItemlblCZSM.Size = new System.Drawing.Size(230, 29);
            this.ItemlblCZSM.TextSize = new System.Drawing.Size(0, 0);
            this.ItemlblCZSM.TextVisible = false;
            this.ItemlblCZSM.TrimClientAreaToControl = false;
            // 
            // ItemChkReWeight
            // 
            this.ItemChkReWeight.Control = this.bChkReWeight;
            this.ItemChkReWeight.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemChkReWeight.Location = new System.Drawing.Point(830, 0);
            this.ItemChkReWeight.Name = "ItemChkReWeight";
            this.ItemChkReWeight.OptionsTableLayoutItem.ColumnIndex = 9;
            this.ItemChkReWeight.Padding = new DevExpress.XtraLayout.Utils.Padding(10, 0, 0, 0);
            this.ItemChkReWeight.Size = new System.Drawing.Size(85, 29);
            this.ItemChkReWeight.TextSize = new System.Drawing.Size(0, 0);
            this.ItemChkReWeight.TextVisible = false;
            this.ItemChkReWeight.TrimClientAreaToControl = false;
            // 
            // layoutControlGroupOut
            // 
            this.layoutControlGroupOut.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroupOut.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.ItemGridView,
            this.ItemlblTips,
            this.layoutControlItem2});
            this.layoutControlGroupOut.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroupOut.Name = "Root";
            columnDefinition15.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition15.Width = 80D;
            columnDefinition16.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition16.Width = 20D;
            this.layoutControlGroupOut.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition15,
            columnDefinition16});
            rowDefinition6.Height = 25D;
            rowDefinition6.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition7.Height = 50D;
            rowDefinition7.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition8.Height = 40D;
            rowDefinition8.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition9.Height = 40D;
            rowDefinition9.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition10.Height = 100D;
            rowDefinition10.SizeType = System.Windows.Forms.SizeType.Percent;
            this.layoutControlGroupOut.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition6,
            rowDefinition7,
            rowDefinition8,
            rowDefinition9,
            rowDefinition10});
            this.layoutControlGroupOut.Padding = new DevExpress.XtraLayout.Utils.Padding(3, 3, 3, 3);
            this.layoutControlGroupOut.Size = new System.Drawing.Size(1028, 643);
            this.layoutControlGroupOut.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.layoutControl1;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 25);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem1.Size = new System.Drawing.Size(1020, 50);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // ItemGridView
            // 
            this.ItemGridView.Control = this.gridControl1;
            this.ItemGridView.Location = new System.Drawing.Point(0, 155);
            this.ItemGridView.Name = "ItemGridView";
            this.ItemGridView.OptionsTableLayoutItem.ColumnSpan = 2;
            this.ItemGridView.OptionsTableLayoutItem.RowIndex = 4;
            this.ItemGridView.Size = new System.Drawing.Size(1020, 480);
            this.ItemGridView.TextSize = new System.Drawing.Size(0, 0);
            this.ItemGridView.TextVisible = false;
            // 
            // ItemlblTips
            // 
            this.ItemlblTips.Control = this.lblTips;
            this.ItemlblTips.ControlAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ItemlblTips.Location = new System.Drawing.Point(0, 115);
            this.ItemlblTips.Name = "ItemlblTips";
            this.ItemlblTips.OptionsTableLayoutItem.ColumnSpan = 2;
            this.ItemlblTips.OptionsTableLayoutItem.RowIndex = 3;
            this.ItemlblTips.Size = new System.Drawing.Size(1020, 40);
            this.ItemlblTips.TextSize = new System.Drawing.Size(0, 0);
            this.ItemlblTips.TextVisible = false;
            this.ItemlblTips.TrimClientAreaToControl = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.layoutControl2;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 75);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.OptionsTableLayoutItem.ColumnSpan = 2;
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 2;
            this.layoutControlItem2.Size = new System.Drawing.Size(1020, 40);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;

            // 
            // FrmWeight
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1028, 643);
            this.Controls.Add(this.layoutControlOut);
            this.Name = "FrmWeight";
            this.Text = "FrmWeight";
            this.Activated += new System.EventHandler(this.FrmWeight_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlOut)).EndInit();
            this.layoutControlOut.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RootSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bChkReWeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDW.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbCZ.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bChkBatchCW.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bChkCZWC.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bChkVoice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RootChk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkVoice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkCZWC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkBatchCW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemCmb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemlblCZWC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemTxtDW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemlblCZSM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemChkReWeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemlblTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControlOut;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupOut;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup RootChk;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.CheckEdit bChkReWeight;
        private DevExpress.XtraEditors.LabelControl lblCZSM;
        private DevExpress.XtraEditors.TextEdit txtDW;
        private DevExpress.XtraEditors.LabelControl lblCZWC;
        private DevExpress.XtraEditors.ComboBoxEdit cmbCZ;
        private DevExpress.XtraEditors.CheckEdit bChkBatchCW;
        private DevExpress.XtraEditors.CheckEdit bChkCZWC;
        private DevExpress.XtraEditors.CheckEdit bChkVoice;
        private DevExpress.XtraLayout.LayoutControlItem ItemChkVoice;
        private DevExpress.XtraLayout.LayoutControlItem ItemChkCZWC;
        private DevExpress.XtraLayout.LayoutControlItem ItemChkBatchCW;
        private DevExpress.XtraLayout.LayoutControlItem ItemCmb;
        private DevExpress.XtraLayout.LayoutControlItem ItemlblCZWC;
        private DevExpress.XtraLayout.LayoutControlItem ItemTxtDW;
        private DevExpress.XtraLayout.LayoutControlItem ItemlblCZSM;
        private DevExpress.XtraLayout.LayoutControlItem ItemChkReWeight;
        private DevExpress.XtraEditors.LabelControl lblTips;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraLayout.LayoutControlItem ItemGridView;
        private DevExpress.XtraLayout.LayoutControlItem ItemlblTips;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraEditors.TextEdit txtSearch;
        private DevExpress.XtraLayout.LayoutControlGroup RootSearch;
        private DevExpress.XtraLayout.LayoutControlItem ItemSearch;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraEditors.TextEdit txtWeight;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
    }
}
