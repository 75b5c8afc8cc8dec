// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.Utils, DevExpress.Utils.Drawing,
// DevExpress.Utils.Menu and DevExpress.Utils.Win, written on System.Windows.Forms / System.Drawing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum FormatType { None, Numeric, DateTime, Custom }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum Locations { Default, Left, Top, Right, Bottom }
    public enum GroupElementLocation { Default, BeforeText, AfterText }
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImage { get; set; }
        public bool UseImageAlign { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
    }

    /// <summary>外观：颜色、字体、对齐；DrawString 按这些设置画文字。</summary>
    public class AppearanceObject
    {
        Font font;
        public AppearanceObject() { }
        public AppearanceObject(AppearanceObject main)
        {
            if (main == null) return;
            BackColor = main.BackColor; BackColor2 = main.BackColor2; ForeColor = main.ForeColor; BorderColor = main.BorderColor;
            font = main.font; FontStyleDelta = main.FontStyleDelta; FontSizeDelta = main.FontSizeDelta;
            GradientMode = main.GradientMode; Image = main.Image; ImageAlign = main.ImageAlign;
            TextOptions.HAlignment = main.TextOptions.HAlignment; TextOptions.VAlignment = main.TextOptions.VAlignment;
        }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }
        public ContentAlignment ImageAlign { get; set; }
        public FontStyle FontStyleDelta { get; set; }
        public int FontSizeDelta { get; set; }
        /// <summary>字体（已叠加 FontStyleDelta / FontSizeDelta）。</summary>
        public Font Font
        {
            get
            {
                Font f = font ?? Control.DefaultFont;
                if (FontStyleDelta == FontStyle.Regular && FontSizeDelta == 0) return f;
                return new Font(f.FontFamily, Math.Max(1f, f.Size + FontSizeDelta), f.Style | FontStyleDelta);
            }
            set { font = value; }
        }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public StringFormat GetStringFormat()
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = ToAlign((int)TextOptions.HAlignment);
            sf.LineAlignment = ToAlign((int)TextOptions.VAlignment);
            sf.FormatFlags |= StringFormatFlags.NoWrap;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            return sf;
        }
        static StringAlignment ToAlign(int a) { return a == 2 ? StringAlignment.Center : a == 3 ? StringAlignment.Far : StringAlignment.Near; }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            Color fc = ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor;
            cache.DrawString(text, Font, cache.GetSolidBrush(fc), bounds, GetStringFormat());
        }
    }

    /// <summary>显示格式：FormatType + FormatString。</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = "";
        public string GetDisplayText(object val)
        {
            if (val == null || val is DBNull) return "";
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && val is IFormattable f)
                return FormatString.Contains("{") ? string.Format(FormatString, val) : f.ToString(FormatString, null);
            return val.ToString();
        }
    }

    /// <summary>鼠标参数（GridView 的 Click 等事件以它传出）。</summary>
    public class DXMouseEventArgs : MouseEventArgs
    {
        public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
    }

    /// <summary>ImageCollection 设计器里保存的图片流；此处直接持有图片。</summary>
    [Serializable]
    public class ImageCollectionStreamer
    {
        public List<Image> Images { get; } = new List<Image>();
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public Images Images { get; } = new Images();
        public ImageCollectionStreamer ImageStream
        {
            set { Images.List.Clear(); Images.Keys.Clear(); if (value != null) Images.List.AddRange(value.Images); }
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>按序号或键名取图；缺图处补空白占位图。</summary>
    public class Images
    {
        internal readonly List<Image> List = new List<Image>();
        internal readonly List<string> Keys = new List<string>();
        public Image this[string key]
        {
            get { int index = Keys.IndexOf(key); return index >= 0 && index < List.Count ? List[index] : null; }
        }
        public void SetKeyName(int index, string name)
        {
            while (List.Count <= index) List.Add(new Bitmap(16, 16));
            while (Keys.Count <= index) Keys.Add(null);
            Keys[index] = name;
        }
    }

    public class ToolTipItem
    {
        public string Text { get; set; }
    }

    public class SuperToolTipSetupArgs
    {
        public ToolTipItem Contents { get; } = new ToolTipItem();
    }

    /// <summary>提示内容，控件把它交给 ToolTip 显示。</summary>
    public class SuperToolTip
    {
        internal string Text { get; private set; }
        public void Setup(SuperToolTipSetupArgs args) { Text = args.Contents.Text; }
    }

    /// <summary>等待框：一个标题 + 说明的小窗口。</summary>
    public class WaitDialogForm : Form
    {
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>对 Graphics 的包装，缓存画笔画刷。</summary>
    public class GraphicsCache : IDisposable
    {
        readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
        readonly Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();
        public GraphicsCache(Graphics g) { Graphics = g; }
        public Graphics Graphics { get; }
        public Brush GetSolidBrush(Color c)
        {
            if (!brushes.TryGetValue(c, out SolidBrush b)) brushes[c] = b = new SolidBrush(c);
            return b;
        }
        public Pen GetPen(Color c)
        {
            if (!pens.TryGetValue(c, out Pen p)) pens[c] = p = new Pen(c);
            return p;
        }
        public Brush GetGradientBrush(Rectangle r, Color c1, Color c2, LinearGradientMode mode)
        {
            return new LinearGradientBrush(r.Width > 0 && r.Height > 0 ? r : new Rectangle(r.X, r.Y, 1, 1), c1, c2, mode);
        }
        public void FillRectangle(Brush b, Rectangle r) { Graphics.FillRectangle(b, r); }
        public void DrawRectangle(Pen p, Rectangle r) { Graphics.DrawRectangle(p, r); }
        public void DrawImage(Image img, int x, int y) { Graphics.DrawImage(img, x, y); }
        public void DrawImage(Image img, Point p) { Graphics.DrawImage(img, p); }
        public void DrawString(string s, Font f, Brush b, Rectangle r, StringFormat sf) { Graphics.DrawString(s, f, b, r, sf); }
        public void Dispose()
        {
            foreach (SolidBrush b in brushes.Values) b.Dispose();
            foreach (Pen p in pens.Values) p.Dispose();
            brushes.Clear(); pens.Clear();
        }
    }

    public class ObjectInfoArgs
    {
        public GraphicsCache Cache { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class BorderObjectInfoArgs : ObjectInfoArgs
    {
        public BorderObjectInfoArgs(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds)
        {
            Cache = cache; Appearance = appearance; Bounds = bounds;
        }
        public AppearanceObject Appearance { get; }
    }

    /// <summary>列头等元素的绘制参数；InnerElements 为其中的图标/按钮等子元素。</summary>
    public class HeaderObjectInfoArgs : ObjectInfoArgs
    {
        public List<object> InnerElements { get; } = new List<object>();
    }

    /// <summary>边框画笔：以外观的 BorderColor 画矩形边框。</summary>
    public class BorderPainter
    {
        public virtual void DrawObject(BorderObjectInfoArgs e)
        {
            Color c = e.Appearance == null || e.Appearance.BorderColor.IsEmpty ? SystemColors.ControlDark : e.Appearance.BorderColor;
            Rectangle r = e.Bounds;
            e.Cache.DrawRectangle(e.Cache.GetPen(c), new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1));
        }
    }

    public static class BorderHelper
    {
        public static BorderPainter GetPainter(DevExpress.XtraEditors.Controls.BorderStyles style) { return new BorderPainter(); }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>右键菜单项：Caption + Click。</summary>
    public class DXMenuItem
    {
        public DXMenuItem(string caption, EventHandler click) { Caption = caption; Click += click; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;
        internal void OnClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>弹出菜单：以 ContextMenuStrip 显示其 Items，点击项时触发该项的 Click。</summary>
    public class DXPopupMenu
    {
        public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();
        public void ShowPopup(Control control, Point pos)
        {
            if (Items.Count == 0) return;
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (DXMenuItem item in Items)
            {
                DXMenuItem it = item;
                strip.Items.Add(it.Caption, null, (s, e) => it.OnClick());
            }
            strip.Show(control, pos);
        }
    }
}

namespace DevExpress.Utils.Win
{
    /// <summary>带弹出窗口的编辑器。</summary>
    public interface IPopupControl
    {
        Control PopupWindow { get; }
    }
}
