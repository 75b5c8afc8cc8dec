namespace SelsaRo.U8.OrderCenter.Portal {
    partial class FrmListBase {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmListBase));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuBatModBody = new System.Windows.Forms.ToolStripMenuItem();
            this.layoutViewCard1 = new DevExpress.XtraGrid.Views.Layout.LayoutViewCard();
            this.item9 = new DevExpress.XtraLayout.SimpleSeparator();
            this.item18 = new DevExpress.XtraLayout.SimpleSeparator();
            this.item19 = new DevExpress.XtraLayout.SimpleSeparator();
            this.item17 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item27 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item28 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item16 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item26 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.item20 = new DevExpress.XtraLayout.SimpleSeparator();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.bdsInfo = new System.Windows.Forms.BindingSource(this.components);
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
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridVch_list = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.ebFilterCtrl1 = new SelsaRo.U8.OrderCenter.EBFilter.EBFilterCtrl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.toolStripSelectCount = new System.Windows.Forms.ToolStripLabel();
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.item20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdnInfo)).BeginInit();
            this.bdnInfo.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_list)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // MenuBatModBody
            // 
            this.MenuBatModBody.Name = "MenuBatModBody";
            this.MenuBatModBody.Size = new System.Drawing.Size(32, 19);
            // 
            // layoutViewCard1
            // 
            this.layoutViewCard1.CustomizationFormText = "TemplateCard";
            this.layoutViewCard1.GroupBordersVisible = false;
            this.layoutViewCard1.HeaderButtonsLocation = DevExpress.Utils.GroupElementLocation.AfterText;
            this.layoutViewCard1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.item9,
            this.item18,
            this.item19,
            this.item17,
            this.item27,
            this.item28,
            this.item16,
            this.item26,
            this.item20});
            this.layoutViewCard1.Name = "layoutViewTemplateCard";
            this.layoutViewCard1.OptionsItemText.TextToControlDistance = 0;
            this.layoutViewCard1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 1, 1);
            this.layoutViewCard1.Text = "TemplateCard";
            this.layoutViewCard1.TextLocation = DevExpress.Utils.Locations.Top;
            // 
            // item9
            // 
            this.item9.AllowHotTrack = false;
            this.item9.CustomizationFormText = "item9";
            this.item9.Location = new System.Drawing.Point(10, 0);
            this.item9.Name = "item9";
            this.item9.Size = new System.Drawing.Size(6, 25);
            // 
            // item18
            // 
            this.item18.AllowHotTrack = false;
            this.item18.CustomizationFormText = "item18";
            this.item18.Location = new System.Drawing.Point(42, 0);
            this.item18.Name = "item18";
            this.item18.Size = new System.Drawing.Size(6, 25);
            // 
            // item19
            // 
            this.item19.AllowHotTrack = false;
            this.item19.CustomizationFormText = "item19";
            this.item19.Location = new System.Drawing.Point(26, 0);
            this.item19.Name = "item19";
            this.item19.Size = new System.Drawing.Size(6, 25);
            // 
            // item17
            // 
            this.item17.AllowHotTrack = false;
            this.item17.CustomizationFormText = "item17";
            this.item17.Location = new System.Drawing.Point(0, 0);
            this.item17.Name = "item17";
            this.item17.Size = new System.Drawing.Size(10, 25);
            this.item17.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item27
            // 
            this.item27.AllowHotTrack = false;
            this.item27.CustomizationFormText = "item27";
            this.item27.Location = new System.Drawing.Point(48, 0);
            this.item27.Name = "item27";
            this.item27.Size = new System.Drawing.Size(10, 25);
            this.item27.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item28
            // 
            this.item28.AllowHotTrack = false;
            this.item28.CustomizationFormText = "item28";
            this.item28.Location = new System.Drawing.Point(64, 0);
            this.item28.Name = "item28";
            this.item28.Size = new System.Drawing.Size(10, 25);
            this.item28.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item16
            // 
            this.item16.AllowHotTrack = false;
            this.item16.CustomizationFormText = "item16";
            this.item16.Location = new System.Drawing.Point(16, 0);
            this.item16.Name = "item16";
            this.item16.Size = new System.Drawing.Size(10, 25);
            this.item16.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item26
            // 
            this.item26.AllowHotTrack = false;
            this.item26.CustomizationFormText = "item26";
            this.item26.Location = new System.Drawing.Point(32, 0);
            this.item26.Name = "item26";
            this.item26.Size = new System.Drawing.Size(10, 25);
            this.item26.TextSize = new System.Drawing.Size(0, 0);
            // 
            // item20
            // 
            this.item20.AllowHotTrack = false;
            this.item20.CustomizationFormText = "item20";
            this.item20.Location = new System.Drawing.Point(58, 0);
            this.item20.Name = "item20";
            this.item20.Size = new System.Drawing.Size(6, 25);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "flag_red.png");
            this.imageList1.Images.SetKeyName(1, "flag_yellow.png");
            this.imageList1.Images.SetKeyName(2, "flag_green.png");
            this.imageList1.Images.SetKeyName(3, "flag_blue.png");
            this.imageList1.Images.SetKeyName(4, "flag_violet.png");
            this.imageList1.Images.SetKeyName(5, "pic_red.png");
            this.imageList1.Images.SetKeyName(6, "pic_yellow.png");
            this.imageList1.Images.SetKeyName(7, "pic_violet.png");
            // 
            // bdnInfo
            // 
            this.bdnInfo.AddNewItem = null;
            this.bdnInfo.CountItem = null;
            this.bdnInfo.CountItemFormat = "/{0}";
            this.bdnInfo.DeleteItem = null;
            this.bdnInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bdnInfo.ImageScalingSize = new System.Drawing.Size(32, 32);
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
            this.toolStripSelectCount,
            this.toolStripButton1,
            this.toolStripButton2});
            this.bdnInfo.Location = new System.Drawing.Point(0, 427);
            this.bdnInfo.MoveFirstItem = null;
            this.bdnInfo.MoveLastItem = null;
            this.bdnInfo.MoveNextItem = null;
            this.bdnInfo.MovePreviousItem = null;
            this.bdnInfo.Name = "bdnInfo";
            this.bdnInfo.PositionItem = null;
            this.bdnInfo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.bdnInfo.Size = new System.Drawing.Size(1200, 23);
            this.bdnInfo.TabIndex = 5;
            this.bdnInfo.Text = "bindingNavigator1";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // tslblLastPage
            // 
            this.tslblLastPage.IsLink = true;
            this.tslblLastPage.Name = "tslblLastPage";
            this.tslblLastPage.Size = new System.Drawing.Size(29, 20);
            this.tslblLastPage.Text = "末页";
            this.tslblLastPage.Click += new System.EventHandler(this.tslblLastPage_Click);
            // 
            // tslblNext
            // 
            this.tslblNext.IsLink = true;
            this.tslblNext.Name = "tslblNext";
            this.tslblNext.Size = new System.Drawing.Size(41, 20);
            this.tslblNext.Text = "下一页";
            this.tslblNext.Click += new System.EventHandler(this.tslblNext_Click);
            // 
            // tslblPrevious
            // 
            this.tslblPrevious.IsLink = true;
            this.tslblPrevious.Name = "tslblPrevious";
            this.tslblPrevious.Size = new System.Drawing.Size(41, 20);
            this.tslblPrevious.Text = "上一页";
            this.tslblPrevious.Click += new System.EventHandler(this.tslblPrevious_Click);
            // 
            // tslblFirstPage
            // 
            this.tslblFirstPage.IsLink = true;
            this.tslblFirstPage.Name = "tslblFirstPage";
            this.tslblFirstPage.Size = new System.Drawing.Size(29, 20);
            this.tslblFirstPage.Text = "首页";
            this.tslblFirstPage.Click += new System.EventHandler(this.tslblFirstPage_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripLabel6
            // 
            this.toolStripLabel6.Name = "toolStripLabel6";
            this.toolStripLabel6.Size = new System.Drawing.Size(17, 20);
            this.toolStripLabel6.Text = "页";
            // 
            // tsTxtCurrentPage
            // 
            this.tsTxtCurrentPage.Name = "tsTxtCurrentPage";
            this.tsTxtCurrentPage.Size = new System.Drawing.Size(49, 23);
            this.tsTxtCurrentPage.Validating += new System.ComponentModel.CancelEventHandler(this.tsTxtCurrentPage_Validating);
            this.tsTxtCurrentPage.Click += new System.EventHandler(this.tsTxtCurrentPage_Click);
            this.tsTxtCurrentPage.TextBox.TextChanged += new System.EventHandler(this.tsTxtCurrentPage_TextChanged);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(29, 20);
            this.toolStripLabel5.Text = "当前";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripLabel8
            // 
            this.toolStripLabel8.Name = "toolStripLabel8";
            this.toolStripLabel8.Size = new System.Drawing.Size(17, 20);
            this.toolStripLabel8.Text = "行";
            // 
            // tsTxtPageRows
            // 
            this.tsTxtPageRows.Name = "tsTxtPageRows";
            this.tsTxtPageRows.Size = new System.Drawing.Size(49, 23);
            this.tsTxtPageRows.Validating += new System.ComponentModel.CancelEventHandler(this.tsTxtPageRows_Validating);
            this.tsTxtPageRows.Click += new System.EventHandler(this.tsTxtPageRows_Click);
            // 
            // toolStripLabel7
            // 
            this.toolStripLabel7.Name = "toolStripLabel7";
            this.toolStripLabel7.Size = new System.Drawing.Size(29, 20);
            this.toolStripLabel7.Text = "每页";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // tslblTotalPages
            // 
            this.tslblTotalPages.Name = "tslblTotalPages";
            this.tslblTotalPages.Size = new System.Drawing.Size(47, 20);
            this.tslblTotalPages.Tag = "共{0}页";
            this.tslblTotalPages.Text = "共{0}页";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // tslblTotalRows
            // 
            this.tslblTotalRows.Name = "tslblTotalRows";
            this.tslblTotalRows.Size = new System.Drawing.Size(47, 20);
            this.tslblTotalRows.Text = "共{0}行";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton1.Text = "toolStripButton1";
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 20);
            this.toolStripButton2.Text = "toolStripButton2";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.gridControl1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.bdnInfo, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.ebFilterCtrl1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1200, 450);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // gridControl1
            // 
            this.gridControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.gridControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(2);
            this.gridControl1.Location = new System.Drawing.Point(2, 142);
            this.gridControl1.MainView = this.gridVch_list;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(2);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(1196, 283);
            this.gridControl1.TabIndex = 9;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridVch_list});
            // 
            // gridVch_list
            // 
            this.gridVch_list.Appearance.EvenRow.BackColor = System.Drawing.Color.OldLace;
            this.gridVch_list.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridVch_list.Appearance.FocusedRow.BackColor = System.Drawing.Color.Khaki;
            this.gridVch_list.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridVch_list.Appearance.OddRow.BackColor = System.Drawing.Color.Cornsilk;
            this.gridVch_list.Appearance.OddRow.Options.UseBackColor = true;
            this.gridVch_list.GridControl = this.gridControl1;
            this.gridVch_list.Name = "gridVch_list";
            this.gridVch_list.OptionsView.EnableAppearanceEvenRow = true;
            this.gridVch_list.OptionsView.EnableAppearanceOddRow = true;
            this.gridVch_list.OptionsView.ShowAutoFilterRow = true;
            this.gridVch_list.OptionsView.ShowGroupPanel = false;
            this.gridVch_list.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridVch_list_PopupMenuShowing);
            // 
            // ebFilterCtrl1
            // 
            this.ebFilterCtrl1.batchSearchType = null;
            this.ebFilterCtrl1.CellCaptionWidth = 0;
            this.ebFilterCtrl1.CellEditorWidth = 0;
            this.ebFilterCtrl1.CellMarginWidth = 0;
            this.ebFilterCtrl1.DataUrl = null;
            this.ebFilterCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebFilterCtrl1.FilterId = null;
            this.ebFilterCtrl1.IsNeedSaveLastInput = false;
            this.ebFilterCtrl1.IsShowAdvCodition = true;
            this.ebFilterCtrl1.IsShowBatchSearchButton = true;
            this.ebFilterCtrl1.IsShowSearchButton = true;
            this.ebFilterCtrl1.IsShowSolution = true;
            this.ebFilterCtrl1.Location = new System.Drawing.Point(1, 1);
            this.ebFilterCtrl1.m_Helper = null;
            this.ebFilterCtrl1.Margin = new System.Windows.Forms.Padding(1);
            this.ebFilterCtrl1.Name = "ebFilterCtrl1";
            this.ebFilterCtrl1.Size = new System.Drawing.Size(1198, 138);
            this.ebFilterCtrl1.TabIndex = 10;
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.panelControl1);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(1200, 678);
            this.splitContainerControl1.SplitterPosition = 450;
            this.splitContainerControl1.TabIndex = 14;
            this.splitContainerControl1.Text = "splitContainerControl1";
            this.splitContainerControl1.SplitGroupPanelCollapsed += new DevExpress.XtraEditors.SplitGroupPanelCollapsedEventHandler(this.splitContainerControl1_SplitGroupPanelCollapsed);
            // 
            // panelControl1
            // 
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(1200, 223);
            this.panelControl1.TabIndex = 0;
            // 
            // toolStripSelectCount
            // 
            this.toolStripSelectCount.Name = "toolStripSelectCount";
            this.toolStripSelectCount.Size = new System.Drawing.Size(95, 20);
            this.toolStripSelectCount.Text = "已选择{0}条记录";
            // 
            // FrmListBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1200, 678);
            this.Controls.Add(this.splitContainerControl1);
            this.Name = "FrmListBase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "电商单据列表示例";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmListBase_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.layoutViewCard1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.item20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdnInfo)).EndInit();
            this.bdnInfo.ResumeLayout(false);
            this.bdnInfo.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridVch_list)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region 分页导航控件
        protected System.Windows.Forms.BindingSource bdsInfo;
        protected System.Windows.Forms.BindingNavigator bdnInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripLabel tslblLastPage;
        private System.Windows.Forms.ToolStripLabel tslblNext;
        private System.Windows.Forms.ToolStripLabel tslblPrevious;
        private System.Windows.Forms.ToolStripLabel tslblFirstPage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel toolStripLabel6;
        private System.Windows.Forms.ToolStripTextBox tsTxtCurrentPage;
        private System.Windows.Forms.ToolStripLabel toolStripLabel5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel8;
        private System.Windows.Forms.ToolStripTextBox tsTxtPageRows;
        private System.Windows.Forms.ToolStripLabel toolStripLabel7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripLabel tslblTotalPages;
        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuBatModBody;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripLabel tslblTotalRows;
        private DevExpress.XtraGrid.Views.Layout.LayoutViewCard layoutViewCard1;
        private DevExpress.XtraLayout.SimpleSeparator item9;
        private DevExpress.XtraLayout.SimpleSeparator item18;
        private DevExpress.XtraLayout.SimpleSeparator item19;
        private DevExpress.XtraLayout.EmptySpaceItem item17;
        private DevExpress.XtraLayout.EmptySpaceItem item27;
        private DevExpress.XtraLayout.EmptySpaceItem item28;
        private DevExpress.XtraLayout.EmptySpaceItem item16;
        private DevExpress.XtraLayout.EmptySpaceItem item26;
        private DevExpress.XtraLayout.SimpleSeparator item20;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        protected EBFilter.EBFilterCtrl ebFilterCtrl1;
        protected DevExpress.XtraGrid.GridControl gridControl1;
        protected DevExpress.XtraGrid.Views.Grid.GridView gridVch_list;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        protected DevExpress.XtraEditors.PanelControl panelControl1;
        private System.Windows.Forms.ToolStripLabel toolStripSelectCount;
    }
}
