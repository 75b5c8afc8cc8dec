namespace SelsaRo.U8.OrderCenter.EBFilter
{
    partial class AdvCondition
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
            this.iComboBoxAdv = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.lblCon = new DevExpress.XtraEditors.LabelControl();
            this.iComboBoxCompare = new DevExpress.XtraEditors.ImageComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.iComboBoxAdv.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iComboBoxCompare.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // iComboBoxAdv
            // 
            this.iComboBoxAdv.Location = new System.Drawing.Point(62, 5);
            this.iComboBoxAdv.Name = "iComboBoxAdv";
            this.iComboBoxAdv.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.iComboBoxAdv.Properties.DropDownRows = 16;
            this.iComboBoxAdv.Size = new System.Drawing.Size(100, 20);
            this.iComboBoxAdv.TabIndex = 2;
            this.iComboBoxAdv.SelectedIndexChanged += new System.EventHandler(this.iComboBoxAdv_SelectedIndexChanged);
            // 
            // lblCon
            // 
            this.lblCon.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lblCon.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblCon.Location = new System.Drawing.Point(8, 8);
            this.lblCon.Name = "lblCon";
            this.lblCon.Size = new System.Drawing.Size(48, 14);
            this.lblCon.TabIndex = 3;
            this.lblCon.Text = "高级条件";
            // 
            // iComboBoxCompare
            // 
            this.iComboBoxCompare.Location = new System.Drawing.Point(168, 5);
            this.iComboBoxCompare.Name = "iComboBoxCompare";
            this.iComboBoxCompare.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.iComboBoxCompare.Properties.DropDownRows = 16;
            this.iComboBoxCompare.Size = new System.Drawing.Size(70, 20);
            this.iComboBoxCompare.TabIndex = 2;
            this.iComboBoxCompare.SelectedIndexChanged += new System.EventHandler(this.iComboBoxCompare_SelectedIndexChanged);
            // 
            // AdvCondition
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.lblCon);
            this.Controls.Add(this.iComboBoxCompare);
            this.Controls.Add(this.iComboBoxAdv);
            this.Name = "AdvCondition";
            this.Size = new System.Drawing.Size(241, 28);
            this.Load += new System.EventHandler(this.AdvCondition_Load);
            ((System.ComponentModel.ISupportInitialize)(this.iComboBoxAdv.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iComboBoxCompare.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.ImageComboBoxEdit iComboBoxAdv;
        private DevExpress.XtraEditors.LabelControl lblCon;
        private DevExpress.XtraEditors.ImageComboBoxEdit iComboBoxCompare;
    }
}
