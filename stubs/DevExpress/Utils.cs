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

    /// <summary>外观的 UseX 开关；改动时通知所属外观。</summary>
    public class AppearanceOptions
    {
        internal Action Changed;
        bool useBackColor, useForeColor, useFont, useBorderColor, useTextOptions;
        public bool UseBackColor { get { return useBackColor; } set { useBackColor = value; Changed?.Invoke(); } }
        public bool UseForeColor { get { return useForeColor; } set { useForeColor = value; Changed?.Invoke(); } }
        public bool UseFont { get { return useFont; } set { useFont = value; Changed?.Invoke(); } }
        public bool UseBorderColor { get { return useBorderColor; } set { useBorderColor = value; Changed?.Invoke(); } }
        public bool UseTextOptions { get { return useTextOptions; } set { useTextOptions = value; Changed?.Invoke(); } }
        public bool UseImage { get; set; }
        public bool UseImageAlign { get; set; }
    }

    public class TextOptions
    {
        internal Action Changed;
        HorzAlignment hAlignment;
        VertAlignment vAlignment;
        public HorzAlignment HAlignment { get { return hAlignment; } set { hAlignment = value; Changed?.Invoke(); } }
        public VertAlignment VAlignment { get { return vAlignment; } set { vAlignment = value; Changed?.Invoke(); } }
    }

    /// <summary>
    /// 外观：颜色、字体、对齐；设某项时其 UseX 随之打开（与 DevExpress 相同）。控件订阅 Changed，
    /// 设计器代码在构造之后设的外观即时套用到控件上；DrawString 按这些设置画文字。
    /// </summary>
    public class AppearanceObject
    {
        Font font;
        Color backColor, foreColor, borderColor;
        FontStyle fontStyleDelta;
        int fontSizeDelta;
        internal event EventHandler Changed;

        public AppearanceObject()
        {
            Options.Changed = TextOptions.Changed = OnChanged;
        }
        public AppearanceObject(AppearanceObject main) : this()
        {
            if (main == null) return;
            BackColor = main.BackColor; BackColor2 = main.BackColor2; ForeColor = main.ForeColor; BorderColor = main.BorderColor;
            font = main.font; FontStyleDelta = main.FontStyleDelta; FontSizeDelta = main.FontSizeDelta;
            GradientMode = main.GradientMode; Image = main.Image; ImageAlign = main.ImageAlign;
            TextOptions.HAlignment = main.TextOptions.HAlignment; TextOptions.VAlignment = main.TextOptions.VAlignment;
        }
        public Color BackColor { get { return backColor; } set { backColor = value; Options.UseBackColor = true; } }
        public Color BackColor2 { get; set; }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Options.UseForeColor = true; } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; Options.UseBorderColor = true; } }
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }
        public ContentAlignment ImageAlign { get; set; }
        public FontStyle FontStyleDelta { get { return fontStyleDelta; } set { fontStyleDelta = value; OnChanged(); } }
        public int FontSizeDelta { get { return fontSizeDelta; } set { fontSizeDelta = value; OnChanged(); } }
        /// <summary>字体（已叠加 FontStyleDelta / FontSizeDelta）。</summary>
        public Font Font
        {
            get { return GetFont(null); }
            set { font = value; Options.UseFont = true; }
        }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>字体：设了 Font 用它，否则以 baseFont 为底，再叠加增量。</summary>
        internal Font GetFont(Font baseFont)
        {
            Font f = font ?? baseFont ?? Control.DefaultFont;
            if (FontStyleDelta == FontStyle.Regular && FontSizeDelta == 0) return f;
            return new Font(f.FontFamily, Math.Max(1f, f.Size + FontSizeDelta), f.Style | FontStyleDelta, f.Unit);
        }

        /// <summary>字体是否有改动（设了 Font，或有增量）。</summary>
        internal bool ChangesFont { get { return Options.UseFont && font != null || FontStyleDelta != FontStyle.Regular || FontSizeDelta != 0; } }

        /// <summary>把打开了 UseX 的颜色与字体套用到控件；不能透明的控件（或 opaqueOnly 时）不取透明底色。</summary>
        internal void ApplyTo(Control c, bool opaqueOnly = false)
        {
            if (Options.UseBackColor && !BackColor.IsEmpty && (!opaqueOnly || BackColor.A == 255))
            {
                try { c.BackColor = BackColor; } catch (ArgumentException) { }
            }
            if (Options.UseForeColor && !ForeColor.IsEmpty) c.ForeColor = ForeColor;
            if (ChangesFont) c.Font = GetFont(c.Font);
        }

        /// <summary>文字对齐；Default 取给定的缺省值。</summary>
        internal ContentAlignment GetTextAlign(HorzAlignment defH, VertAlignment defV)
        {
            HorzAlignment h = TextOptions.HAlignment == HorzAlignment.Default ? defH : TextOptions.HAlignment;
            VertAlignment v = TextOptions.VAlignment == VertAlignment.Default ? defV : TextOptions.VAlignment;
            int col = h == HorzAlignment.Center ? 1 : h == HorzAlignment.Far ? 2 : 0;
            int row = v == VertAlignment.Center ? 1 : v == VertAlignment.Bottom ? 2 : 0;
            return (ContentAlignment)(1 << (row * 4 + col));
        }

        public StringFormat GetStringFormat()
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = ToAlign((int)TextOptions.HAlignment);
            sf.LineAlignment = ToAlign((int)TextOptions.VAlignment);
            // This is always no-wrap with ellipsis trimming. DevExpress takes wrapping and
            // trimming from TextOptions.WordWrap and Trimming, which this stub's TextOptions
            // lacks.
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

    /// <summary>
    /// 画控件文字。Mono 画 Label/Button 的文字时，行高（中文回退字体约 16px）超出文字区就整行不画，
    /// 故 LabelControl、SimpleButton 等自己画：文字区不够高时照样画出（超出部分由控件边界裁去）。
    /// </summary>
    internal static class TextPainter
    {
        internal static void Draw(Graphics g, string text, Font font, Color color, Rectangle r, ContentAlignment align, bool mnemonic)
        {
            if (string.IsNullOrEmpty(text)) return;
            int a = (int)align;
            using (StringFormat sf = new StringFormat())
            using (SolidBrush b = new SolidBrush(color))
            {
                sf.Alignment = (a & 0x222) != 0 ? StringAlignment.Center : (a & 0x444) != 0 ? StringAlignment.Far : StringAlignment.Near;
                sf.LineAlignment = (a & 0x070) != 0 ? StringAlignment.Center : (a & 0x700) != 0 ? StringAlignment.Far : StringAlignment.Near;
                sf.HotkeyPrefix = mnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
                // 放不下两行时只画一行，不折行
                if (r.Height < 2 * font.Height) sf.FormatFlags |= StringFormatFlags.NoWrap;
                g.DrawString(text, font, b, r, sf);
            }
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
        /// <summary>
        /// There is no Handled property here. In DevExpress, DXMouseEventArgs lets a handler mark
        /// the mouse event as handled.
        /// </summary>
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
        /// <summary>
        /// Keeps only the contents text. The DevExpress SuperToolTipSetupArgs also carries a title
        /// and a footer, which this stub does not have.
        /// </summary>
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
        /// <summary>
        /// Ignores the style and always returns the plain rectangle painter. DevExpress returns a
        /// painter that matches the given border style.
        /// </summary>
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
