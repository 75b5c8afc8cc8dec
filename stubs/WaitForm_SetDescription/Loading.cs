// 替身(stand-in)：WaitForm_SetDescription 库（不可得）的等待窗口 Loading。
// 只提供本系统调用的成员：new Loading(owner)、ShowMessage()、HideMessage()。
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WaitForm_SetDescription
{
    /// <summary>
    /// 等待窗口：ShowMessage 在所属窗体中央显示“正在加载”，HideMessage 隐藏；可在后台线程调用
    /// </summary>
    public class Loading : Form
    {
        private readonly Form owner;

        public Loading(Form owner)
        {
            this.owner = owner;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.Manual;
            this.Size = new Size(220, 60);
            this.BackColor = Color.White;
            Label lbl = new Label();
            lbl.Dock = DockStyle.Fill;
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.Text = "正在加载，请稍候...";
            this.Controls.Add(lbl);
        }

        public void ShowMessage()
        {
            Run(delegate
            {
                if (owner != null && owner.IsHandleCreated)
                {
                    Rectangle r = owner.RectangleToScreen(owner.ClientRectangle);
                    this.Location = new Point(r.X + (r.Width - Width) / 2, r.Y + (r.Height - Height) / 2);
                }
                this.Show();
                this.Refresh();
            });
        }

        public void HideMessage()
        {
            Run(delegate { this.Hide(); });
        }

        private void Run(MethodInvoker action)
        {
            if (IsDisposed)
                return;
            // 后台线程调用时经所属窗体转到界面线程（所属窗体可能在后台线程构造，本窗口句柄不在构造时建）
            Control ui = owner != null && owner.IsHandleCreated ? (Control)owner : this;
            if (ui.IsHandleCreated && ui.InvokeRequired)
                ui.Invoke(action);
            else
                action();
        }
    }
}
