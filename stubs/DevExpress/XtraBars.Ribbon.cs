// Stand-in for the DevExpress WinForms controls of namespace DevExpress.XtraBars.Ribbon, written on System.Windows.Forms:
// the ribbon shows its page headers and the selected page's groups as ToolStrips whose buttons raise ItemClick.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    [Flags] public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, MacOffice, OfficeUniversal, TabletOffice, Office2019, Standard }
    public enum RibbonQuickAccessToolbarLocation { Default, Above, Below, Hidden }
    public enum ShowPageHeadersMode { Default, Show, ShowOnMultiplePages, Hide }
    public enum RibbonPageGroupItemsLayout { Default, OneRow, TwoRows, ThreeRows }
    public enum ReduceOperationBehavior { Default, Single, UntilAvailable, AllowCollapse }
    public enum ReduceOperationType { ButtonGroups, CollapseGroup, Gallery, LargeButtons, SmallButtonsWithText }

    public class ReduceOperation
    {
        public ReduceOperationBehavior Behavior { get; set; }
        public RibbonPageGroup Group { get; set; }
        public int ItemLinkIndex { get; set; }
        public int ItemLinksCount { get; set; }
        public ReduceOperationType Operation { get; set; }
    }

    /// <summary>Ribbon 的项集合：CreateButton 新建按钮并加入集合。</summary>
    public class RibbonBarItems : BarItems
    {
        internal RibbonBarItems(BarManager manager) : base(manager) { }
        public BarButtonItem CreateButton(string caption)
        {
            BarButtonItem item = new BarButtonItem();
            item.Caption = caption;
            Add(item);
            return item;
        }
    }

    public class RibbonBarManager : BarManager
    {
        internal override BarItems CreateItems() { return new RibbonBarItems(this); }
    }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; } = true;
    }

    public class RibbonPageGroupImageOptions
    {
        public int ImageIndex { get; set; } = -1;
    }

    /// <summary>页上的一组按钮。</summary>
    public class RibbonPageGroup : Component
    {
        bool visible = true;
        public RibbonPageGroup() { ItemLinks = new BarItemLinkCollection(() => Page?.Ribbon?.Rebuild()); }
        public string Name { get; set; }
        public string Text { get; set; }
        public RibbonPageGroupItemsLayout ItemsLayout { get; set; }
        public RibbonPageGroupImageOptions ImageOptions { get; } = new RibbonPageGroupImageOptions();
        public BarItemLinkCollection ItemLinks { get; }
        public RibbonPage Page { get; internal set; }
        public bool Visible { get { return visible; } set { visible = value; Page?.Ribbon?.Rebuild(); } }
    }

    public class RibbonPageGroupCollection : Collection<RibbonPageGroup>
    {
        readonly RibbonPage page;
        internal RibbonPageGroupCollection(RibbonPage page) { this.page = page; }
        public void AddRange(RibbonPageGroup[] groups) { foreach (RibbonPageGroup g in groups) Add(g); }
        protected override void InsertItem(int index, RibbonPageGroup item) { base.InsertItem(index, item); item.Page = page; page.Ribbon?.Rebuild(); }
    }

    /// <summary>Ribbon 的一页。</summary>
    public class RibbonPage : Component
    {
        public RibbonPage() { Groups = new RibbonPageGroupCollection(this); }
        public string Name { get; set; }
        public string Text { get; set; }
        public RibbonPageGroupCollection Groups { get; }
        /// <summary>
        /// Stored only and never applied. DevExpress uses these operations to shrink the page's
        /// groups when the ribbon gets too narrow.
        /// </summary>
        public Collection<ReduceOperation> ReduceOperations { get; } = new Collection<ReduceOperation>();
        public RibbonControl Ribbon { get; internal set; }
    }

    public class RibbonPageCollection : Collection<RibbonPage>
    {
        readonly RibbonControl ribbon;
        internal RibbonPageCollection(RibbonControl ribbon) { this.ribbon = ribbon; }
        public void AddRange(RibbonPage[] pages) { foreach (RibbonPage p in pages) Add(p); }
        /// <summary>
        /// Only insertion and ClearItems trigger Rebuild here. Removing a single page or group
        /// leaves the ToolStrips unchanged until the next rebuild, whereas DevExpress updates the
        /// ribbon on removal.
        /// </summary>
        protected override void InsertItem(int index, RibbonPage item) { base.InsertItem(index, item); item.Ribbon = ribbon; ribbon.Rebuild(); }
        protected override void ClearItems() { base.ClearItems(); ribbon.Rebuild(); }
    }

    /// <summary>
    /// Ribbon：上方一条页标题（多页且未隐藏时），下方一条显示当前页各组按钮的 ToolStrip；
    /// 高度随内容变化。
    /// </summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly ToolStrip header = new ToolStrip();
        readonly ToolStrip body = new ToolStrip();
        bool initializing;
        RibbonPage selectedPage;

        public RibbonControl()
        {
            Manager = new RibbonBarManager();
            Pages = new RibbonPageCollection(this);
            ExpandCollapseItem.Visibility = BarItemVisibility.Never;
            header.GripStyle = body.GripStyle = ToolStripGripStyle.Hidden;
            header.Dock = body.Dock = DockStyle.Top;
            Controls.Add(body);
            Controls.Add(header);
            Dock = DockStyle.Top;
            Rebuild();
        }

        public RibbonBarManager Manager { get; }
        public RibbonBarItems Items { get { return (RibbonBarItems)Manager.Items; } }
        public RibbonPageCollection Pages { get; }
        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get { return Manager.RepositoryItems; } }
        public int MaxItemId { get { return Manager.MaxItemId; } set { Manager.MaxItemId = value; } }
        public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }
        /// <summary>
        /// This and the following style and visibility settings are only stored; nothing in this
        /// stub reads them. In DevExpress they change how the ribbon is painted and which buttons
        /// it shows.
        /// </summary>
        public RibbonControlStyle RibbonStyle { get; set; }
        public DefaultBoolean DrawGroupsBorderMode { get; set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public DefaultBoolean ShowExpandCollapseButton { get; set; }
        public DefaultBoolean ShowDisplayOptionsMenuButton { get; set; }
        public bool ShowCategoryInCaption { get; set; } = true;
        public bool ShowToolbarCustomizeItem { get; set; } = true;
        /// <summary>
        /// Only stored here. DevExpress saves the ribbon layout to this XML path and restores it
        /// from there automatically.
        /// </summary>
        public string AutoSaveLayoutToXmlPath { get; set; }
        public ButtonGroupsLayout ButtonGroupsLayout { get; set; }

        ShowPageHeadersMode showPageHeadersMode;
        public ShowPageHeadersMode ShowPageHeadersMode { get { return showPageHeadersMode; } set { showPageHeadersMode = value; Rebuild(); } }

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; Rebuild(); }

        /// <summary>按当前的页、组、项重建两条 ToolStrip。</summary>
        internal void Rebuild()
        {
            if (initializing || Pages == null) return;
            Clear(header);
            Clear(body);
            RibbonPage page = selectedPage != null && Pages.Contains(selectedPage) ? selectedPage : Pages.Count > 0 ? Pages[0] : null;
            foreach (RibbonPage p in Pages)
            {
                RibbonPage target = p;
                ToolStripButton b = new ToolStripButton(p.Text);
                b.Checked = p == page;
                b.Click += (s, e) => { selectedPage = target; BeginInvoke((Action)Rebuild); };
                header.Items.Add(b);
            }
            bool showHeader = ShowPageHeadersMode != ShowPageHeadersMode.Hide && (Pages.Count > 1 || ShowPageHeadersMode == ShowPageHeadersMode.Show);
            header.Visible = showHeader;
            if (page != null)
                foreach (RibbonPageGroup g in page.Groups)
                {
                    if (!g.Visible) continue;
                    if (body.Items.Count > 0) body.Items.Add(new ToolStripSeparator());
                    g.ItemLinks.Fill(body.Items, false);
                }
            Height = (showHeader ? header.PreferredSize.Height : 0) + body.PreferredSize.Height;
        }

        static void Clear(ToolStrip ts)
        {
            ToolStripItem[] old = new ToolStripItem[ts.Items.Count];
            ts.Items.CopyTo(old, 0);
            ts.Items.Clear();
            foreach (ToolStripItem i in old) i.Dispose();
        }
    }
}
