namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FrmNotice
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
            DevExpress.XtraLayout.ColumnDefinition columnDefinition4 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.ColumnDefinition columnDefinition5 = new DevExpress.XtraLayout.ColumnDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition1 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition2 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition3 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition4 = new DevExpress.XtraLayout.RowDefinition();
            DevExpress.XtraLayout.RowDefinition rowDefinition5 = new DevExpress.XtraLayout.RowDefinition();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.lblTxt = new DevExpress.XtraEditors.LabelControl();
            this.lblTitle = new DevExpress.XtraEditors.LabelControl();
            this.panelControlMiddleRight = new DevExpress.XtraEditors.PanelControl();
            this.panelControlMiddleLeft = new DevExpress.XtraEditors.PanelControl();
            this.lblAuthor = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.lblTime = new DevExpress.XtraEditors.LabelControl();
            this.panelControlTopRigt = new DevExpress.XtraEditors.PanelControl();
            this.panelControlTopLeft = new DevExpress.XtraEditors.PanelControl();
            this.lblHead = new DevExpress.XtraEditors.LabelControl();
            this.panelControlLine = new DevExpress.XtraEditors.PanelControl();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layItemLine = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemlbl = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemTopLeft = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemTopRight = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemTime = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemAuthor = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemMiddleLeft = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemMiddleRight = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemTitle = new DevExpress.XtraLayout.LayoutControlItem();
            this.layItemTxt = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlMiddleRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlMiddleLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlTopRigt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlTopLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemlbl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTopLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTopRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemAuthor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemMiddleLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemMiddleRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTxt)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.lblTxt);
            this.layoutControl1.Controls.Add(this.lblTitle);
            this.layoutControl1.Controls.Add(this.panelControlMiddleRight);
            this.layoutControl1.Controls.Add(this.panelControlMiddleLeft);
            this.layoutControl1.Controls.Add(this.lblAuthor);
            this.layoutControl1.Controls.Add(this.labelControl2);
            this.layoutControl1.Controls.Add(this.lblTime);
            this.layoutControl1.Controls.Add(this.panelControlTopRigt);
            this.layoutControl1.Controls.Add(this.panelControlTopLeft);
            this.layoutControl1.Controls.Add(this.lblHead);
            this.layoutControl1.Controls.Add(this.panelControlLine);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(677, 543);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // lblTxt
            // 
            this.lblTxt.Appearance.BackColor = System.Drawing.Color.White;
            this.lblTxt.Appearance.Options.UseBackColor = true;
            this.lblTxt.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lblTxt.Location = new System.Drawing.Point(10, 118);
            this.lblTxt.Margin = new System.Windows.Forms.Padding(0);
            this.lblTxt.Name = "lblTxt";
            this.lblTxt.Size = new System.Drawing.Size(641, 3000);
            this.lblTxt.StyleController = this.layoutControl1;
            this.lblTxt.TabIndex = 15;
            this.lblTxt.Paint += new System.Windows.Forms.PaintEventHandler(this.lblTxt_Paint);
            // 
            // lblTitle
            // 
            this.lblTitle.Appearance.BackColor = System.Drawing.Color.White;
            this.lblTitle.Appearance.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Appearance.Options.UseBackColor = true;
            this.lblTitle.Appearance.Options.UseFont = true;
            this.lblTitle.Appearance.Options.UseTextOptions = true;
            this.lblTitle.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblTitle.Location = new System.Drawing.Point(10, 43);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(641, 40);
            this.lblTitle.StyleController = this.layoutControl1;
            this.lblTitle.TabIndex = 14;
            this.lblTitle.Text = "labelControl1";
            // 
            // panelControlMiddleRight
            // 
            this.panelControlMiddleRight.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControlMiddleRight.Appearance.Options.UseBackColor = true;
            this.panelControlMiddleRight.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlMiddleRight.Location = new System.Drawing.Point(522, 83);
            this.panelControlMiddleRight.Margin = new System.Windows.Forms.Padding(0);
            this.panelControlMiddleRight.Name = "panelControlMiddleRight";
            this.panelControlMiddleRight.Size = new System.Drawing.Size(129, 35);
            this.panelControlMiddleRight.TabIndex = 12;
            // 
            // panelControlMiddleLeft
            // 
            this.panelControlMiddleLeft.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControlMiddleLeft.Appearance.Options.UseBackColor = true;
            this.panelControlMiddleLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlMiddleLeft.Location = new System.Drawing.Point(10, 83);
            this.panelControlMiddleLeft.Margin = new System.Windows.Forms.Padding(0);
            this.panelControlMiddleLeft.Name = "panelControlMiddleLeft";
            this.panelControlMiddleLeft.Size = new System.Drawing.Size(128, 35);
            this.panelControlMiddleLeft.TabIndex = 11;
            // 
            // lblAuthor
            // 
            this.lblAuthor.Appearance.BackColor = System.Drawing.Color.White;
            this.lblAuthor.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblAuthor.Appearance.Options.UseBackColor = true;
            this.lblAuthor.Appearance.Options.UseForeColor = true;
            this.lblAuthor.Appearance.Options.UseTextOptions = true;
            this.lblAuthor.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblAuthor.Location = new System.Drawing.Point(394, 83);
            this.lblAuthor.Margin = new System.Windows.Forms.Padding(0);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(128, 35);
            this.lblAuthor.StyleController = this.layoutControl1;
            this.lblAuthor.TabIndex = 10;
            this.lblAuthor.Text = "作者";
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.BackColor = System.Drawing.Color.White;
            this.labelControl2.Appearance.ForeColor = System.Drawing.Color.Silver;
            this.labelControl2.Appearance.Options.UseBackColor = true;
            this.labelControl2.Appearance.Options.UseForeColor = true;
            this.labelControl2.Location = new System.Drawing.Point(266, 83);
            this.labelControl2.Margin = new System.Windows.Forms.Padding(0);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(128, 35);
            this.labelControl2.StyleController = this.layoutControl1;
            this.labelControl2.TabIndex = 9;
            this.labelControl2.Text = "labelControl2";
            this.labelControl2.Visible = false;
            // 
            // lblTime
            // 
            this.lblTime.Appearance.BackColor = System.Drawing.Color.White;
            this.lblTime.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblTime.Appearance.Options.UseBackColor = true;
            this.lblTime.Appearance.Options.UseForeColor = true;
            this.lblTime.Appearance.Options.UseTextOptions = true;
            this.lblTime.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblTime.Location = new System.Drawing.Point(138, 83);
            this.lblTime.Margin = new System.Windows.Forms.Padding(0);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(128, 35);
            this.lblTime.StyleController = this.layoutControl1;
            this.lblTime.TabIndex = 8;
            this.lblTime.Text = "时间";
            // 
            // panelControlTopRigt
            // 
            this.panelControlTopRigt.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControlTopRigt.Appearance.Options.UseBackColor = true;
            this.panelControlTopRigt.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlTopRigt.Location = new System.Drawing.Point(522, 10);
            this.panelControlTopRigt.Margin = new System.Windows.Forms.Padding(0);
            this.panelControlTopRigt.Name = "panelControlTopRigt";
            this.panelControlTopRigt.Size = new System.Drawing.Size(129, 30);
            this.panelControlTopRigt.TabIndex = 7;
            // 
            // panelControlTopLeft
            // 
            this.panelControlTopLeft.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControlTopLeft.Appearance.Options.UseBackColor = true;
            this.panelControlTopLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlTopLeft.Location = new System.Drawing.Point(10, 10);
            this.panelControlTopLeft.Margin = new System.Windows.Forms.Padding(0);
            this.panelControlTopLeft.Name = "panelControlTopLeft";
            this.panelControlTopLeft.Size = new System.Drawing.Size(128, 30);
            this.panelControlTopLeft.TabIndex = 6;
            // 
            // lblHead
            // 
            this.lblHead.Appearance.BackColor = System.Drawing.Color.White;
            this.lblHead.Appearance.Font = new System.Drawing.Font("STCaiyun", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblHead.Appearance.ForeColor = System.Drawing.Color.Black;
            this.lblHead.Appearance.Options.UseBackColor = true;
            this.lblHead.Appearance.Options.UseFont = true;
            this.lblHead.Appearance.Options.UseForeColor = true;
            this.lblHead.Appearance.Options.UseTextOptions = true;
            this.lblHead.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblHead.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lblHead.AppearancePressed.Options.UseTextOptions = true;
            this.lblHead.AppearancePressed.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblHead.AppearancePressed.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lblHead.Location = new System.Drawing.Point(138, 10);
            this.lblHead.Margin = new System.Windows.Forms.Padding(0);
            this.lblHead.Name = "lblHead";
            this.lblHead.Size = new System.Drawing.Size(384, 30);
            this.lblHead.StyleController = this.layoutControl1;
            this.lblHead.TabIndex = 5;
            this.lblHead.Text = "公告详情";
            // 
            // panelControlLine
            // 
            this.panelControlLine.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(236)))), ((int)(((byte)(239)))));
            this.panelControlLine.Appearance.Options.UseBackColor = true;
            this.panelControlLine.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlLine.Location = new System.Drawing.Point(10, 40);
            this.panelControlLine.Margin = new System.Windows.Forms.Padding(0);
            this.panelControlLine.Name = "panelControlLine";
            this.panelControlLine.Size = new System.Drawing.Size(641, 3);
            this.panelControlLine.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layItemLine,
            this.layItemlbl,
            this.layItemTopLeft,
            this.layItemTopRight,
            this.layItemTime,
            this.layoutControlItem2,
            this.layItemAuthor,
            this.layItemMiddleLeft,
            this.layItemMiddleRight,
            this.layItemTitle,
            this.layItemTxt});
            this.layoutControlGroup1.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            columnDefinition1.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition1.Width = 20D;
            columnDefinition2.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition2.Width = 20D;
            columnDefinition3.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition3.Width = 20D;
            columnDefinition4.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition4.Width = 20D;
            columnDefinition5.SizeType = System.Windows.Forms.SizeType.Percent;
            columnDefinition5.Width = 20D;
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new DevExpress.XtraLayout.ColumnDefinition[] {
            columnDefinition1,
            columnDefinition2,
            columnDefinition3,
            columnDefinition4,
            columnDefinition5});
            rowDefinition1.Height = 30D;
            rowDefinition1.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition2.Height = 3D;
            rowDefinition2.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition3.Height = 40D;
            rowDefinition3.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition4.Height = 35D;
            rowDefinition4.SizeType = System.Windows.Forms.SizeType.Absolute;
            rowDefinition5.Height = 3000D;
            rowDefinition5.SizeType = System.Windows.Forms.SizeType.Absolute;
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new DevExpress.XtraLayout.RowDefinition[] {
            rowDefinition1,
            rowDefinition2,
            rowDefinition3,
            rowDefinition4,
            rowDefinition5});
            this.layoutControlGroup1.Size = new System.Drawing.Size(661, 3128);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layItemLine
            // 
            this.layItemLine.Control = this.panelControlLine;
            this.layItemLine.Location = new System.Drawing.Point(0, 30);
            this.layItemLine.Name = "layItemLine";
            this.layItemLine.OptionsTableLayoutItem.ColumnSpan = 5;
            this.layItemLine.OptionsTableLayoutItem.RowIndex = 1;
            this.layItemLine.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemLine.Size = new System.Drawing.Size(641, 3);
            this.layItemLine.TextSize = new System.Drawing.Size(0, 0);
            this.layItemLine.TextVisible = false;
            // 
            // layItemlbl
            // 
            this.layItemlbl.Control = this.lblHead;
            this.layItemlbl.Location = new System.Drawing.Point(128, 0);
            this.layItemlbl.MinSize = new System.Drawing.Size(74, 18);
            this.layItemlbl.Name = "layItemlbl";
            this.layItemlbl.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layItemlbl.OptionsTableLayoutItem.ColumnSpan = 3;
            this.layItemlbl.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemlbl.Size = new System.Drawing.Size(384, 30);
            this.layItemlbl.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layItemlbl.TextSize = new System.Drawing.Size(0, 0);
            this.layItemlbl.TextVisible = false;
            // 
            // layItemTopLeft
            // 
            this.layItemTopLeft.Control = this.panelControlTopLeft;
            this.layItemTopLeft.Location = new System.Drawing.Point(0, 0);
            this.layItemTopLeft.Name = "layItemTopLeft";
            this.layItemTopLeft.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemTopLeft.Size = new System.Drawing.Size(128, 30);
            this.layItemTopLeft.TextSize = new System.Drawing.Size(0, 0);
            this.layItemTopLeft.TextVisible = false;
            // 
            // layItemTopRight
            // 
            this.layItemTopRight.Control = this.panelControlTopRigt;
            this.layItemTopRight.Location = new System.Drawing.Point(512, 0);
            this.layItemTopRight.Name = "layItemTopRight";
            this.layItemTopRight.OptionsTableLayoutItem.ColumnIndex = 4;
            this.layItemTopRight.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemTopRight.Size = new System.Drawing.Size(129, 30);
            this.layItemTopRight.TextSize = new System.Drawing.Size(0, 0);
            this.layItemTopRight.TextVisible = false;
            // 
            // layItemTime
            // 
            this.layItemTime.Control = this.lblTime;
            this.layItemTime.Location = new System.Drawing.Point(128, 73);
            this.layItemTime.MinSize = new System.Drawing.Size(74, 18);
            this.layItemTime.Name = "layItemTime";
            this.layItemTime.OptionsTableLayoutItem.ColumnIndex = 1;
            this.layItemTime.OptionsTableLayoutItem.RowIndex = 3;
            this.layItemTime.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemTime.Size = new System.Drawing.Size(128, 35);
            this.layItemTime.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layItemTime.TextSize = new System.Drawing.Size(0, 0);
            this.layItemTime.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.labelControl2;
            this.layoutControlItem2.Location = new System.Drawing.Point(256, 73);
            this.layoutControlItem2.MinSize = new System.Drawing.Size(74, 18);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem2.OptionsTableLayoutItem.RowIndex = 3;
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layoutControlItem2.Size = new System.Drawing.Size(128, 35);
            this.layoutControlItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // layItemAuthor
            // 
            this.layItemAuthor.Control = this.lblAuthor;
            this.layItemAuthor.Location = new System.Drawing.Point(384, 73);
            this.layItemAuthor.MinSize = new System.Drawing.Size(74, 18);
            this.layItemAuthor.Name = "layItemAuthor";
            this.layItemAuthor.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layItemAuthor.OptionsTableLayoutItem.RowIndex = 3;
            this.layItemAuthor.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemAuthor.Size = new System.Drawing.Size(128, 35);
            this.layItemAuthor.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layItemAuthor.TextSize = new System.Drawing.Size(0, 0);
            this.layItemAuthor.TextVisible = false;
            // 
            // layItemMiddleLeft
            // 
            this.layItemMiddleLeft.Control = this.panelControlMiddleLeft;
            this.layItemMiddleLeft.Location = new System.Drawing.Point(0, 73);
            this.layItemMiddleLeft.Name = "layItemMiddleLeft";
            this.layItemMiddleLeft.OptionsTableLayoutItem.RowIndex = 3;
            this.layItemMiddleLeft.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemMiddleLeft.Size = new System.Drawing.Size(128, 35);
            this.layItemMiddleLeft.TextSize = new System.Drawing.Size(0, 0);
            this.layItemMiddleLeft.TextVisible = false;
            // 
            // layItemMiddleRight
            // 
            this.layItemMiddleRight.Control = this.panelControlMiddleRight;
            this.layItemMiddleRight.Location = new System.Drawing.Point(512, 73);
            this.layItemMiddleRight.Name = "layItemMiddleRight";
            this.layItemMiddleRight.OptionsTableLayoutItem.ColumnIndex = 4;
            this.layItemMiddleRight.OptionsTableLayoutItem.RowIndex = 3;
            this.layItemMiddleRight.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemMiddleRight.Size = new System.Drawing.Size(129, 35);
            this.layItemMiddleRight.TextSize = new System.Drawing.Size(0, 0);
            this.layItemMiddleRight.TextVisible = false;
            // 
            // layItemTitle
            // 
            this.layItemTitle.Control = this.lblTitle;
            this.layItemTitle.Location = new System.Drawing.Point(0, 33);
            this.layItemTitle.MinSize = new System.Drawing.Size(74, 18);
            this.layItemTitle.Name = "layItemTitle";
            this.layItemTitle.OptionsTableLayoutItem.ColumnSpan = 5;
            this.layItemTitle.OptionsTableLayoutItem.RowIndex = 2;
            this.layItemTitle.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemTitle.Size = new System.Drawing.Size(641, 40);
            this.layItemTitle.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layItemTitle.TextSize = new System.Drawing.Size(0, 0);
            this.layItemTitle.TextVisible = false;
            // 
            // layItemTxt
            // 
            this.layItemTxt.Control = this.lblTxt;
            this.layItemTxt.Location = new System.Drawing.Point(0, 108);
            this.layItemTxt.MinSize = new System.Drawing.Size(16, 5);
            this.layItemTxt.Name = "layItemTxt";
            this.layItemTxt.OptionsTableLayoutItem.ColumnSpan = 5;
            this.layItemTxt.OptionsTableLayoutItem.RowIndex = 4;
            this.layItemTxt.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.layItemTxt.Size = new System.Drawing.Size(641, 3000);
            this.layItemTxt.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layItemTxt.TextSize = new System.Drawing.Size(0, 0);
            this.layItemTxt.TextVisible = false;
            // 
            // FrmNotice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 543);
            this.Controls.Add(this.layoutControl1);
            this.Name = "FrmNotice";
            this.Text = "公告";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControlMiddleRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlMiddleLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlTopRigt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlTopLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemlbl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTopLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTopRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemAuthor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemMiddleLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemMiddleRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layItemTxt)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.LabelControl lblHead;
        private DevExpress.XtraEditors.PanelControl panelControlLine;
        private DevExpress.XtraLayout.LayoutControlItem layItemLine;
        private DevExpress.XtraLayout.LayoutControlItem layItemlbl;
        private DevExpress.XtraEditors.PanelControl panelControlTopLeft;
        private DevExpress.XtraLayout.LayoutControlItem layItemTopLeft;
        private DevExpress.XtraEditors.PanelControl panelControlTopRigt;
        private DevExpress.XtraLayout.LayoutControlItem layItemTopRight;
        private DevExpress.XtraEditors.PanelControl panelControlMiddleRight;
        private DevExpress.XtraEditors.PanelControl panelControlMiddleLeft;
        private DevExpress.XtraEditors.LabelControl lblAuthor;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl lblTime;
        private DevExpress.XtraLayout.LayoutControlItem layItemTime;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layItemAuthor;
        private DevExpress.XtraLayout.LayoutControlItem layItemMiddleLeft;
        private DevExpress.XtraLayout.LayoutControlItem layItemMiddleRight;
        private DevExpress.XtraEditors.LabelControl lblTitle;
        private DevExpress.XtraLayout.LayoutControlItem layItemTitle;
        private DevExpress.XtraEditors.LabelControl lblTxt;
        private DevExpress.XtraLayout.LayoutControlItem layItemTxt;
    }
}
