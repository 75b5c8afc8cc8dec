namespace SelsaRo.U8.OrderCenter.EBFilter
{
    partial class HeadCell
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labelCaption1 = new DevExpress.XtraEditors.LabelControl();
            this.labelCaption2 = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // labelCaption1
            // 
            this.labelCaption1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelCaption1.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelCaption1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelCaption1.Location = new System.Drawing.Point(7, 7);
            this.labelCaption1.Margin = new System.Windows.Forms.Padding(0);
            this.labelCaption1.Name = "labelCaption1";
            this.labelCaption1.Size = new System.Drawing.Size(84, 16);
            this.labelCaption1.TabIndex = 0;
            this.labelCaption1.Tag = "";
            this.labelCaption1.Text = "客户编码测试";
            // 
            // labelCaption2
            // 
            this.labelCaption2.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.labelCaption2.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelCaption2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelCaption2.Location = new System.Drawing.Point(275, 7);
            this.labelCaption2.Margin = new System.Windows.Forms.Padding(0);
            this.labelCaption2.Name = "labelCaption2";
            this.labelCaption2.Size = new System.Drawing.Size(84, 16);
            this.labelCaption2.TabIndex = 0;
            this.labelCaption2.Tag = "";
            this.labelCaption2.Text = "到";
            // 
            // HeadCell
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.labelCaption2);
            this.Controls.Add(this.labelCaption1);
            this.Name = "HeadCell";
            this.Size = new System.Drawing.Size(609, 30);
            this.Load += new System.EventHandler(this.HeadCell_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraEditors.LabelControl labelCaption1;
        private DevExpress.XtraEditors.LabelControl labelCaption2;
    }
}
