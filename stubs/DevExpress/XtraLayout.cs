// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraLayout, DevExpress.XtraLayout.Utils and
// DevExpress.XtraDataLayout, written on System.Windows.Forms. LayoutControl places the controls of its items itself:
// table groups by their row/column definitions, other groups by the items' designed Location/Size.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutMode { Regular, Flow, Table }
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    /// <summary>内边距，参数顺序为 左、右、上、下。</summary>
    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        internal Rectangle Deflate(Rectangle r)
        {
            return new Rectangle(r.X + Left, r.Y + Top, Math.Max(0, r.Width - Left - Right), Math.Max(0, r.Height - Top - Bottom));
        }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }
    public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize, AutoSizeInGroups }
    public enum ItemDragDropMode { Default, Allow, Disabled, Forbid }

    public class ColumnDefinition
    {
        public SizeType SizeType { get; set; } = SizeType.Percent;
        public double Width { get; set; } = 100;
    }

    public class RowDefinition
    {
        public SizeType SizeType { get; set; } = SizeType.Percent;
        public double Height { get; set; } = 100;
    }

    public class OptionsTableLayoutGroup
    {
        public List<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
    }

    public class OptionsTableLayoutItem
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; } = 1;
        public int ColumnSpan { get; set; } = 1;
    }

    /// <summary>布局项基类：位置、大小、文字与可见性。</summary>
    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        LayoutVisibility visibility;
        internal LayoutControl Owner;
        public string Name { get; set; }
        public virtual string Text { get; set; }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Utils.Padding Padding { get; set; } = new Utils.Padding(2);
        public Utils.Padding Spacing { get; set; }
        public bool AllowHotTrack { get; set; }
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
        public OptionsTableLayoutItem OptionsTableLayoutItem { get; } = new OptionsTableLayoutItem();
        public LayoutVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; OnVisibilityChanged(); Owner?.PerformLayout(); }
        }
        internal bool IsVisible { get { return visibility != LayoutVisibility.Never && visibility != LayoutVisibility.OnlyInCustomization; } }
        internal virtual void OnVisibilityChanged() { }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public EmptySpaceItem() { TextVisible = false; }
    }

    public class SimpleSeparator : BaseLayoutItem
    {
        public SimpleSeparator() { TextVisible = false; }
    }

    /// <summary>承载一个控件的布局项；文字显示为控件左侧的标签。</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        Control control;
        internal Label Label;
        public Control Control
        {
            get { return control; }
            set { control = value; OnVisibilityChanged(); }
        }
        public ContentAlignment ControlAlignment { get; set; } = ContentAlignment.TopLeft;
        public bool TrimClientAreaToControl { get; set; } = true;
        /// <summary>
        /// LayoutControl below never reads MinSize or SizeConstraintsType, so no size limit is
        /// kept. DevExpress holds an item to its minimum size when its constraints are set to
        /// Custom.
        /// </summary>
        public Size MinSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }
        public int TextToControlDistance { get; set; } = 5;
        public bool Enabled
        {
            get { return control == null || control.Enabled; }
            set { if (control != null) control.Enabled = value; if (Label != null) Label.Enabled = value; }
        }
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; if (Label != null) Label.Text = value; }
        }
        internal override void OnVisibilityChanged()
        {
            if (control != null) control.Visible = IsVisible;
            if (Label != null) Label.Visible = IsVisible && TextVisible;
        }
    }

    public class OptionsItemText
    {
        public int TextToControlDistance { get; set; } = 5;
    }

    /// <summary>布局组：按表格（LayoutMode.Table）或按各项设计位置排布 Items。</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup() { Padding = new Utils.Padding(0); }
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
        public LayoutMode LayoutMode { get; set; }
        public OptionsTableLayoutGroup OptionsTableLayoutGroup { get; } = new OptionsTableLayoutGroup();
        public OptionsItemText OptionsItemText { get; } = new OptionsItemText();
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public AppearanceObject AppearanceGroup { get; } = new AppearanceObject();
        public int BestFitWeight { get; set; }
        public Utils.Padding CaptionImagePadding { get; set; }
        internal override void OnVisibilityChanged()
        {
            foreach (BaseLayoutItem item in Items) if (item.Visibility == LayoutVisibility.Always) ShowItem(item, IsVisible);
        }
        static void ShowItem(BaseLayoutItem item, bool show)
        {
            if (item is LayoutControlItem ci) { if (ci.Control != null) ci.Control.Visible = show; if (ci.Label != null) ci.Label.Visible = show && ci.TextVisible; }
            else if (item is LayoutControlGroup g) foreach (BaseLayoutItem sub in g.Items) if (sub.IsVisible) ShowItem(sub, show);
        }
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutControlOptionsView
    {
        public bool UseDefaultDragAndDropRendering { get; set; }
    }

    public class OptionsPrintControl
    {
        public AppearanceObject AppearanceGroupCaption { get; } = new AppearanceObject();
    }

    /// <summary>布局控件：其 Root 组里各项的控件由它摆放。</summary>
    public class LayoutControl : ScrollableControl, ISupportInitialize, IStyleController
    {
        const int CaptionHeight = 20;
        LayoutControlGroup root;
        int updateCount;
        readonly List<KeyValuePair<Rectangle, string>> groupFrames = new List<KeyValuePair<Rectangle, string>>();

        public LayoutControl() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true); }
        public LayoutControlGroup Root
        {
            get { return root ?? (root = new LayoutControlGroup { LayoutMode = LayoutMode.Regular, GroupBordersVisible = false, TextVisible = false }); }
            set { root = value; PerformLayout(); }
        }
        /// <summary>
        /// LayoutControl has no runtime customization here: there is no customization form and no
        /// dragging of items, unlike DevExpress, where users can rearrange the layout at run time.
        /// </summary>
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public LayoutControlOptionsView OptionsView { get; } = new LayoutControlOptionsView();
        public OptionsPrintControl OptionsPrint { get; } = new OptionsPrintControl();
        public void BeginInit() { }
        public void EndInit() { PerformLayout(); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (updateCount > 0) updateCount--; PerformLayout(); }

        /// <summary>把控件作为新项加到 Root 组（普通组时排在已有项下方）。</summary>
        public LayoutControlItem AddItem(string text, Control control)
        {
            int bottom = 0;
            foreach (BaseLayoutItem it in Root.Items) bottom = Math.Max(bottom, it.Location.Y + it.Size.Height);
            LayoutControlItem item = new LayoutControlItem { Text = text, Name = control.Name, Control = control };
            item.Location = new Point(0, bottom);
            item.Size = new Size(Math.Max(Root.Size.Width, control.Width), control.Height + 4);
            if (!Controls.Contains(control)) Controls.Add(control);
            Root.Items.Add(item);
            PerformLayout();
            return item;
        }

        public Control GetControlByName(string name)
        {
            foreach (Control c in Controls) if (c.Name == name) return c;
            return null;
        }

        public LayoutControlItem GetItemByControl(Control control) { return FindItem(Root, control); }

        static LayoutControlItem FindItem(LayoutControlGroup group, Control control)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                if (item is LayoutControlItem ci && ci.Control == control) return ci;
                if (item is LayoutControlGroup g) { LayoutControlItem found = FindItem(g, control); if (found != null) return found; }
            }
            return null;
        }

        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        /// <summary>有了句柄（在界面线程上显示时）才排：程序在后台线程上构造窗体，Mono 的文字测量不能与界面线程同时进行。</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (updateCount > 0 || root == null || !IsHandleCreated) return;
            groupFrames.Clear();
            Rectangle r = DisplayRectangle;
            LayoutGroup(root, root.Padding.Deflate(r), true);
            Invalidate();
        }

        void LayoutGroup(LayoutControlGroup group, Rectangle rect, bool isRoot)
        {
            group.Owner = this;
            if (!isRoot && group.GroupBordersVisible)
            {
                groupFrames.Add(new KeyValuePair<Rectangle, string>(rect, group.TextVisible ? group.Text : null));
                rect = new Rectangle(rect.X + 2, rect.Y + (group.TextVisible ? CaptionHeight : 2), Math.Max(0, rect.Width - 4), Math.Max(0, rect.Height - (group.TextVisible ? CaptionHeight : 2) - 2));
            }
            // Flow groups are laid out like regular ones here, by their designed positions,
            // whereas DevExpress wraps the items of a Flow group from left to right. A table group
            // with no column definitions also falls back to regular layout.
            if (group.LayoutMode == LayoutMode.Table && group.OptionsTableLayoutGroup.ColumnDefinitions.Count > 0)
                LayoutTable(group, rect);
            else
                LayoutRegular(group, rect);
        }

        // 普通组：按设计位置摆放，横向按组的设计宽度等比伸缩，贴底的项拉伸到底。
        void LayoutRegular(LayoutControlGroup group, Rectangle rect)
        {
            Size design = group.Size;
            int designW = 0, designH = 0;
            foreach (BaseLayoutItem it in group.Items) { designW = Math.Max(designW, it.Location.X + it.Size.Width); designH = Math.Max(designH, it.Location.Y + it.Size.Height); }
            if (design.Width > 0) designW = Math.Max(designW, design.Width);
            if (design.Height > 0) designH = Math.Max(designH, design.Height);
            foreach (BaseLayoutItem item in group.Items)
            {
                int x = designW > 0 ? rect.X + item.Location.X * rect.Width / designW : rect.X;
                int right = designW > 0 ? rect.X + (item.Location.X + item.Size.Width) * rect.Width / designW : rect.Right;
                int y = rect.Y + item.Location.Y;
                int bottom = item.Location.Y + item.Size.Height >= designH && designH > 0 ? Math.Max(rect.Bottom, y + item.Size.Height) : y + item.Size.Height;
                PlaceItem(item, new Rectangle(x, y, right - x, bottom - y));
            }
        }

        // 表格组：Absolute 取定值，AutoSize 取项的首选尺寸，Percent 按比例分剩余空间。
        void LayoutTable(LayoutControlGroup group, Rectangle rect)
        {
            List<ColumnDefinition> cols = group.OptionsTableLayoutGroup.ColumnDefinitions;
            List<RowDefinition> rows = group.OptionsTableLayoutGroup.RowDefinitions;
            int[] widths = new int[cols.Count], heights = new int[Math.Max(1, rows.Count)];
            SizeType[] colTypes = cols.ConvertAll(c => c.SizeType).ToArray();
            double[] colValues = cols.ConvertAll(c => c.Width).ToArray();
            SizeType[] rowTypes = rows.Count == 0 ? new[] { SizeType.Percent } : rows.ConvertAll(d => d.SizeType).ToArray();
            double[] rowValues = rows.Count == 0 ? new[] { 100.0 } : rows.ConvertAll(d => d.Height).ToArray();
            foreach (BaseLayoutItem item in group.Items)
            {
                if (!item.IsVisible) continue;
                Size pref = PreferredSize(item);
                OptionsTableLayoutItem t = item.OptionsTableLayoutItem;
                if (t.ColumnSpan <= 1 && t.ColumnIndex < widths.Length && colTypes[t.ColumnIndex] == SizeType.AutoSize) widths[t.ColumnIndex] = Math.Max(widths[t.ColumnIndex], pref.Width);
                if (t.RowSpan <= 1 && t.RowIndex < heights.Length && rowTypes[t.RowIndex] == SizeType.AutoSize) heights[t.RowIndex] = Math.Max(heights[t.RowIndex], pref.Height);
            }
            Distribute(widths, colTypes, colValues, rect.Width);
            Distribute(heights, rowTypes, rowValues, rect.Height);
            foreach (BaseLayoutItem item in group.Items)
            {
                OptionsTableLayoutItem t = item.OptionsTableLayoutItem;
                int x = rect.X, y = rect.Y, w = 0, h = 0;
                for (int i = 0; i < widths.Length; i++) { if (i < t.ColumnIndex) x += widths[i]; else if (i < t.ColumnIndex + Math.Max(1, t.ColumnSpan)) w += widths[i]; }
                for (int i = 0; i < heights.Length; i++) { if (i < t.RowIndex) y += heights[i]; else if (i < t.RowIndex + Math.Max(1, t.RowSpan)) h += heights[i]; }
                PlaceItem(item, new Rectangle(x, y, w, h));
            }
        }

        static void Distribute(int[] sizes, SizeType[] types, double[] values, int total)
        {
            double percent = 0;
            int used = 0;
            for (int i = 0; i < sizes.Length; i++)
            {
                if (types[i] == SizeType.Absolute) sizes[i] = (int)values[i];
                if (types[i] == SizeType.Percent) percent += values[i]; else used += sizes[i];
            }
            int rest = Math.Max(0, total - used);
            for (int i = 0; i < sizes.Length; i++)
                if (types[i] == SizeType.Percent) sizes[i] = percent > 0 ? (int)(rest * values[i] / percent) : 0;
        }

        Size PreferredSize(BaseLayoutItem item)
        {
            Size s = item.Size;
            if (item is LayoutControlItem ci && ci.Control != null)
            {
                int text = ci.TextVisible && !string.IsNullOrEmpty(ci.Text) ? TextWidth(ci) + ci.TextToControlDistance : 0;
                s = new Size(ci.Control.Width + text + ci.Padding.Left + ci.Padding.Right, ci.Control.Height + ci.Padding.Top + ci.Padding.Bottom);
            }
            return s;
        }

        /// <summary>
        /// Each item's text width is its own TextSize or its measured text, and TextAlignMode is
        /// never read, so labels in one group don't share a width. By default, DevExpress aligns
        /// the text widths of the items in a group.
        /// </summary>
        int TextWidth(LayoutControlItem item)
        {
            return item.TextSize.Width > 0 ? item.TextSize.Width : TextRenderer.MeasureText(item.Text, Font).Width;
        }

        void PlaceItem(BaseLayoutItem item, Rectangle rect)
        {
            item.Owner = this;
            if (item is LayoutControlGroup group)
            {
                if (group.IsVisible) LayoutGroup(group, group.Padding.Deflate(rect), false);
                return;
            }
            LayoutControlItem ci = item as LayoutControlItem;
            if (ci == null || ci.Control == null || ci.Control.IsDisposed || ci.Control.Disposing) return;
            bool visible = ci.IsVisible;
            if (!Controls.Contains(ci.Control)) Controls.Add(ci.Control);
            ci.Control.Visible = visible;
            bool showText = visible && ci.TextVisible && !string.IsNullOrEmpty(ci.Text);
            if (showText && ci.Label == null)
            {
                ci.Label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Text = ci.Text, Enabled = ci.Control.Enabled };
                if (ci.AppearanceItemCaption.Options.UseFont || ci.AppearanceItemCaption.FontStyleDelta != FontStyle.Regular) ci.Label.Font = ci.AppearanceItemCaption.Font;
                Controls.Add(ci.Label);
            }
            if (ci.Label != null) ci.Label.Visible = showText;
            if (!visible) return;
            Rectangle r = ci.Padding.Deflate(rect);
            if (showText)
            {
                int tw = Math.Min(TextWidth(ci), r.Width);
                ci.Label.Bounds = new Rectangle(r.X, r.Y, tw, Math.Min(r.Height, Math.Max(ci.Control.Height, Font.Height + 4)));
                r = new Rectangle(r.X + tw + ci.TextToControlDistance, r.Y, Math.Max(0, r.Width - tw - ci.TextToControlDistance), r.Height);
            }
            if (ci.TrimClientAreaToControl)
            {
                ci.Control.Bounds = r;
                return;
            }
            Size s = new Size(Math.Min(ci.Control.Width, r.Width), Math.Min(ci.Control.Height, r.Height));
            int x = r.X, y = r.Y, a = (int)ci.ControlAlignment;
            if ((a & 0x222) != 0) x += (r.Width - s.Width) / 2; else if ((a & 0x444) != 0) x = r.Right - s.Width;
            if ((a & 0x070) != 0) y += (r.Height - s.Height) / 2; else if ((a & 0x700) != 0) y = r.Bottom - s.Height;
            ci.Control.Bounds = new Rectangle(new Point(x, y), s);
        }

        /// <summary>
        /// Group frames are drawn as a plain one-pixel rectangle, with the caption in the control's
        /// own font. DevExpress instead paints group borders and captions from its skins and
        /// look-and-feel settings.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (KeyValuePair<Rectangle, string> f in groupFrames)
            {
                Rectangle r = f.Key;
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                if (f.Value != null)
                    TextRenderer.DrawText(e.Graphics, f.Value, Font, new Rectangle(r.X + 4, r.Y, r.Width - 8, CaptionHeight), ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }
    }
}

namespace DevExpress.XtraDataLayout
{
    /// <summary>
    /// This class adds nothing to LayoutControl here. It has no DataSource and builds no items from
    /// fields, unlike DevExpress, whose DataLayoutControl binds to a data source and can generate
    /// an item for each field.
    /// </summary>
    public class DataLayoutControl : DevExpress.XtraLayout.LayoutControl
    {
    }
}
