// Stand-in for the DevExpress WinForms controls of namespace DevExpress.XtraEditors (forms, user controls,
// labels, buttons, panels, split container, message box), written on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum FormBorderEffect { Default, None, Shadow, Glow }
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum LineLocation { Default, Left, Top, Right, Bottom, Center }
    public enum SplitFixedPanel { None, Panel1, Panel2 }
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }
    public enum SplitCollapsePanel { None, Panel1, Panel2 }

    /// <summary>样式控制器（LayoutControl 等），设计器里赋给控件的 StyleController。</summary>
    public interface IStyleController
    {
    }

    /// <summary>
    /// Mono's text measuring (libgdiplus over pango) is not safe on two threads at once. Where the code builds
    /// a form on a worker thread while the UI thread lays out and paints, that worker waits for the other
    /// builders and holds the UI thread at its message loop (once it gets there) until the method that built the form returns.
    /// </summary>
    static class FormBuildGate
    {
        class Hold { public Thread Owner; public MethodBase Builder; public int Below; public readonly ManualResetEventSlim Done = new ManualResetEventSlim(); }

        static readonly object builders = new object();
        static readonly AsyncLocal<Hold> held = new AsyncLocal<Hold>(Changed);
        static Control ui;

        public static void Enter()
        {
            if (ui == null)
            {
                ui = new Control();
                IntPtr handle = ui.Handle;
                return;
            }
            if (!ui.InvokeRequired || held.Value != null && held.Value.Owner == Thread.CurrentThread)
                return;
            Monitor.Enter(builders);
            // the builder: the first frame below the constructors of the form being built
            StackTrace stack = new StackTrace();
            int i = 1;
            while (stack.GetFrame(i).GetMethod() is ConstructorInfo)
                i++;
            Hold hold = new Hold { Owner = Thread.CurrentThread, Builder = stack.GetFrame(i).GetMethod(), Below = stack.FrameCount - i };
            ManualResetEventSlim parked = new ManualResetEventSlim();
            ui.BeginInvoke((MethodInvoker)delegate { parked.Set(); hold.Done.Wait(); });
            parked.Wait();
            held.Value = hold;
        }

        // the thread leaves the hold's context with the builder gone from its stack: the work item has ended
        // (callbacks run inside it, e.g. of a web request, switch contexts above the builder). A continuation
        // that carried the hold on can end later on the same pool thread: the hold is let go once.
        static void Changed(AsyncLocalValueChangedArgs<Hold> e)
        {
            Hold hold = e.PreviousValue;
            if (!e.ThreadContextChanged || e.CurrentValue != null || hold == null || hold.Owner != Thread.CurrentThread || hold.Done.IsSet)
                return;
            StackTrace stack = new StackTrace();
            int i = stack.FrameCount - hold.Below;
            if (i >= 0 && Equals(hold.Builder, stack.GetFrame(i).GetMethod()))
                return;
            hold.Done.Set();
            Monitor.Exit(builders);
        }

        /// <summary>Called off the UI thread, posts the action to it and is true; on the UI thread it is false.</summary>
        public static bool PostToUi(MethodInvoker action)
        {
            if (ui == null || !ui.InvokeRequired)
                return false;
            ui.BeginInvoke(action);
            return true;
        }
    }

    /// <summary>外观改动即套用到窗体（底色、前景色、字体）。</summary>
    public class XtraForm : Form
    {
        public XtraForm() { FormBuildGate.Enter(); Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormBorderEffect FormBorderEffect { get; set; }

        /// <summary>
        /// Kept as a plain setting: Mono lays out no docked child of a form that sizes itself, and the forms here
        /// that set it fill themselves with docked content anyway.
        /// </summary>
        public new bool AutoSize { get; set; }

        /// <summary>
        /// Under X a window is maximized by the window manager. Where none runs (a bare X server such as Xvfb),
        /// a form that opens maximized is given the screen's working area itself (as a normal window: X reports
        /// it so anyway).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Mono raises Load before it notes the creating thread, so Invoke from a worker started in Load ran on the worker itself.
            typeof(Control).GetField("creator_thread", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(this, Thread.CurrentThread);
            if (TopLevel && WindowState == FormWindowState.Maximized && !X11.WindowManagerRuns())
            {
                WindowState = FormWindowState.Normal;
                Bounds = Screen.FromControl(this).WorkingArea;
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// A modal form disposed inside its own ShowDialog (the wait dialogs: DialogResult set, then Dispose), also
        /// while the dialog is still being shown, would leave Mono's dialog loop waiting for a window that is gone or
        /// the thread's loop context on it: it is disposed once the loop has hidden it. A worker that disposes a form
        /// (a screen without a window handle closes its wait dialog there) has it disposed on the UI thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && FormBuildGate.PostToUi(Dispose))
                return;
            if (disposing && Modal)
            {
                VisibleChanged += delegate { if (!Visible && !IsDisposed) BeginInvoke((MethodInvoker)Dispose); };
                return;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Whether an X window manager runs: it names its check window on the root window (_NET_SUPPORTING_WM_CHECK).</summary>
    static class X11
    {
        static bool? runs;

        [System.Runtime.InteropServices.DllImport("libX11")] static extern IntPtr XOpenDisplay(IntPtr name);
        [System.Runtime.InteropServices.DllImport("libX11")] static extern int XCloseDisplay(IntPtr display);
        [System.Runtime.InteropServices.DllImport("libX11")] static extern IntPtr XDefaultRootWindow(IntPtr display);
        [System.Runtime.InteropServices.DllImport("libX11")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [System.Runtime.InteropServices.DllImport("libX11")] static extern int XFree(IntPtr data);
        [System.Runtime.InteropServices.DllImport("libX11")]
        static extern int XGetWindowProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr offset, IntPtr length, bool delete,
            IntPtr reqType, out IntPtr actualType, out int actualFormat, out IntPtr items, out IntPtr bytesAfter, out IntPtr prop);

        public static bool WindowManagerRuns()
        {
            if (runs.HasValue) return runs.Value;
            runs = true;
            if (Environment.OSVersion.Platform != PlatformID.Unix) return true;
            try
            {
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                if (display == IntPtr.Zero) return true;
                try
                {
                    IntPtr atom = XInternAtom(display, "_NET_SUPPORTING_WM_CHECK", true);
                    IntPtr type, items = IntPtr.Zero, after, prop = IntPtr.Zero;
                    int format;
                    if (atom != IntPtr.Zero)
                        XGetWindowProperty(display, XDefaultRootWindow(display), atom, IntPtr.Zero, (IntPtr)1, false, IntPtr.Zero,
                            out type, out format, out items, out after, out prop);
                    if (prop != IntPtr.Zero) XFree(prop);
                    runs = items != IntPtr.Zero;
                }
                finally { XCloseDisplay(display); }
            }
            catch (Exception) { }
            return runs.Value;
        }
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { FormBuildGate.Enter(); Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>XtraMessageBox 转给 MessageBox。</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        public static DialogResult Show(string text, string caption) { return MessageBox.Show(text, caption); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton def) { return MessageBox.Show(text, caption, buttons, icon, def); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(owner, text, caption, buttons, icon); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton def) { return MessageBox.Show(owner, text, caption, buttons, icon, def); }
    }

    /// <summary>控件基类；此处只有 LabelControl 由它派生（故以 Label 为底），SuperTip 以 ToolTip 显示。</summary>
    public class BaseControl : Label
    {
        ToolTip toolTip;
        SuperToolTip superTip;
        public SuperToolTip SuperTip
        {
            get { return superTip; }
            set
            {
                superTip = value;
                if (toolTip == null) toolTip = new ToolTip();
                toolTip.SetToolTip(this, value == null ? null : value.Text);
            }
        }
    }

    /// <summary>
    /// 标签：文字自己画（见 TextPainter），不随父控件的前景色；Appearance 改动即套用，
    /// 鼠标悬停/按下时套用 AppearanceHovered/AppearancePressed 里打开的项，禁用时用 AppearanceDisabled 的前景色。
    /// </summary>
    public class LabelControl : BaseControl
    {
        bool painting, hovered, pressed;
        Color normalBack, normalFore;
        Font normalFont;

        public LabelControl()
        {
            AutoSize = true;
            ForeColor = SystemColors.ControlText;
            Appearance.Changed += (s, e) => { Appearance.ApplyTo(this); TextAlign = Appearance.GetTextAlign(HorzAlignment.Near, VertAlignment.Top); };
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();

        /// <summary>画的时候对基类（Mono 的 Label）交出空文字，文字由 OnPaint 画。</summary>
        public override string Text { get { return painting ? "" : base.Text; } set { base.Text = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            painting = true;
            try { base.OnPaint(e); } finally { painting = false; }
            Color color = Enabled ? ForeColor : AppearanceDisabled.Options.UseForeColor ? AppearanceDisabled.ForeColor : SystemColors.GrayText;
            Font font = Enabled || !AppearanceDisabled.ChangesFont ? Font : AppearanceDisabled.GetFont(Font);
            Rectangle r = new Rectangle(Padding.Left, Padding.Top, ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical);
            TextPainter.Draw(e.Graphics, Text, font, color, r, TextAlign, UseMnemonic);
        }

        /// <summary>Mono 给子控件设 Region 后整个控件不再画出：不取形状（圆角等），控件照常为矩形。</summary>
        protected override void OnRegionChanged(EventArgs e)
        {
            if (Region != null) { Region = null; return; }
            base.OnRegionChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e) { hovered = true; SetState(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hovered = false; SetState(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = e.Button == MouseButtons.Left; SetState(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; SetState(); base.OnMouseUp(e); }

        /// <summary>进入悬停/按下状态时记下常态的颜色字体，套用该状态外观里打开的项；回到常态时还原。</summary>
        void SetState()
        {
            AppearanceObject state = pressed ? AppearancePressed : hovered ? AppearanceHovered : null;
            if (normalFont == null)
            {
                if (state == null) return;
                normalBack = BackColor; normalFore = ForeColor; normalFont = Font;
            }
            BackColor = state != null && state.Options.UseBackColor ? state.BackColor : normalBack;
            ForeColor = state != null && state.Options.UseForeColor ? state.ForeColor : normalFore;
            Font = state != null && state.ChangesFont ? state.GetFont(normalFont) : normalFont;
            if (state == null) normalFont = null;
        }
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; }
        }
        LabelAutoSizeMode autoSizeMode;
        public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public LineLocation LineLocation { get; set; }
        public IStyleController StyleController { get; set; }
    }

    /// <summary>按钮：文字自己画（见 TextPainter）；Appearance 改动即套用（透明底色不取，保留按钮面）。</summary>
    public class SimpleButton : Button
    {
        bool painting, down;

        public SimpleButton()
        {
            // 按钮面与文字用按钮自己的颜色，不随父控件
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.ControlText;
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this, true);
        }

        /// <summary>画的时候对基类（Mono 的 Button）交出空文字，文字由 OnPaint 画。</summary>
        public override string Text { get { return painting ? "" : base.Text; } set { base.Text = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            painting = true;
            try { base.OnPaint(e); } finally { painting = false; }
            Rectangle r = Rectangle.Inflate(ClientRectangle, -3, -1);
            if (down) r.Offset(1, 1);
            TextPainter.Draw(e.Graphics, Text, Font, Enabled ? ForeColor : SystemColors.GrayText, r, Appearance.GetTextAlign(HorzAlignment.Center, VertAlignment.Center), UseMnemonic);
        }

        protected override void OnMouseDown(MouseEventArgs e) { down = e.Button == MouseButtons.Left; base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { down = false; base.OnMouseUp(e); }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public IStyleController StyleController { get; set; }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        DevExpress.XtraEditors.Controls.BorderStyles borderStyle;
        public PanelControl() { Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value == DevExpress.XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        public bool UseDisabledStatePainter { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>带标题的面板：标题画在顶部，子控件排在标题下方。</summary>
    public class GroupControl : PanelControl
    {
        const int CaptionHeight = 20;
        public GroupControl() { base.Padding = new Padding(2, CaptionHeight + 2, 2, 2); }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle cap = new Rectangle(0, 0, Width - 1, CaptionHeight);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, cap);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, Font, cap, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }

    public class SplitGroupPanelCollapsedEventArgs : EventArgs
    {
        public SplitGroupPanelCollapsedEventArgs(bool collapsed) { Collapsed = collapsed; }
        public bool Collapsed { get; }
    }
    public delegate void SplitGroupPanelCollapsedEventHandler(object sender, SplitGroupPanelCollapsedEventArgs e);

    /// <summary>分割容器的一侧面板。</summary>
    public class SplitGroupPanel : Panel
    {
        internal SplitGroupPanel(SplitContainerControl owner) { Owner = owner; }
        internal SplitContainerControl Owner { get; }
        int minSize = 10;
        public int MinSize { get { return minSize; } set { minSize = value; Owner.PerformLayout(); } }
    }

    /// <summary>两块面板 + 可拖动的分隔条；可收起一侧（Collapsed）或只显示一侧（PanelVisibility）。</summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        const int SplitterSize = 6;
        int position = 100;
        bool horizontal = true, collapsed, dragging;
        SplitPanelVisibility panelVisibility;

        public SplitContainerControl()
        {
            Cursor = Cursors.VSplit;
            Panel1 = new SplitGroupPanel(this);
            Panel2 = new SplitGroupPanel(this);
            Controls.Add(Panel1);
            Controls.Add(Panel2);
        }
        public SplitGroupPanel Panel1 { get; }
        public SplitGroupPanel Panel2 { get; }
        public SplitFixedPanel FixedPanel { get; set; } = SplitFixedPanel.Panel1;
        public SplitCollapsePanel CollapsePanel { get; set; }
        public event SplitGroupPanelCollapsedEventHandler SplitGroupPanelCollapsed;

        /// <summary>true：左右排列；false：上下排列。</summary>
        public bool Horizontal
        {
            get { return horizontal; }
            set { horizontal = value; Cursor = value ? Cursors.VSplit : Cursors.HSplit; PerformLayout(); }
        }
        /// <summary>固定面板（FixedPanel 为 Panel2 时是 Panel2，否则 Panel1）的宽/高。</summary>
        public int SplitterPosition
        {
            get { return position; }
            set { position = value; PerformLayout(); }
        }
        public bool Collapsed
        {
            get { return collapsed; }
            set
            {
                if (collapsed == value) return;
                collapsed = value;
                PerformLayout();
                SplitGroupPanelCollapsed?.Invoke(this, new SplitGroupPanelCollapsedEventArgs(value));
            }
        }
        public SplitPanelVisibility PanelVisibility
        {
            get { return panelVisibility; }
            set { panelVisibility = value; PerformLayout(); }
        }
        public void BeginInit() { }
        public void EndInit() { }

        int Extent { get { return horizontal ? ClientSize.Width : ClientSize.Height; } }

        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            bool show1 = panelVisibility != SplitPanelVisibility.Panel2 && !(collapsed && CollapsePanel == SplitCollapsePanel.Panel1);
            bool show2 = panelVisibility != SplitPanelVisibility.Panel1 && !(collapsed && CollapsePanel == SplitCollapsePanel.Panel2);
            Panel1.Visible = show1;
            Panel2.Visible = show2;
            int total = Extent;
            if (!show1 || !show2)
            {
                (show1 ? Panel1 : Panel2).Bounds = ClientRectangle;
                return;
            }
            int size1 = FixedPanel == SplitFixedPanel.Panel2 ? total - SplitterSize - position : position;
            size1 = Math.Max(Panel1.MinSize, Math.Min(size1, total - SplitterSize - Panel2.MinSize));
            size1 = Math.Max(0, Math.Min(size1, total - SplitterSize));
            int start2 = size1 + SplitterSize, size2 = Math.Max(0, total - start2);
            if (horizontal)
            {
                Panel1.Bounds = new Rectangle(0, 0, size1, ClientSize.Height);
                Panel2.Bounds = new Rectangle(start2, 0, size2, ClientSize.Height);
            }
            else
            {
                Panel1.Bounds = new Rectangle(0, 0, ClientSize.Width, size1);
                Panel2.Bounds = new Rectangle(0, start2, ClientSize.Width, size2);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); dragging = e.Button == MouseButtons.Left; }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); dragging = false; }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragging) return;
            int at = horizontal ? e.X : e.Y;
            SplitterPosition = FixedPanel == SplitFixedPanel.Panel2 ? Extent - SplitterSize - at : at;
        }
    }
}
