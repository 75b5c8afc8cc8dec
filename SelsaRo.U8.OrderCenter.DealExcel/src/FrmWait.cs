/*
 * Shows a centered wait window. Caption and description can be set in the constructor or through
 * write-only properties, and null or empty text is ignored, so the current base text stays in
 * place.
 */
using DevExpress.XtraWaitForm;

namespace SelsaRo.U8.OrderCenter
{
    public class FrmWait : DemoWaitForm
    {
        /// <summary>
        /// 设置说明
        /// </summary>
        public string Caption
        {
            // Write-only, with no getter. An empty or null value keeps the caption that is already
            // shown.
            set { if (!string.IsNullOrEmpty(value)) base.SetCaption(value); }
        }

        /// <summary>
        /// 设置描述
        /// </summary>
        public string Description
        {
            set { if (!string.IsNullOrEmpty(value)) base.SetDescription(value); }
        }

        private System.ComponentModel.IContainer components = null;

        public FrmWait()
        {
            InitializeComponent();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        }
        public FrmWait(string strCaption, string strDescription)
        {
            InitializeComponent();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            if (!string.IsNullOrEmpty(strCaption)) base.SetCaption(strCaption);
            if (!string.IsNullOrEmpty(strDescription)) base.SetDescription(strDescription);
        }

        /// <summary>
        /// Disposes the components container created by InitializeComponent, but only when
        /// disposing managed state, and then calls the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FrmWait";
        }
    }
}
