/*
 * Shows the agreement on a borderless white page of 530 by 237 pixels, holding one rich text box
 * that the constructor creates and fills.
 */
using System;
using System.Windows.Forms;

namespace DSDDInstallShell
{
    public class AgreementForm : Form
    {
        private RichTextBox richTextBoxAgreement;

        public AgreementForm()
        {
            this.richTextBoxAgreement = new System.Windows.Forms.RichTextBox();
            // White is set explicitly because a read-only text box otherwise draws with the grey
            // control colour.
            this.richTextBoxAgreement.BackColor = System.Drawing.Color.White;
            this.richTextBoxAgreement.Location = new System.Drawing.Point(10, 5);
            this.richTextBoxAgreement.ReadOnly = true;
            this.richTextBoxAgreement.Size = new System.Drawing.Size(510, 227);
            this.richTextBoxAgreement.Text = "电商订单中心 软件许可协议";
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(530, 237);
            this.Controls.Add(this.richTextBoxAgreement);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        }
    }
}
