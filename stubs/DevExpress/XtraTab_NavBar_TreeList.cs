// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraTab (+ViewInfo), DevExpress.XtraNavBar (+ViewInfo)
// and DevExpress.XtraTreeList (+Columns, Nodes), written on System.Windows.Forms: a TabControl, a stacked panel of group
// headers and link labels, and a TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTab
{
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InActiveTabPageHeaderAndOnMouseHover, InAllTabPageHeaders, InAllTabPagesAndTabControlHeader, InTabControlHeader }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage page) { Page = page; }
        public XtraTabPage Page { get; }
    }

    /// <summary>标签页；PageVisible=false 时不显示标签，但仍在 TabPages 中（序号不变）。</summary>
    public class XtraTabPage : TabPage
    {
        bool pageVisible = true;
        internal XtraTabControl Owner;
        public DefaultBoolean ShowCloseButton { get; set; }
        public bool PageVisible { get { return pageVisible; } set { pageVisible = value; Owner?.SyncTabs(); } }

        // 与 XtraTabControl 一样，页在显示时才取页面区域的大小：未显示的页不随标签控件改变大小，
        // 显示时按最后给的大小排版（页里的控件因此在可见时收到 Resize）。
        Rectangle? pendingBounds;

        // 未放进标签控件、或还没取到页面区域大小的页（默认 200x100）不排版其中停靠的窗体，取到后再排版
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (Parent == null || pendingBounds.HasValue) return;
            if (Parent is TabControl t && Visible && Bounds != t.DisplayRectangle) { Bounds = t.DisplayRectangle; return; }
            base.OnLayout(levent);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (Parent != null && !Visible) { pendingBounds = new Rectangle(x, y, width, height); return; }
            pendingBounds = null;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible && pendingBounds.HasValue)
            {
                Rectangle r = pendingBounds.Value;
                pendingBounds = null;
                base.SetBoundsCore(r.X, r.Y, r.Width, r.Height, BoundsSpecified.All);
            }
            base.OnVisibleChanged(e);
        }
    }

    public class XtraTabPageCollection : Collection<XtraTabPage>
    {
        readonly XtraTabControl owner;
        internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
        public void AddRange(XtraTabPage[] pages) { foreach (XtraTabPage p in pages) Add(p); }
        protected override void InsertItem(int index, XtraTabPage item) { base.InsertItem(index, item); item.Owner = owner; owner.SyncTabs(); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); owner.SyncTabs(); }
        protected override void ClearItems() { foreach (XtraTabPage p in this) p.Owner = null; base.ClearItems(); owner.SyncTabs(); }
    }

    /// <summary>
    /// 标签控件：内部一个 TabControl 只放可见页；选中页变化时触发 SelectedPageChanged；
    /// 显示关闭按钮时，右上角的“x”对当前页触发 CloseButtonClick（参数为 ClosePageButtonEventArgs）。
    /// </summary>
    public class XtraTabControl : Control, ISupportInitialize
    {
        readonly TabControl tabs = new TabControl();
        readonly Button closeButton = new Button();
        XtraTabPage shown, pending;
        bool syncing;
        ClosePageButtonShowMode closeMode;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            tabs.Dock = DockStyle.Fill;
            tabs.SelectedIndexChanged += (s, e) => { if (!syncing) CheckSelection(); };
            tabs.Click += (s, e) => OnClick(e);
            closeButton.Text = "x";
            closeButton.Font = new Font(FontFamily.GenericSansSerif, 6.5f);
            closeButton.FlatStyle = FlatStyle.Flat;
            closeButton.Size = new Size(20, 20);
            closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton.Visible = false;
            closeButton.Click += (s, e) => CloseButtonClick?.Invoke(this, new ClosePageButtonEventArgs(SelectedTabPage));
            Controls.Add(closeButton);
            Controls.Add(tabs);
        }

        public XtraTabPageCollection TabPages { get; }
        public BorderStyles BorderStyle { get; set; }
        public BorderStyles BorderStylePage { get; set; }
        /// <summary>
        /// Any mode other than Default shows a single "x" button at the control's top right for the
        /// selected page. DevExpress instead draws close buttons inside the page headers, as the
        /// chosen mode places them.
        /// </summary>
        public ClosePageButtonShowMode ClosePageButtonShowMode { get { return closeMode; } set { closeMode = value; UpdateCloseButton(); } }
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event EventHandler CloseButtonClick;

        public XtraTabPage SelectedTabPage
        {
            get { return tabs.SelectedTab as XtraTabPage; }
            set
            {
                if (value != null && value.Parent == tabs) tabs.SelectedTab = value;
                else pending = value;
                CheckSelection();
            }
        }

        public int SelectedTabPageIndex
        {
            get { return TabPages.IndexOf(SelectedTabPage); }
            set { if (value >= 0 && value < TabPages.Count) SelectedTabPage = TabPages[value]; }
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>让内部 TabControl 的页与 TabPages 中的可见页一致。</summary>
        internal void SyncTabs()
        {
            syncing = true;
            TabPage sel = tabs.SelectedTab;
            List<XtraTabPage> want = new List<XtraTabPage>();
            foreach (XtraTabPage p in TabPages) if (p.PageVisible) want.Add(p);
            for (int i = tabs.TabPages.Count - 1; i >= 0; i--)
                if (!want.Contains(tabs.TabPages[i] as XtraTabPage)) tabs.TabPages.RemoveAt(i);
            for (int i = 0; i < want.Count; i++)
            {
                if (i < tabs.TabPages.Count && tabs.TabPages[i] == want[i]) continue;
                if (tabs.TabPages.Contains(want[i])) tabs.TabPages.Remove(want[i]);
                tabs.TabPages.Insert(i, want[i]);
            }
            if (pending != null && want.Contains(pending)) { tabs.SelectedTab = pending; pending = null; }
            else if (sel is XtraTabPage sp && want.Contains(sp)) tabs.SelectedTab = sp;
            syncing = false;
            CheckSelection();
        }

        void CheckSelection()
        {
            UpdateCloseButton();
            XtraTabPage cur = SelectedTabPage;
            if (cur == shown) return;
            shown = cur;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(cur));
        }

        void UpdateCloseButton()
        {
            XtraTabPage p = SelectedTabPage;
            closeButton.Location = new Point(ClientSize.Width - closeButton.Width - 2, 1);
            closeButton.Visible = closeMode != ClosePageButtonShowMode.Default && p != null && p.ShowCloseButton != DefaultBoolean.False;
            closeButton.BringToFront();
        }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public class ClosePageButtonEventArgs : EventArgs
    {
        public ClosePageButtonEventArgs(XtraTabPage page) { Page = page; }
        public XtraTabPage Page { get; }
    }
}

namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle { Default, LargeIconsText, SmallIconsText, LargeIconsList, SmallIconsList, ControlContainer }
    public enum NavBarViewKind { Default, ExplorerBar, SideBar, NavigationPane }
    [Flags] public enum NavBarDragDrop { None = 0, Default = 1, AllowDrag = 2, AllowDrop = 4, AllowOuterDrop = 8 }

    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    /// <summary>
    /// This stub carries no data. The DevExpress class exposes the clicked Link.
    /// </summary>
    public class NavBarLinkEventArgs : EventArgs
    {
    }

    public class NavElementImageOptions
    {
        public Image SmallImage { get; set; }
        public Image LargeImage { get; set; }
    }

    /// <summary>导航项；Caption/Visible 改动会刷新导航栏。</summary>
    public class NavBarItem : Component
    {
        string caption = "";
        bool visible = true;
        internal NavBarControl NavBar;
        public string Name { get; set; }
        public object Tag { get; set; }
        public NavElementImageOptions ImageOptions { get; } = new NavElementImageOptions();
        public string Caption { get { return caption; } set { caption = value; NavBar?.Rebuild(); } }
        public bool Visible { get { return visible; } set { visible = value; NavBar?.Rebuild(); } }
        public event NavBarLinkEventHandler LinkClicked;
        internal void RaiseLinkClicked() { LinkClicked?.Invoke(this, new NavBarLinkEventArgs()); }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item) { Item = item; }
        public NavBarItem Item { get; }
    }

    public class NavBarItemLinkCollection : Collection<NavBarItemLink>
    {
        readonly NavBarGroup group;
        internal NavBarItemLinkCollection(NavBarGroup group) { this.group = group; }
        public NavBarItemLink Add(NavBarItem item) { NavBarItemLink link = new NavBarItemLink(item); Add(link); return link; }
        public void AddRange(NavBarItemLink[] links) { foreach (NavBarItemLink l in links) Add(l); }
        protected override void InsertItem(int index, NavBarItemLink item)
        {
            base.InsertItem(index, item);
            if (group.NavBar != null) { item.Item.NavBar = group.NavBar; group.NavBar.Rebuild(); }
        }
    }

    /// <summary>导航组：标题按钮点一下展开/收起。</summary>
    public class NavBarGroup : Component
    {
        string caption = "";
        bool expanded, visible = true;
        internal NavBarControl NavBar;
        public NavBarGroup() { ItemLinks = new NavBarItemLinkCollection(this); }
        public string Name { get; set; }
        public NavBarItemLinkCollection ItemLinks { get; }
        public NavElementImageOptions ImageOptions { get; } = new NavElementImageOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public NavBarDragDrop DragDropFlags { get; set; }
        public NavBarGroupStyle GroupStyle { get; set; }
        public string Caption { get { return caption; } set { caption = value; NavBar?.Rebuild(); } }
        public bool Expanded { get { return expanded; } set { expanded = value; NavBar?.Rebuild(); } }
        public bool Visible { get { return visible; } set { visible = value; NavBar?.Rebuild(); } }
    }

    public class NavBarGroupCollection : Collection<NavBarGroup>
    {
        readonly NavBarControl owner;
        internal NavBarGroupCollection(NavBarControl owner) { this.owner = owner; }
        public void AddRange(NavBarGroup[] groups) { foreach (NavBarGroup g in groups) Add(g); }
        protected override void InsertItem(int index, NavBarGroup item)
        {
            base.InsertItem(index, item);
            item.NavBar = owner;
            foreach (NavBarItemLink l in item.ItemLinks) l.Item.NavBar = owner;
            owner.Rebuild();
        }
    }

    public class NavBarItemCollection : Collection<NavBarItem>
    {
        readonly NavBarControl owner;
        internal NavBarItemCollection(NavBarControl owner) { this.owner = owner; }
        public void AddRange(NavBarItem[] items) { foreach (NavBarItem i in items) Add(i); }
        protected override void InsertItem(int index, NavBarItem item) { base.InsertItem(index, item); item.NavBar = owner; }
    }

    public class NavBarAppearances
    {
        public AppearanceObject Background { get; } = new AppearanceObject();
        public AppearanceObject ButtonPressed { get; } = new AppearanceObject();
    }

    public class OptionsLayoutNavBar
    {
        public bool StoreAppearance { get; set; }
    }

    public class NavPaneOptions
    {
        public bool AllowOptionsMenuItem { get; set; }
        public int ExpandedWidth { get; set; }
        public Size PopupFormSize { get; set; }
        public bool ShowGroupImageInHeader { get; set; }
        public bool ShowOverflowPanel { get; set; } = true;
    }

    /// <summary>导航栏：依次显示可见组的标题按钮，展开的组下面列出可见项的链接，点击链接触发该项的 LinkClicked。</summary>
    public class NavBarControl : Panel, ISupportInitialize
    {
        int updating;
        public NavBarControl()
        {
            AutoScroll = true;
            Groups = new NavBarGroupCollection(this);
            Items = new NavBarItemCollection(this);
        }

        public NavBarGroupCollection Groups { get; }
        public NavBarItemCollection Items { get; }
        /// <summary>
        /// Only stored here: setting it neither expands nor shows a group. In DevExpress it selects
        /// the group that the navigation pane or side bar displays.
        /// </summary>
        public NavBarGroup ActiveGroup { get; set; }
        public DefaultBoolean AllowHorizontalResizing { get; set; }
        public NavBarAppearances Appearance { get; } = new NavBarAppearances();
        public bool ExplorerBarStretchLastGroup { get; set; }
        public Cursor HotTrackedItemCursor { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public OptionsLayoutNavBar OptionsLayout { get; } = new OptionsLayoutNavBar();
        public NavPaneOptions OptionsNavPane { get; } = new NavPaneOptions();
        /// <summary>
        /// Ignored in this stub: every kind draws the same stacked buttons and link labels.
        /// DevExpress switches between explorer bar, side bar and navigation pane layouts.
        /// </summary>
        public NavBarViewKind PaintStyleKind { get; set; }
        public ViewInfo.StandardSkinNavigationPaneViewInfoRegistrator View { get; set; }

        public void BeginUpdate() { updating++; }
        public void EndUpdate() { if (--updating <= 0) { updating = 0; Rebuild(); } }
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }

        internal void Rebuild()
        {
            if (updating > 0) return;
            SuspendLayout();
            while (Controls.Count > 0) { Control c = Controls[0]; Controls.Remove(c); c.Dispose(); }
            int y = 0, w = ClientSize.Width;
            foreach (NavBarGroup g in Groups)
            {
                if (!g.Visible) continue;
                NavBarGroup group = g;
                Button head = new Button { Text = g.Caption, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, Bounds = new Rectangle(0, y, w, 26) };
                head.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                head.Click += (s, e) => group.Expanded = !group.Expanded;
                head.KeyDown += (s, e) => OnKeyDown(e);
                Controls.Add(head);
                y += 26;
                if (!g.Expanded) continue;
                foreach (NavBarItemLink l in g.ItemLinks)
                {
                    if (!l.Item.Visible) continue;
                    NavBarItem item = l.Item;
                    LinkLabel lbl = new LinkLabel { Text = l.Item.Caption, Bounds = new Rectangle(12, y, Math.Max(0, w - 12), 22), TextAlign = ContentAlignment.MiddleLeft };
                    lbl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    lbl.LinkClicked += (s, e) => item.RaiseLinkClicked();
                    lbl.KeyDown += (s, e) => OnKeyDown(e);
                    Controls.Add(lbl);
                    y += 22;
                }
            }
            ResumeLayout();
        }
    }
}

namespace DevExpress.XtraNavBar.ViewInfo
{
    public class StandardSkinNavigationPaneViewInfoRegistrator
    {
        /// <summary>
        /// The skin name is dropped, so assigning this view changes nothing on screen. DevExpress
        /// paints the navigation pane with the named skin.
        /// </summary>
        public StandardSkinNavigationPaneViewInfoRegistrator(string skinName) { }
    }
}

namespace DevExpress.XtraTreeList
{
    public delegate void CustomDrawNodeButtonEventHandler(object sender, CustomDrawNodeButtonEventArgs e);

    public class CustomDrawNodeButtonEventArgs : EventArgs
    {
        public CustomDrawNodeButtonEventArgs(GraphicsCache cache, Rectangle bounds, TreeListNode node, bool expanded)
        { Cache = cache; Bounds = bounds; Node = node; Expanded = expanded; }
        public GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
        public TreeListNode Node { get; }
        public bool Expanded { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool Handled { get; set; }
    }

    public class TreeListOptionsBehavior
    {
        /// <summary>
        /// Has no effect here, because nodes can never be edited. In DevExpress this option allows
        /// in-place cell editing.
        /// </summary>
        public bool Editable { get; set; } = true;
    }

    public class TreeListOptionsView
    {
        /// <summary>
        /// None of these options is read. The TreeView never draws column headers, a row indicator
        /// or vertical grid lines, whatever they are set to. DevExpress shows or hides each of
        /// these parts.
        /// </summary>
        public bool ShowColumns { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
    }

    /// <summary>选中的节点（TreeView 只有一个选中节点）。</summary>
    public class TreeListMultiSelection
    {
        readonly TreeView view;
        internal TreeListMultiSelection(TreeView view) { this.view = view; }
        /// <summary>
        /// Count is at most 1 here, because a TreeView keeps a single selected node. DevExpress can
        /// hold several selected nodes when multiple selection is enabled.
        /// </summary>
        public int Count { get { return view.SelectedNode == null ? 0 : 1; } }
        public TreeListNode this[int index] { get { return index == 0 ? view.SelectedNode?.Tag as TreeListNode : null; } }
    }

    /// <summary>
    /// 树形列表：DataSource（DataTable 或对象列表）按 KeyFieldName/ParentFieldName 组成树，显示在 TreeView 中；
    /// 节点文字为可见列的值；展开按钮由 CustomDrawNodeButton 绘制（未处理时画默认的 +/-）。
    /// </summary>
    public class TreeList : Control
    {
        readonly TreeView view = new TreeView();
        object dataSource;
        internal PropertyDescriptorCollection Props;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Selection = new TreeListMultiSelection(view);
            view.Dock = DockStyle.Fill;
            view.HideSelection = false;
            view.ShowLines = false;
            view.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            view.DrawNode += DrawNode;
            view.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            Controls.Add(view);
        }

        /// <summary>
        /// DevExpress defaults these to "ID" and "ParentID". Here the defaults are the literal
        /// property names. A source whose rows have ID and ParentID fields, bound without setting
        /// these names, finds no key or parent, so every row lands at the root.
        /// </summary>
        public string KeyFieldName { get; set; } = "KeyFieldName";
        public string ParentFieldName { get; set; } = "ParentFieldName";
        public TreeListColumnCollection Columns { get; }
        public TreeListMultiSelection Selection { get; }
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public event CustomDrawNodeButtonEventHandler CustomDrawNodeButton;

        /// <summary>
        /// DevExpress also follows later list changes of a bound source. Here the tree is built
        /// only when this property is assigned.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Bind(); }
        }

        void Bind()
        {
            view.Nodes.Clear();
            Columns.Clear();
            IList list = dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IList;
            if (list == null) return;
            Props = ListBindingHelper.GetListItemProperties(dataSource);
            foreach (PropertyDescriptor p in Props) Columns.Add(new TreeListColumn { FieldName = p.Name });
            Dictionary<object, TreeNode> byKey = new Dictionary<object, TreeNode>();
            List<TreeNode> all = new List<TreeNode>();
            foreach (object row in list)
            {
                TreeNode n = new TreeNode { Tag = new TreeListNode(this, row) };
                object key = ((TreeListNode)n.Tag).GetValue(KeyFieldName);
                if (key != null && !byKey.ContainsKey(key)) byKey.Add(key, n);
                all.Add(n);
            }
            foreach (TreeNode n in all)
            {
                object parent = ((TreeListNode)n.Tag).GetValue(ParentFieldName);
                if (parent != null && byKey.TryGetValue(parent, out TreeNode pn) && pn != n) pn.Nodes.Add(n);
                else view.Nodes.Add(n);
            }
            RefreshTexts();
        }

        /// <summary>节点文字 = 可见列的值，以空格分隔。</summary>
        internal void RefreshTexts()
        {
            Stack<TreeNode> todo = new Stack<TreeNode>();
            foreach (TreeNode n in view.Nodes) todo.Push(n);
            while (todo.Count > 0)
            {
                TreeNode n = todo.Pop();
                List<string> parts = new List<string>();
                foreach (TreeListColumn c in Columns) if (c.Visible) parts.Add(Convert.ToString(((TreeListNode)n.Tag).GetValue(c.FieldName)));
                n.Text = string.Join(" ", parts);
                foreach (TreeNode ch in n.Nodes) todo.Push(ch);
            }
        }

        void DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node.Bounds.IsEmpty) return;
            Rectangle text = e.Node.Bounds;
            if (e.Node.Nodes.Count > 0)
            {
                Rectangle btn = new Rectangle(text.Left - 16, text.Top + (text.Height - 12) / 2, 12, 12);
                using (GraphicsCache cache = new GraphicsCache(e.Graphics))
                {
                    CustomDrawNodeButtonEventArgs args = new CustomDrawNodeButtonEventArgs(cache, btn, e.Node.Tag as TreeListNode, e.Node.IsExpanded);
                    CustomDrawNodeButton?.Invoke(this, args);
                    if (!args.Handled)
                    {
                        e.Graphics.DrawRectangle(Pens.Gray, btn);
                        TextRenderer.DrawText(e.Graphics, e.Node.IsExpanded ? "-" : "+", Font, btn, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            }
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            if (selected) e.Graphics.FillRectangle(SystemBrushes.Highlight, text);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, Font, text, selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        bool visible = true;
        internal TreeList Tree;
        public string FieldName { get; set; }
        /// <summary>
        /// Hiding a column here only drops its value from the node text. DevExpress removes the
        /// column from its grid.
        /// </summary>
        public bool Visible { get { return visible; } set { visible = value; Tree?.RefreshTexts(); } }
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        readonly XtraTreeList.TreeList tree;
        internal TreeListColumnCollection(XtraTreeList.TreeList tree) { this.tree = tree; }
        protected override void InsertItem(int index, TreeListColumn item) { base.InsertItem(index, item); item.Tree = tree; }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>树节点：按字段名取绑定行的值。</summary>
    public class TreeListNode
    {
        readonly XtraTreeList.TreeList tree;
        internal TreeListNode(XtraTreeList.TreeList tree, object row) { this.tree = tree; Row = row; }
        internal object Row { get; }
        public object GetValue(string fieldName)
        {
            PropertyDescriptor p = tree.Props?.Find(fieldName, true);
            return p?.GetValue(Row);
        }
    }
}
