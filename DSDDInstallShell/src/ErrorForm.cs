/*
 * Shows a fixed red failure message on a borderless white page of 524 by 237 pixels. The page size
 * and label position match the install and finish pages.
 */
using System;
using System.Windows.Forms;

namespace DSDDInstallShell
{
    public class ErrorForm : Form
    {
        private Label labelError;

        public ErrorForm()
        {
            this.labelError = new System.Windows.Forms.Label();
            // AutoSize lets the label grow to fit its text, so no Size is set.
            this.labelError.AutoSize = true;
            this.labelError.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(35, 60);
            this.labelError.Text = "电商订单中心安装失败";
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(524, 237);
            this.Controls.Add(this.labelError);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        }
    }
}
