namespace SelsaRo.U8.OrderCenter.Portal
{
    partial class FormCZPrint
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCZPrint));
            this.label1 = new System.Windows.Forms.Label();
            this.cbExpressTemp = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.expressPrinters = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btCZPrint = new System.Windows.Forms.Button();
            this.btExit = new System.Windows.Forms.Button();
            this.axPrintControl1 = new AxPRINTCONTROLLib.AxPrintControl();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axPrintControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(42, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "快递单打印模板";
            // 
            // cbExpressTemp
            // 
            this.cbExpressTemp.FormattingEnabled = true;
            this.cbExpressTemp.Location = new System.Drawing.Point(165, 33);
            this.cbExpressTemp.Name = "cbExpressTemp";
            this.cbExpressTemp.Size = new System.Drawing.Size(210, 20);
            this.cbExpressTemp.TabIndex = 1;
            this.cbExpressTemp.SelectedIndexChanged += new System.EventHandler(this.cbExpressTemp_SelectedIndexChanged);
            this.cbExpressTemp.SelectedValueChanged += new System.EventHandler(this.cbExpressTemp_SelectedValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(42, 92);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "快递单打印机";
            // 
            // expressPrinters
            // 
            this.expressPrinters.FormattingEnabled = true;
            this.expressPrinters.Location = new System.Drawing.Point(165, 84);
            this.expressPrinters.Name = "expressPrinters";
            this.expressPrinters.Size = new System.Drawing.Size(210, 20);
            this.expressPrinters.TabIndex = 3;
            this.expressPrinters.SelectedIndexChanged += new System.EventHandler(this.expressPrinters_SelectedIndexChanged_1);
            this.expressPrinters.SelectedValueChanged += new System.EventHandler(this.expressPrinters_SelectedValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.expressPrinters);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbExpressTemp);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(32, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(468, 156);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "快递单打印";
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.button1.Location = new System.Drawing.Point(341, 119);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(88, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "打印设置";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btCZPrint
            // 
            this.btCZPrint.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.btCZPrint.Location = new System.Drawing.Point(299, 174);
            this.btCZPrint.Name = "btCZPrint";
            this.btCZPrint.Size = new System.Drawing.Size(88, 23);
            this.btCZPrint.TabIndex = 5;
            this.btCZPrint.Text = "打印";
            this.btCZPrint.UseVisualStyleBackColor = false;
            this.btCZPrint.Click += new System.EventHandler(this.btCZPrint_Click);
            // 
            // btExit
            // 
            this.btExit.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btExit.Location = new System.Drawing.Point(412, 174);
            this.btExit.Name = "btExit";
            this.btExit.Size = new System.Drawing.Size(88, 23);
            this.btExit.TabIndex = 6;
            this.btExit.Text = "退出";
            this.btExit.UseVisualStyleBackColor = false;
            this.btExit.Click += new System.EventHandler(this.btExit_Click);
            // 
            // axPrintControl1
            // 
            this.axPrintControl1.Enabled = true;
            this.axPrintControl1.Location = new System.Drawing.Point(73, 476);
            this.axPrintControl1.Name = "axPrintControl1";
            this.axPrintControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPrintControl1.OcxState")));
            this.axPrintControl1.Size = new System.Drawing.Size(100, 50);
            this.axPrintControl1.TabIndex = 9;
            this.axPrintControl1.Visible = false;
            // 
            // FormCZPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.ClientSize = new System.Drawing.Size(527, 216);
            this.Controls.Add(this.btExit);
            this.Controls.Add(this.btCZPrint);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.axPrintControl1);
            this.Name = "FormCZPrint";
            this.Text = "打印";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axPrintControl1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbExpressTemp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox expressPrinters;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btCZPrint;
        private System.Windows.Forms.Button btExit;
        private AxPRINTCONTROLLib.AxPrintControl axPrintControl1;
    }
}
