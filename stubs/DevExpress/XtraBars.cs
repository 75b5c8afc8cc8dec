// Stand-in for the DevExpress WinForms controls of namespace DevExpress.XtraBars, written on System.Windows.Forms:
// bars are shown as ToolStrips inside their BarDockControls, items as ToolStrip items that raise ItemClick.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
    public enum CheckBoxVisibility { None, BeforeText, AfterText }
    public enum ButtonGroupsLayout { Default, Auto, ThreeRows, TwoRows }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        /// <summary>
        /// Only the item is carried here; the DevExpress ItemClickEventArgs also gives the clicked
        /// Link.
        /// </summary>
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    /// <summary>图标设置：Image 即 Glyph。</summary>
    public class BarItemImageOptions
    {
        readonly BarItem owner;
        Image image;
        internal BarItemImageOptions(BarItem owner) { this.owner = owner; }
        public Image Image { get { return image; } set { image = value; owner.Sync(); } }
        public Image LargeImage { get; set; }
    }

    /// <summary>工具栏/菜单项；每个显示出来的 ToolStripItem 都随 Caption/Enabled/Visibility/Glyph 更新。</summary>
    public class BarItem : Component
    {
        internal readonly List<ToolStripItem> Views = new List<ToolStripItem>();
        string caption = "";
        bool enabled = true;
        BarItemVisibility visibility;
        BarManager manager;

        public BarItem() { ImageOptions = new BarItemImageOptions(this); }
        public string Name { get; set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// ImageIndex is only stored, and views take their picture from Glyph alone. In DevExpress
        /// the image at this index in the manager's Images is drawn.
        /// </summary>
        public int ImageIndex { get; set; } = -1;
        public RibbonItemStyles RibbonStyle { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public Guid CategoryGuid { get; set; }
        public BarItemImageOptions ImageOptions { get; }
        public string Caption { get { return caption; } set { caption = value; Sync(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Sync(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Sync(); } }
        public Image Glyph { get { return ImageOptions.Image; } set { ImageOptions.Image = value; } }
        internal BarManager Manager
        {
            get { return manager; }
            set { if (manager != value) { manager = value; if (value != null && !value.Items.Contains(this)) value.Items.Add(this); } }
        }
        public event ItemClickEventHandler ItemClick;

        /// <summary>为一个链接生成显示用的 ToolStripItem。</summary>
        internal ToolStripItem CreateView(BarItemLink link, bool menu)
        {
            ToolStripItem v = NewView(link, menu);
            v.Tag = link;
            Views.Add(v);
            v.Disposed += (s, e) => Views.Remove(v);
            Apply(v);
            return v;
        }

        internal virtual ToolStripItem NewView(BarItemLink link, bool menu)
        {
            ToolStripItem b = menu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            b.Click += (s, e) => OnClick(link);
            return b;
        }

        internal void Sync() { foreach (ToolStripItem v in Views.ToArray()) Apply(v); }

        internal virtual void Apply(ToolStripItem v)
        {
            v.Name = Name;
            if (v.Text != ViewText) v.Text = ViewText;
            v.Enabled = Enabled;
            v.Available = Visibility != BarItemVisibility.Never && Visibility != BarItemVisibility.OnlyInCustomizing;
            v.Image = Glyph;
            bool large = (RibbonStyle & RibbonItemStyles.Large) != 0;
            v.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            v.DisplayStyle = PaintStyle == BarItemPaintStyle.Caption || Glyph == null ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
        }

        internal virtual string ViewText { get { return Caption; } }

        /// <summary>用户点击：触发 ItemClick（参数带被点的项）。</summary>
        internal virtual void OnClick(BarItemLink link)
        {
            // Only the item's own ItemClick is raised here. DevExpress also raises
            // BarManager.ItemClick for every item click.
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Caption = caption; Manager = manager; }
        public bool ActAsDropDown { get; set; }
        public BarButtonStyle ButtonStyle { get; set; }
        public PopupMenu DropDownControl { get; set; }

        internal override void OnClick(BarItemLink link)
        {
            // Here a click anywhere on the button opens the popup under it and raises no
            // ItemClick. In DevExpress, with ButtonStyle DropDown and ActAsDropDown off, only the
            // arrow opens the popup and a click on the button part raises ItemClick.
            if (DropDownControl != null && (ActAsDropDown || ButtonStyle == BarButtonStyle.DropDown))
            {
                ToolStripItem v = Views.Find(x => x.Tag == link);
                if (v != null && v.Owner != null)
                {
                    DropDownControl.ShowPopup(v.Owner.PointToScreen(new Point(v.Bounds.Left, v.Bounds.Bottom)));
                    return;
                }
            }
            base.OnClick(link);
        }
    }

    /// <summary>可勾选项：点击切换 Checked，触发 CheckedChanged 与 ItemClick。</summary>
    public class BarCheckItem : BarItem
    {
        bool check;
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
        public bool BindableChecked { get { return Checked; } set { Checked = value; } }
        public bool Checked
        {
            get { return check; }
            set
            {
                if (check == value) return;
                check = value;
                Sync();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
            }
        }
        public event ItemClickEventHandler CheckedChanged;

        internal override void Apply(ToolStripItem v)
        {
            base.Apply(v);
            if (v is ToolStripButton b) b.Checked = Checked;
            if (v is ToolStripMenuItem m) m.Checked = Checked;
        }

        internal override void OnClick(BarItemLink link)
        {
            Checked = !Checked;
            base.OnClick(link);
        }
    }

    public class BarToggleSwitchItem : BarCheckItem
    {
    }

    /// <summary>文字项（不可点）。</summary>
    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem NewView(BarItemLink link, bool menu) { return new ToolStripLabel(); }
    }

    public class BarHeaderItem : BarStaticItem
    {
    }

    public class BarButtonGroup : BarItem
    {
    }

    /// <summary>编辑项：以就地 TextEdit 显示 EditValue（文本类 Edit 的事件由它发出）；用户输入时更新 EditValue 并触发 EditValueChanged。</summary>
    public class BarEditItem : BarItem
    {
        object editValue;
        bool applying;
        public RepositoryItem Edit { get; set; }
        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                Sync();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public event EventHandler EditValueChanged;

        internal override ToolStripItem NewView(BarItemLink link, bool menu)
        {
            // Every edit item is shown as a text box, and only a RepositoryItemTextEdit passes on
            // its properties. DevExpress shows the editor that the Edit repository item defines,
            // such as a combo box or a spin edit.
            DevExpress.XtraEditors.TextEdit t = new DevExpress.XtraEditors.TextEdit();
            if (Edit is RepositoryItemTextEdit p) t.UseProperties(p);
            t.EditValueChanged += (s, e) => { if (!applying) EditValue = t.EditValue; };
            // Mono 的工具条按文字量出文本框宽度（空时为 0），故定宽
            return new ToolStripControlHost(t) { AutoSize = false, Size = new Size(100, 20) };
        }

        internal override string ViewText { get { return Convert.ToString(EditValue); } }

        internal override void Apply(ToolStripItem v)
        {
            applying = true;
            base.Apply(v);
            applying = false;
            v.ToolTipText = Caption;
        }
    }

    /// <summary>一个项在某个工具栏/分组/菜单里的显示位置。</summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        readonly Action changed;
        internal BarItemLinkCollection(Action changed) { this.changed = changed; }
        public BarItemLink Add(BarItem item) { return Add(item, false); }
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            BarItemLink link = new BarItemLink(item, beginGroup);
            Add(link);
            return link;
        }
        public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
        protected override void InsertItem(int index, BarItemLink item) { base.InsertItem(index, item); changed?.Invoke(); }

        /// <summary>把各链接的项生成为 ToolStripItem 放进 items。</summary>
        internal void Fill(ToolStripItemCollection items, bool menu)
        {
            foreach (BarItemLink link in this)
            {
                if (link.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(link.Item.CreateView(link, menu));
            }
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class LinksInfo : Collection<LinkPersistInfo>
    {
        readonly Bar bar;
        internal LinksInfo(Bar bar) { this.bar = bar; }
        public void AddRange(LinkPersistInfo[] infos) { foreach (LinkPersistInfo i in infos) Add(i); }
        protected override void InsertItem(int index, LinkPersistInfo item) { base.InsertItem(index, item); bar.ItemLinks.Add(item.Item, item.BeginGroup); }
    }

    public class BarOptions
    {
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
    }

    public class BarAppearance
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
    }

    /// <summary>工具栏：停靠在 BarManager 的 BarDockControl 中显示为一个 ToolStrip。</summary>
    public class Bar : Component
    {
        bool visible = true;
        public Bar() { ItemLinks = new BarItemLinkCollection(() => Manager?.UpdateBars()); LinksPersistInfo = new LinksInfo(this); }
        internal BarManager Manager { get; set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public BarOptions OptionsBar { get; } = new BarOptions();
        public BarAppearance BarAppearance { get; } = new BarAppearance();
        public LinksInfo LinksPersistInfo { get; }
        internal BarItemLinkCollection ItemLinks { get; }
        public bool Visible { get { return visible; } set { visible = value; Manager?.UpdateBars(); } }
    }

    public class Bars : Collection<Bar>
    {
        readonly BarManager manager;
        internal Bars(BarManager manager) { this.manager = manager; }
        public void AddRange(Bar[] bars) { foreach (Bar b in bars) Add(b); }
        protected override void InsertItem(int index, Bar item) { base.InsertItem(index, item); item.Manager = manager; manager.UpdateBars(); }
        protected override void ClearItems() { base.ClearItems(); manager.UpdateBars(); }
    }

    public class BarItems : Collection<BarItem>
    {
        readonly BarManager manager;
        internal BarItems(BarManager manager) { this.manager = manager; }
        public void AddRange(BarItem[] items) { foreach (BarItem i in items) Add(i); }
        protected override void InsertItem(int index, BarItem item) { base.InsertItem(index, item); item.Manager = manager; }
    }

    public class BarDockControls : Collection<BarDockControl>
    {
        readonly BarManager manager;
        internal BarDockControls(BarManager manager) { this.manager = manager; }
        protected override void InsertItem(int index, BarDockControl item)
        {
            base.InsertItem(index, item);
            item.Manager = manager;
            // 设计器按 上、下、左、右 的顺序加入停靠控件
            if (item.Dock == DockStyle.None && index < 4) item.Dock = new[] { DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right }[index];
            manager.UpdateBars();
        }
    }

    /// <summary>管理工具栏、项与停靠控件；EndInit 后（及每次变动时）把各工具栏重建到停靠控件里。</summary>
    public class BarManager : Component, ISupportInitialize
    {
        bool initializing;
        public BarManager() { Bars = new Bars(this); Items = CreateItems(); DockControls = new BarDockControls(this); }
        internal virtual BarItems CreateItems() { return new BarItems(this); }
        public Bars Bars { get; }
        public BarItems Items { get; }
        public BarDockControls DockControls { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public Control Form { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        /// <summary>
        /// These Allow settings and the Bar options are only stored: no customization menu,
        /// dragging or floating exists here, unlike DevExpress, where they switch those features.
        /// </summary>
        public bool AllowCustomization { get; set; } = true;
        public bool AllowMoveBarOnToolbar { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;

        public int GetNewItemId() { return MaxItemId++; }

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; UpdateBars(); }

        /// <summary>
        /// 按各工具栏重建停靠区里的 ToolStrip。停靠区有了句柄（窗体在界面线程上显示）才建：程序在后台线程上
        /// 构造列表窗体，而 Mono 的文字测量（ToolStrip 排项时）不能与界面线程同时进行。
        /// </summary>
        internal bool Built;
        internal void UpdateBars()
        {
            if (initializing) return;
            bool shown = false;
            foreach (BarDockControl d in DockControls) shown |= d.IsHandleCreated;
            if (!shown) return;
            Built = true;
            foreach (BarDockControl dc in DockControls) dc.Clear();
            // Bars are placed in the order of the Bars collection, and DockRow and DockCol are not
            // read. None and Standalone bars go to the top dock. DevExpress orders docked bars by
            // row and column, and gives standalone bars their own dock control.
            foreach (Bar bar in Bars)
            {
                if (!bar.Visible) continue;
                DockStyle want = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left
                    : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
                BarDockControl dc = null;
                foreach (BarDockControl d in DockControls) if (d.Dock == want) { dc = d; break; }
                if (dc == null) continue;
                dc.AddBar(bar);
            }
        }
    }

    /// <summary>工具栏停靠区：放各工具栏的 ToolStrip，高度随之变化。</summary>
    public class BarDockControl : Control
    {
        public BarDockControl() { Size = Size.Empty; }
        public BarManager Manager { get; set; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Manager != null && !Manager.Built) Manager.UpdateBars();
        }

        internal void Clear()
        {
            while (Controls.Count > 0) { Control c = Controls[0]; Controls.Remove(c); c.Dispose(); }
            Size = Size.Empty;
        }

        internal void AddBar(Bar bar)
        {
            bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
            ToolStrip ts = new ToolStrip();
            ts.Name = bar.BarName;
            ts.GripStyle = ToolStripGripStyle.Hidden;
            ts.Dock = vertical ? DockStyle.Left : DockStyle.Top;
            if (vertical) ts.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            if (bar.OptionsBar.MultiLine) ts.LayoutStyle = ToolStripLayoutStyle.Flow;
            if (bar.BarAppearance.Normal.Options.UseBackColor) ts.BackColor = bar.BarAppearance.Normal.BackColor;
            bar.ItemLinks.Fill(ts.Items, false);
            Controls.Add(ts);
            // 多行工具条折行后变高：停靠区随之变化
            ts.SizeChanged += (s, e) => FitBars();
            FitBars();
        }

        void FitBars()
        {
            int extent = 0;
            foreach (Control c in Controls) extent += Dock == DockStyle.Left || Dock == DockStyle.Right ? c.Width : c.Height;
            if (Dock == DockStyle.Left || Dock == DockStyle.Right) Width = extent; else Height = extent;
        }
    }

    /// <summary>弹出菜单：ShowPopup 时按 ItemLinks 生成 ContextMenuStrip 显示。</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        ContextMenuStrip menu;
        public PopupMenu(IContainer container) { container?.Add(this); ItemLinks = new BarItemLinkCollection(null); }
        public string Name { get; set; }
        public RibbonControl Ribbon { get; set; }
        public BarItemLinkCollection ItemLinks { get; }

        public void ShowPopup(Point screenPoint)
        {
            menu?.Dispose();
            menu = new ContextMenuStrip();
            ItemLinks.Fill(menu.Items, true);
            menu.Show(screenPoint);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
