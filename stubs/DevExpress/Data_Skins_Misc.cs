// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.Data, DevExpress.LookAndFeel,
// DevExpress.Skins, DevExpress.UserSkins, DevExpress.XtraSplashScreen, DevExpress.XtraWaitForm and
// DevExpress.XtraPrinting, written on System.Windows.Forms. Skins and look-and-feel only store their settings.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public static class CurrencyDataController
    {
        public static bool DisableThreadingProblemsDetection { get; set; }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>外观设置（皮肤名等），只保存设置值。</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public string SkinName { get; private set; }
        public Color SkinMaskColor { get; set; }
        public bool UseWindowsXPTheme { get; set; }
        /// <summary>
        /// Only records the name. DevExpress instead applies the named skin to the controls that
        /// use this look-and-feel.
        /// </summary>
        public void SetSkinStyle(string skinName) { SkinName = skinName; }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
    }
}

namespace DevExpress.Skins
{
    public static class SkinManager
    {
        /// <summary>
        /// Empty in this stub. In DevExpress, this call turns on skinning of form title bars and
        /// borders.
        /// </summary>
        public static void EnableFormSkins() { }
    }
}

namespace DevExpress.UserSkins
{
    public static class BonusSkins
    {
        /// <summary>
        /// Empty here. DevExpress registers its bonus skins here so that their names can be passed
        /// to SetSkinStyle.
        /// </summary>
        public static void Register() { }
    }
}

namespace DevExpress.XtraSplashScreen
{
    /// <summary>启动画面管理；程序里没有显示启动画面，Default 为 null。</summary>
    public class SplashScreenManager
    {
        public static SplashScreenManager Default { get { return null; } }
        public static void CloseForm() { }
    }
}

namespace DevExpress.XtraWaitForm
{
    /// <summary>
    /// 等待窗：标题 + 说明 + 滚动进度条。程序在线程池线程上 ShowDialog 它，而 Mono 的文字绘制（pango）
    /// 不能两个线程同时用：标题与说明在设置时（调用方线程）先画成图片，窗口在自己的线程上只贴图。
    /// </summary>
    public class DemoWaitForm : Form
    {
        readonly PictureBox caption = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(12, 10) };
        readonly PictureBox description = new PictureBox { SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(12, 32) };

        public DemoWaitForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 80);
            Controls.Add(caption);
            Controls.Add(description);
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 54), Size = new Size(236, 14) });
            SetCaption("Please Wait");
            SetDescription("Loading ...");
        }
        public void SetCaption(string text) { caption.Image = Render(text, new Font(Control.DefaultFont, FontStyle.Bold)); }
        public void SetDescription(string text) { description.Image = Render(text, Control.DefaultFont); }

        Image Render(string text, Font font)
        {
            Size size = TextRenderer.MeasureText(text, font);
            Bitmap bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor);
                TextRenderer.DrawText(g, text, font, Point.Empty, ForeColor);
            }
            return bmp;
        }
    }
}

namespace DevExpress.XtraPrinting
{
    public class CsvExportOptions
    {
    }

    public class XlsExportOptions
    {
    }
}
