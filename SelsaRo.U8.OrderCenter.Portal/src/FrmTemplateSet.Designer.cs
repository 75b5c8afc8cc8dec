namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FrmTemplateSet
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBody = new System.Windows.Forms.GroupBox();
            this.gridBody = new DevExpress.XtraGrid.GridControl();
            this.viewBody = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnModify = new System.Windows.Forms.Button();
            this.bOnlyShowIt = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupHead = new System.Windows.Forms.GroupBox();
            this.gridHead = new DevExpress.XtraGrid.GridControl();
            this.viewHead = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panel1.SuspendLayout();
            this.groupBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBody)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewBody)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupHead.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridHead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewHead)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBody);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1088, 587);
            this.panel1.TabIndex = 0;
            // 
            // groupBody
            // 
            this.groupBody.Controls.Add(this.gridBody);
            this.groupBody.Location = new System.Drawing.Point(556, 92);
            this.groupBody.Name = "groupBody";
            this.groupBody.Size = new System.Drawing.Size(623, 619);
            this.groupBody.TabIndex = 1;
            this.groupBody.TabStop = false;
            this.groupBody.Text = "表体";
            // 
            // gridBody
            // 
            this.gridBody.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridBody.Location = new System.Drawing.Point(3, 18);
            this.gridBody.MainView = this.viewBody;
            this.gridBody.Name = "gridBody";
            this.gridBody.Size = new System.Drawing.Size(617, 598);
            this.gridBody.TabIndex = 0;
            this.gridBody.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.viewBody});
            // 
            // viewBody
            // 
            this.viewBody.GridControl = this.gridBody;
            this.viewBody.Name = "viewBody";
            this.viewBody.OptionsView.ShowGroupPanel = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.btnModify);
            this.groupBox1.Controls.Add(this.bOnlyShowIt);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBox1);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(903, 85);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "操作";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(567, 34);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(108, 28);
            this.btnSave.TabIndex = 5;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnModify
            // 
            this.btnModify.Location = new System.Drawing.Point(427, 34);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(126, 29);
            this.btnModify.TabIndex = 4;
            this.btnModify.Text = "修改";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // bOnlyShowIt
            // 
            this.bOnlyShowIt.AutoSize = true;
            this.bOnlyShowIt.Location = new System.Drawing.Point(264, 40);
            this.bOnlyShowIt.Name = "bOnlyShowIt";
            this.bOnlyShowIt.Size = new System.Drawing.Size(110, 18);
            this.bOnlyShowIt.TabIndex = 3;
            this.bOnlyShowIt.Text = "只展现显示字段";
            this.bOnlyShowIt.UseVisualStyleBackColor = true;
            this.bOnlyShowIt.Visible = false;
            this.bOnlyShowIt.CheckedChanged += new System.EventHandler(this.bOnlyShowIt_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(10, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "单据模板:";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(79, 37);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(131, 22);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // groupHead
            // 
            this.groupHead.Controls.Add(this.gridHead);
            this.groupHead.Location = new System.Drawing.Point(0, 92);
            this.groupHead.Name = "groupHead";
            this.groupHead.Size = new System.Drawing.Size(553, 621);
            this.groupHead.TabIndex = 1;
            this.groupHead.TabStop = false;
            this.groupHead.Text = "表头";
            // 
            // gridHead
            // 
            this.gridHead.Cursor = System.Windows.Forms.Cursors.Default;
            this.gridHead.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridHead.Location = new System.Drawing.Point(3, 18);
            this.gridHead.MainView = this.viewHead;
            this.gridHead.Name = "gridHead";
            this.gridHead.Size = new System.Drawing.Size(547, 600);
            this.gridHead.TabIndex = 0;
            this.gridHead.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.viewHead});
            // 
            // viewHead
            // 
            this.viewHead.GridControl = this.gridHead;
            this.viewHead.Name = "viewHead";
            this.viewHead.OptionsView.ShowGroupPanel = false;
            // 
            // FrmTemplateSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1088, 587);
            this.Controls.Add(this.groupHead);
            this.Controls.Add(this.panel1);
            this.Name = "FrmTemplateSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "栏目设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmTemplateSet_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmTemplateSet_FormClosed);
            this.Load += new System.EventHandler(this.FrmTemplateSet_Load);
            this.Resize += new System.EventHandler(this.FrmTemplateSet_Resize);
            this.panel1.ResumeLayout(false);
            this.groupBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBody)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewBody)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupHead.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridHead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewHead)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBody;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupHead;
        private System.Windows.Forms.ComboBox comboBox1;
        private DevExpress.XtraGrid.GridControl gridBody;
        private DevExpress.XtraGrid.Views.Grid.GridView viewBody;
        private DevExpress.XtraGrid.GridControl gridHead;
        private DevExpress.XtraGrid.Views.Grid.GridView viewHead;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox bOnlyShowIt;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnModify;
    }
}
