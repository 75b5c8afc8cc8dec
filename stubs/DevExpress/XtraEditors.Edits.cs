// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraEditors (the editors:
// BaseEdit, TextEdit, ButtonEdit, the popup editors, CheckEdit, PictureEdit ...),
// DevExpress.XtraEditors.Popup and DevExpress.XtraEditors.Filtering, written on System.Windows.Forms.
// Each editor hosts a real WinForms control (TextBox, CheckBox, PictureBox; popups are small forms).
// Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>编辑器基类：EditValue、Properties，以及内嵌控件的事件转发</summary>
    public class BaseEdit : Control
    {
        RepositoryItem properties;
        object editValue;
        ErrorProvider errorProvider;
        ToolTip toolTip;
        string errorText = "", toolTipText = "";
        bool lostFocusPending;
        /// <summary>&gt;0 时值来自内嵌控件，不回写</summary>
        internal int lockUpdate;
        /// <summary>SetEditValue 的嵌套层数：&gt;1 时是 EditValueChanged 的处理程序改了值，要回写</summary>
        internal int setDepth;
        internal Control Inner;

        public BaseEdit()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            Inner = CreateInner();
            if (Inner != null)
            {
                Inner.Dock = DockStyle.Fill;
                Hook(Inner);
                Controls.Add(Inner);
            }
        }

        protected override Size DefaultSize { get { return new Size(100, 20); } }

        /// <summary>Properties.AutoHeight 时按字体算出的高度；0 为不自动</summary>
        internal virtual int AutoHeightValue { get { return 0; } }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            int h = AutoHeightValue;
            base.SetBoundsCore(x, y, width, h > 0 ? h : height, specified);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (AutoHeightValue > 0) Height = AutoHeightValue;
        }

        public RepositoryItem Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = CreateRepositoryItem();
                    properties.PropertiesChanged += (s, e) => OnPropertiesChanged();
                }
                return properties;
            }
        }

        internal virtual RepositoryItem CreateRepositoryItem() { return new RepositoryItem(); }
        internal virtual Control CreateInner() { return null; }

        /// <summary>就地编辑器（工具条、表格里）用宿主的属性集：其事件以本编辑器为 sender 发出</summary>
        internal void UseProperties(RepositoryItem item)
        {
            properties = item;
            EventHandler changed = (s, e) => OnPropertiesChanged();
            item.PropertiesChanged += changed;
            Disposed += (s, e) => item.PropertiesChanged -= changed;
            OnPropertiesChanged();
        }

        /// <summary>
        /// StyleController and MenuManager are only stored in this stub and nothing reads them. In
        /// DevExpress, the style controller's appearance and border settings are applied to the
        /// editor, and the menu manager supplies its context menus.
        /// </summary>
        public IStyleController StyleController { get; set; }
        public object MenuManager { get; set; }
        public object OldEditValue { get; private set; }

        public string ToolTip
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value ?? "";
                if (toolTip == null) toolTip = new ToolTip();
                toolTip.SetToolTip(Inner ?? this, toolTipText);
            }
        }

        /// <summary>错误提示（以 ErrorProvider 显示在编辑器旁）</summary>
        public string ErrorText
        {
            get { return errorText; }
            set
            {
                errorText = value ?? "";
                if (errorProvider == null) errorProvider = new ErrorProvider();
                errorProvider.SetError(this, errorText);
            }
        }

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return editValue; }
            set { SetEditValue(value); }
        }

        /// <summary>设值：刷新显示，发 EditValueChanged</summary>
        internal void SetEditValue(object value)
        {
            if (Equals(editValue, value)) return;
            OldEditValue = editValue;
            editValue = value;
            setDepth++;
            try
            {
                ApplyValue();
                UpdateDisplay();
                OnEditValueChanged();
            }
            finally { setDepth--; }
        }

        /// <summary>新值套用到编辑器自身的状态（先于显示刷新）</summary>
        internal virtual void ApplyValue() { }

        /// <summary>只改内部值，不发事件（初值）</summary>
        internal void InitEditValue(object value) { editValue = value; }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this, EventArgs.Empty);
        }

        public override string Text
        {
            get { return DisplayText; }
            set { EditValue = value; }
        }

        internal virtual string DisplayText { get { return Properties.GetDisplayText(editValue); } }

        /// <summary>把 EditValue 显示到内嵌控件</summary>
        internal virtual void UpdateDisplay() { }

        /// <summary>属性变化后套用到内嵌控件</summary>
        internal virtual void OnPropertiesChanged()
        {
            DevExpress.Utils.AppearanceObject app = Properties.Appearance;
            app.ApplyTo(this);
            // Mono 的文本框不随父控件的前景色
            if (app.Options.UseForeColor && Inner != null) Inner.ForeColor = app.ForeColor;
            if (AutoHeightValue > 0) Height = AutoHeightValue;
            UpdateDisplay();
        }

        /// <summary>显示格式可能在设值后才设，显示前再刷新一次</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            UpdateDisplay();
        }

        public override bool Focused { get { return base.Focused || Inner != null && Inner.Focused; } }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Inner != null && Inner.CanFocus) Inner.Focus();
        }

        protected override void OnLostFocus(EventArgs e) { CheckLostFocus(e); }

        /// <summary>焦点在编辑器与内嵌控件之间转移不算失去焦点：转移完成后焦点已不在编辑器内才发 LostFocus</summary>
        void CheckLostFocus(EventArgs e)
        {
            if (!IsHandleCreated) { base.OnLostFocus(e); return; }
            if (lostFocusPending) return;
            lostFocusPending = true;
            BeginInvoke((MethodInvoker)(() =>
            {
                lostFocusPending = false;
                if (!ContainsFocus) base.OnLostFocus(e);
            }));
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // 内嵌的文本框等不支持透明背景：透明时它们保持自己的底色
            if (Inner != null && BackColor.A == 255) Inner.BackColor = BackColor;
        }

        /// <summary>内嵌控件的键盘、鼠标、焦点事件当作编辑器自己的事件发出</summary>
        internal void Hook(Control c)
        {
            c.KeyDown += (s, e) => { OnKeyDown(e); Properties.RaiseKeyDown(this, e); };
            c.KeyUp += (s, e) => OnKeyUp(e);
            c.KeyPress += (s, e) => OnKeyPress(e);
            c.Click += (s, e) => OnClick(e);
            c.DoubleClick += (s, e) => OnDoubleClick(e);
            c.MouseDown += (s, e) => OnMouseDown(Translate(c, e));
            c.MouseUp += (s, e) => OnMouseUp(Translate(c, e));
            c.MouseMove += (s, e) => OnMouseMove(Translate(c, e));
            c.MouseDoubleClick += (s, e) => OnMouseDoubleClick(Translate(c, e));
            c.MouseHover += (s, e) => OnMouseHover(e);
            c.MouseEnter += (s, e) => OnMouseEnter(e);
            c.MouseLeave += (s, e) => OnMouseLeave(e);
            c.LostFocus += (s, e) => CheckLostFocus(e);
        }

        static MouseEventArgs Translate(Control c, MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + c.Left, e.Y + c.Top, e.Delta);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                errorProvider?.Dispose();
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>文本编辑器：内嵌 TextBox</summary>
    public class TextEdit : BaseEdit
    {
        string lastAccepted = "";
        LabelControl prompt;

        public TextEdit()
        {
            Box.TextChanged += Box_TextChanged;
            Box.GotFocus += (s, e) => UpdatePrompt();
            Box.LostFocus += (s, e) => UpdatePrompt();
            Box.Resize += (s, e) => UpdatePrompt();
            Box.BringToFront();
            OnPropertiesChanged();
        }

        /// <summary>单行编辑器的高度：字体高 + 边框与内边距</summary>
        internal override int AutoHeightValue { get { return Properties.AutoHeight ? Font.Height + 7 : 0; } }

        /// <summary>文字为空时在文本框上显示灰色的 NullValuePrompt（点它即进入文本框）</summary>
        void UpdatePrompt()
        {
            string text = Properties.NullValuePrompt;
            bool show = !string.IsNullOrEmpty(text) && Box.TextLength == 0 && (Properties.ShowNullValuePromptWhenFocused || !Box.Focused);
            if (prompt == null)
            {
                if (!show) return;
                prompt = new LabelControl { AutoSizeMode = LabelAutoSizeMode.None, ForeColor = SystemColors.GrayText, TextAlign = ContentAlignment.MiddleLeft, UseMnemonic = false };
                prompt.MouseDown += (s, e) => Box.Focus();
                Controls.Add(prompt);
            }
            prompt.Text = text;
            prompt.BackColor = Box.BackColor;
            prompt.Bounds = new Rectangle(Box.Left + 2, Box.Top + 1, Math.Max(0, Box.Width - 4), Math.Max(0, Box.Height - 2));
            prompt.Visible = show;
            if (show) prompt.BringToFront();
        }

        internal TextBox Box { get { return (TextBox)Inner; } }
        internal override Control CreateInner() { return new TextBox { BorderStyle = BorderStyle.FixedSingle }; }
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }

        public void SelectAll() { Box.SelectAll(); }
        public string SelectedText { get { return Box.SelectedText; } }

        internal override string DisplayText { get { return Box.Text; } }

        /// <summary>编辑值的显示文字</summary>
        internal virtual string ValueText { get { return Properties.GetDisplayText(EditValue); } }

        internal override void UpdateDisplay()
        {
            if (lockUpdate > 0 && setDepth < 2) return;
            string t = ValueText;
            lastAccepted = t;
            if (Box.Text == t) return;
            lockUpdate++;
            try { Box.Text = t; } finally { lockUpdate--; }
        }

        internal override void OnPropertiesChanged()
        {
            RepositoryItemTextEdit p = Properties;
            Box.ReadOnly = p.ReadOnly || !TextEditable;
            Box.BorderStyle = p.BorderStyle == BorderStyles.NoBorder ? BorderStyle.None : BorderStyle.FixedSingle;
            Box.UseSystemPasswordChar = p.UseSystemPasswordChar;
            if (p.MaxLength > 0) Box.MaxLength = p.MaxLength;
            base.OnPropertiesChanged();
            UpdatePrompt();
        }

        /// <summary>文字是否可以直接输入</summary>
        internal virtual bool TextEditable { get { return true; } }

        void Box_TextChanged(object sender, EventArgs e)
        {
            if (lockUpdate == 0)
            {
                if (!Properties.Mask.Accepts(Box.Text))
                {
                    int pos = Math.Max(0, Box.SelectionStart - 1);
                    lockUpdate++;
                    try { Box.Text = lastAccepted; Box.SelectionStart = Math.Min(pos, Box.TextLength); }
                    finally { lockUpdate--; }
                    return;
                }
                lastAccepted = Box.Text;
                lockUpdate++;
                try { OnUserText(Box.Text); } finally { lockUpdate--; }
            }
            UpdatePrompt();
            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>用户输入的文字转成编辑值</summary>
        internal virtual void OnUserText(string text) { SetEditValue(text); }
    }

    public class MemoEdit : TextEdit
    {
        internal override Control CreateInner()
        {
            return new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, BorderStyle = BorderStyle.FixedSingle };
        }
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoEdit(); }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
    }

    /// <summary>带按钮的文本编辑器：按钮按 Properties.Buttons 显示在右侧</summary>
    public class ButtonEdit : TextEdit
    {
        public ButtonEdit()
        {
            Properties.Buttons.CollectionChanged += (s, e) => RebuildButtons();
            RebuildButtons();
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }

        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        internal override bool TextEditable { get { return Properties.TextEditStyle == TextEditStyles.Standard; } }

        void RebuildButtons()
        {
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                if (Controls[i].Tag is EditorButton) Controls[i].Dispose();
            }
            foreach (EditorButton eb in Properties.Buttons)
            {
                EditorButton button = eb;
                Button b = new Button { Tag = eb, Text = eb.DisplayText, Dock = DockStyle.Right, TabStop = false, FlatStyle = FlatStyle.Flat };
                b.FlatAppearance.BorderSize = 1;
                b.Width = string.IsNullOrEmpty(eb.Caption) || eb.Kind != ButtonPredefines.Glyph ? 20 : TextRenderer.MeasureText(eb.Caption, Font).Width + 8;
                b.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) OnButtonPressed(button); };
                b.Click += (s, e) => OnButtonClick(button);
                Controls.Add(b);
            }
            Box.BringToFront();
        }

        void OnButtonPressed(EditorButton button)
        {
            ButtonPressed?.Invoke(this, new ButtonPressedEventArgs(button));
        }

        internal virtual void OnButtonClick(EditorButton button)
        {
            if (Properties.ReadOnly) return;
            ButtonPressedEventArgs e = new ButtonPressedEventArgs(button);
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e);
        }
    }

    /// <summary>带下拉窗口的编辑器：下拉按钮、点文字（不可输入时）或 F4/Alt+Down 打开</summary>
    public class PopupBaseEdit : ButtonEdit, IPopupControl
    {
        PopupBaseForm popupForm;
        object pendingValue;
        bool hasPending;
        int closedAt;

        public PopupBaseEdit()
        {
            Box.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) SendMouse(new Point(e.X + Box.Left, e.Y + Box.Top), e.Button); };
            Box.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F4 || e.Alt && e.KeyCode == Keys.Down) { ShowPopup(); e.Handled = true; }
                else if (e.KeyCode == Keys.Escape && IsPopupOpen) CancelPopup();
            };
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPopupBase(); }
        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }

        public event EventHandler Popup;
        public event CancelEventHandler QueryPopUp;
        public event CancelEventHandler QueryCloseUp;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;

        public bool IsPopupOpen { get { return popupForm != null && popupForm.Visible; } }
        Control IPopupControl.PopupWindow { get { return popupForm; } }

        /// <summary>下拉窗口的内容（首次打开时建立；null 表示没有下拉）</summary>
        internal virtual Control CreatePopupContent() { return null; }
        /// <summary>每次打开前刷新内容</summary>
        internal virtual void PreparePopup(Control content) { }

        public void ShowPopup()
        {
            if (IsPopupOpen || Properties.ReadOnly) return;
            CancelEventArgs q = new CancelEventArgs();
            QueryPopUp?.Invoke(this, q);
            if (q.Cancel) return;
            if (popupForm == null)
            {
                Control content = CreatePopupContent();
                if (content == null) return;
                popupForm = new PopupBaseForm(this);
                content.Dock = DockStyle.Fill;
                popupForm.Controls.Add(content);
                popupForm.ClientSize = new Size(Math.Max(Width, Math.Max(Properties.PopupWidth, content.Width)), content.Height);
            }
            hasPending = false;
            PreparePopup(popupForm.Controls[0]);
            Point p = PointToScreen(new Point(0, Height));
            popupForm.Location = p;
            popupForm.Width = Math.Max(popupForm.Width, Width);
            popupForm.Show(FindForm());
            Popup?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>关闭下拉；下拉里已选的值被接受</summary>
        public void ClosePopup() { ClosePopupCore(true); }
        public void CancelPopup() { ClosePopupCore(false); }

        /// <summary>下拉里选定一个值并关闭</summary>
        internal void AcceptPopupValue(object value)
        {
            pendingValue = value;
            hasPending = true;
            ClosePopupCore(true);
        }

        void ClosePopupCore(bool accept)
        {
            if (!IsPopupOpen) return;
            CancelEventArgs q = new CancelEventArgs();
            QueryCloseUp?.Invoke(this, q);
            if (q.Cancel) return;
            // A value is taken only after a popup handler has called AcceptPopupValue. A list row
            // highlighted with the arrow keys is therefore dropped when ClosePopup is called,
            // whereas DevExpress's ClosePopup accepts the popup's current selection.
            bool take = accept && hasPending;
            CloseUpEventArgs cu = new CloseUpEventArgs(take ? pendingValue : EditValue, take);
            CloseUp?.Invoke(this, cu);
            hasPending = false;
            closedAt = Environment.TickCount;
            popupForm.Hide();
            //下拉收起后焦点留在编辑器上：离开编辑器时才有 LostFocus
            if (CanFocus) Focus();
            if (cu.AcceptValue) EditValue = cu.Value;
            Closed?.Invoke(this, new ClosedEventArgs());
        }

        /// <summary>模拟在编辑器上按下鼠标：下拉开着则关闭，文字不可输入时打开</summary>
        public void SendMouse(Point point, MouseButtons buttons)
        {
            if (buttons != MouseButtons.Left || !ClientRectangle.Contains(point)) return;
            if (IsPopupOpen) ClosePopup();
            else if (!TextEditable) TogglePopup();
        }

        internal override void OnButtonClick(EditorButton button)
        {
            if (button.Kind == ButtonPredefines.Combo) TogglePopup();
            else base.OnButtonClick(button);
        }

        /// <summary>点击切换下拉；点击本身使下拉失去激活而刚关闭时，不再打开</summary>
        void TogglePopup()
        {
            if (IsPopupOpen) ClosePopup();
            else if (Environment.TickCount - closedAt > 300) ShowPopup();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && popupForm != null)
            {
                popupForm.Dispose();
                popupForm = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>下拉列表：Properties.Items 为选项，EditValue 为选中的项或输入的文字</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        int lastIndex = -1;

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;

        public bool ReadOnly { get { return Properties.ReadOnly; } set { Properties.ReadOnly = value; } }

        /// <summary>列表项对应的编辑值</summary>
        internal virtual object ItemValue(object item) { return item; }

        public virtual int SelectedIndex
        {
            get
            {
                ComboBoxItemCollection items = Properties.Items;
                for (int i = 0; i < items.Count; i++)
                {
                    if (Equals(ItemValue(items[i]), EditValue)) return i;
                }
                return -1;
            }
            set { EditValue = value >= 0 && value < Properties.Items.Count ? ItemValue(Properties.Items[value]) : null; }
        }

        public virtual object SelectedItem
        {
            get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : EditValue; }
            set { EditValue = value; }
        }

        /// <summary>新值或旧值是列表项时发 SelectedIndexChanged</summary>
        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int i = SelectedIndex;
            bool changed = i >= 0 || lastIndex >= 0;
            lastIndex = i;
            if (!changed) return;
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        internal override Control CreatePopupContent()
        {
            ListBox list = new ListBox { IntegralHeight = false, BorderStyle = BorderStyle.FixedSingle };
            list.MouseClick += (s, e) =>
            {
                int i = list.IndexFromPoint(e.Location);
                if (i >= 0) AcceptPopupValue(ItemValue(list.Items[i]));
            };
            list.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && list.SelectedIndex >= 0) AcceptPopupValue(ItemValue(list.Items[list.SelectedIndex]));
                else if (e.KeyCode == Keys.Escape) CancelPopup();
            };
            return list;
        }

        internal override void PreparePopup(Control content)
        {
            ListBox list = (ListBox)content;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (object o in Properties.Items) list.Items.Add(o);
            list.EndUpdate();
            list.SelectedIndex = SelectedIndex;
            int rows = Math.Max(1, Math.Min(Properties.DropDownRows, list.Items.Count));
            content.FindForm().ClientSize = new Size(Width, rows * list.ItemHeight + 4);
            list.Focus();
        }
    }

    /// <summary>带图片的下拉列表：项为 ImageComboBoxItem，EditValue 为项的 Value，显示 Description</summary>
    public class ImageComboBoxEdit : ComboBoxEdit
    {
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemImageComboBox(); }
        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }

        internal override bool TextEditable { get { return false; } }
        internal override object ItemValue(object item) { return ((ImageComboBoxItem)item).Value; }

        public override int SelectedIndex
        {
            get { ImageComboBoxItem item = Properties.Items.GetItem(EditValue); return item == null ? -1 : ((IList)Properties.Items).IndexOf(item); }
            set { base.SelectedIndex = value; }
        }

        public override object SelectedItem
        {
            get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : null; }
            set { EditValue = value is ImageComboBoxItem item ? item.Value : value; }
        }
    }

    /// <summary>多选下拉：勾选的项的值以 SeparatorChar 连接为 EditValue</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        public CheckedComboBoxEdit()
        {
            Properties.Items.CollectionChanged += (s, e) => { if (lockUpdate == 0) SyncFromItems(); };
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckedComboBoxEdit(); }
        public new RepositoryItemCheckedComboBoxEdit Properties { get { return (RepositoryItemCheckedComboBoxEdit)base.Properties; } }
        internal override bool TextEditable { get { return false; } }

        string Separator { get { return Properties.SeparatorChar + " "; } }

        /// <summary>按勾选的项重算 EditValue</summary>
        void SyncFromItems()
        {
            string value = string.Join(Separator, CheckedItems.Select(i => Convert.ToString(i.Value)));
            if (value.Length == 0 && EditValue == null) { UpdateDisplay(); return; }
            lockUpdate++;
            try { SetEditValue(value); }
            finally { lockUpdate--; }
            UpdateDisplay();
        }

        /// <summary>EditValue 里列出的值所在的项打勾</summary>
        internal override void ApplyValue()
        {
            if (lockUpdate > 0) return;
            string[] parts = (Convert.ToString(EditValue) ?? "").Split(Properties.SeparatorChar);
            lockUpdate++;
            try
            {
                foreach (CheckedListBoxItem item in Properties.Items)
                {
                    bool on = Array.Exists(parts, p => p.Trim() == Convert.ToString(item.Value));
                    item.CheckState = on ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            finally { lockUpdate--; }
        }

        IEnumerable<CheckedListBoxItem> CheckedItems
        {
            get { return Properties.Items.Cast<CheckedListBoxItem>().Where(i => i.CheckState == CheckState.Checked); }
        }

        internal override string ValueText
        {
            get { return CheckedItems.Any() ? string.Join(Separator, CheckedItems) : Properties.NullText; }
        }

        internal override Control CreatePopupContent()
        {
            Panel panel = new Panel { Height = 160 };
            CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            list.ItemCheck += (s, e) =>
            {
                if (list.Tag != null) return;
                ((CheckedListBoxItem)list.Items[e.Index]).CheckState = e.NewValue;
            };
            Button ok = new Button { Dock = DockStyle.Bottom, Text = Localizer.Active.GetLocalizedString(StringId.OK) };
            ok.Click += (s, e) => ClosePopup();
            panel.Controls.Add(list);
            panel.Controls.Add(ok);
            list.BringToFront();
            return panel;
        }

        internal override void PreparePopup(Control content)
        {
            CheckedListBox list = (CheckedListBox)content.Controls[0];
            content.Controls[1].Visible = Properties.ShowButtons;
            list.Tag = this;
            list.Items.Clear();
            foreach (CheckedListBoxItem item in Properties.Items) list.Items.Add(item, item.CheckState);
            list.Tag = null;
        }
    }

    /// <summary>日期编辑器：下拉月历；输入的文字在离开时按格式解析</summary>
    public class DateEdit : PopupBaseEdit
    {
        public DateEdit()
        {
            Box.Validated += (s, e) => ParseText();
            Box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) ParseText(); };
        }

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemDateEdit(); }
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }

        /// <summary>日期值（空时为 DateTime.MinValue）</summary>
        public DateTime DateTime
        {
            get { return ToDate(EditValue, Properties.DateFormat) ?? DateTime.MinValue; }
            set { EditValue = value; }
        }

        internal override void OnUserText(string text) { }

        void ParseText()
        {
            string t = Box.Text.Trim();
            if (t == ValueText) return;
            if (t.Length == 0) { EditValue = null; return; }
            DateTime? d = ToDate(t, Properties.DateFormat);
            if (d.HasValue) EditValue = d.Value; else UpdateDisplay();
        }

        internal static DateTime? ToDate(object value, string format)
        {
            if (value is DateTime dt) return dt;
            string s = value as string;
            if (string.IsNullOrEmpty(s)) return null;
            DateTime d;
            if (DateTime.TryParseExact(s, format, CultureInfo.CurrentCulture, DateTimeStyles.None, out d) || DateTime.TryParse(s, out d)) return d;
            return null;
        }

        internal override Control CreatePopupContent()
        {
            MonthCalendar cal = new MonthCalendar { MaxSelectionCount = 1 };
            cal.DateSelected += (s, e) =>
            {
                DateTime old = DateTime;
                AcceptPopupValue(e.Start.Date + (old == DateTime.MinValue ? TimeSpan.Zero : old.TimeOfDay));
            };
            cal.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) CancelPopup(); };
            cal.Size = cal.SingleMonthSize;
            return cal;
        }

        internal override void PreparePopup(Control content)
        {
            MonthCalendar cal = (MonthCalendar)content;
            DateTime d = DateTime;
            cal.SetDate(d == DateTime.MinValue ? DateTime.Today : d);
            content.FindForm().ClientSize = cal.SingleMonthSize;
            cal.Focus();
        }
    }

    /// <summary>时间编辑器：按 Mask.EditMask（默认 HH:mm:ss）显示与解析</summary>
    public class TimeEdit : ButtonEdit
    {
        public TimeEdit() { Box.Validated += (s, e) => ParseText(); }
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTimeEdit(); }
        public new RepositoryItemTimeEdit Properties { get { return (RepositoryItemTimeEdit)base.Properties; } }

        string Format { get { return string.IsNullOrEmpty(Properties.Mask.EditMask) ? "HH:mm:ss" : Properties.Mask.EditMask; } }
        internal override string ValueText
        {
            get { DateTime? d = DateEdit.ToDate(EditValue, Format); return d.HasValue ? d.Value.ToString(Format) : base.ValueText; }
        }
        internal override void OnUserText(string text) { }

        void ParseText()
        {
            string t = Box.Text.Trim();
            if (t == ValueText) return;
            DateTime? d = DateEdit.ToDate(t, Format);
            if (t.Length == 0) EditValue = null;
            else if (d.HasValue) EditValue = d.Value; else UpdateDisplay();
        }
    }

    /// <summary>数字编辑器：输入的文字转成 decimal</summary>
    public class SpinEdit : ButtonEdit
    {
        public SpinEdit()
        {
            InitEditValue(0m);
            Box.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down || Properties.ReadOnly) return;
                decimal d;
                decimal.TryParse(Convert.ToString(EditValue), out d);
                EditValue = d + (e.KeyCode == Keys.Up ? 1 : -1);
                e.Handled = true;
            };
        }
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }
        internal override void OnUserText(string text) { CalcEdit.SetNumber(this, text); }
    }

    /// <summary>计算器编辑器：输入的文字转成 decimal</summary>
    public class CalcEdit : PopupBaseEdit
    {
        /// <summary>
        /// CreatePopupContent is not overridden, so ShowPopup gets null and returns without opening
        /// anything. DevExpress's CalcEdit drops down a calculator.
        /// </summary>
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCalcEdit(); }
        public new RepositoryItemCalcEdit Properties { get { return (RepositoryItemCalcEdit)base.Properties; } }
        internal override void OnUserText(string text) { SetNumber(this, text); }

        internal static void SetNumber(BaseEdit edit, string text)
        {
            decimal d;
            if (text.Trim().Length == 0) edit.SetEditValue(null);
            else if (decimal.TryParse(text, out d)) edit.SetEditValue(d);
        }
    }

    /// <summary>
    /// With no CreatePopupContent override, ShowPopup finds no content and opens no window.
    /// DevExpress's MemoExEdit drops down a memo box for editing the text.
    /// </summary>
    public class MemoExEdit : PopupBaseEdit
    {
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoExEdit(); }
        public new RepositoryItemMemoExEdit Properties { get { return (RepositoryItemMemoExEdit)base.Properties; } }
    }

    /// <summary>勾选框：EditValue 与 ValueChecked/ValueUnchecked 对应</summary>
    public class CheckEdit : BaseEdit
    {
        CheckState lastState;

        public CheckEdit()
        {
            InitEditValue(false);
            // Mono 的 CheckBox 在 Checked 赋值时只发 CheckedChanged，故两个事件都接
            Check.CheckedChanged += (s, e) => OnUserCheck();
            Check.CheckStateChanged += (s, e) => OnUserCheck();
            UpdateDisplay();
        }

        void OnUserCheck()
        {
            if (lockUpdate > 0) return;
            lockUpdate++;
            try { SetEditValue(Properties.GetValue(Check.CheckState)); } finally { lockUpdate--; }
            RaiseStateEvents();
        }

        /// <summary>勾选框的高度：字体高 + 上下边距</summary>
        internal override int AutoHeightValue { get { return Properties.AutoHeight ? Font.Height + 6 : 0; } }

        CheckBox Check { get { return (CheckBox)Inner; } }
        internal override Control CreateInner() { return new CheckBox { Text = "Check" }; }
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }

        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;

        public bool Checked { get { return CheckState == CheckState.Checked; } set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; } }
        public CheckState CheckState
        {
            get { return Properties.GetCheckState(EditValue); }
            set { EditValue = Properties.GetValue(value); }
        }

        public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; } }

        internal override void UpdateDisplay()
        {
            if (Inner == null) return;
            Check.Text = Properties.Caption;
            Check.ThreeState = Properties.AllowGrayed;
            if (lockUpdate > 0) return;
            lockUpdate++;
            try { Check.CheckState = CheckState; } finally { lockUpdate--; }
            RaiseStateEvents();
        }

        internal override void OnPropertiesChanged()
        {
            Check.Enabled = !Properties.ReadOnly;
            base.OnPropertiesChanged();
        }

        void RaiseStateEvents()
        {
            CheckState now = CheckState;
            if (now == lastState) return;
            bool wasChecked = lastState == CheckState.Checked;
            lastState = now;
            if (wasChecked != (now == CheckState.Checked))
            {
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                Properties.RaiseCheckedChanged(this, EventArgs.Empty);
            }
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseCheckStateChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>图片编辑器：内嵌 PictureBox，EditValue 为图片</summary>
    public class PictureEdit : BaseEdit
    {
        /// <summary>
        /// No context menu is built here. DevExpress's PictureEdit offers one for cut, copy, paste,
        /// load and save.
        /// </summary>
        PictureBox Picture { get { return (PictureBox)Inner; } }
        internal override Control CreateInner() { return new PictureBox(); }
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPictureEdit(); }
        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }

        public Image Image { get { return EditValue as Image; } set { EditValue = value; } }

        internal override void UpdateDisplay()
        {
            Picture.Image = EditValue as Image;
            Picture.SizeMode = Properties.SizeMode == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
        }
    }

    /// <summary>数据下拉的基类：EditValue 为 ValueMember 的值，显示 DisplayMember</summary>
    public class LookUpEditBase : PopupBaseEdit
    {
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemLookUpEditBase(); }
        public new RepositoryItemLookUpEditBase Properties { get { return (RepositoryItemLookUpEditBase)base.Properties; } }
        internal override bool TextEditable { get { return false; } }

        /// <summary>设为某行的显示文字：值取该行的 ValueMember（没有这一行时值即文字）</summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                object row = Properties.GetRows().Cast<object>().FirstOrDefault(r => Convert.ToString(RepositoryItemLookUpEditBase.GetField(r, Properties.DisplayMember)) == value);
                EditValue = row == null ? value : RepositoryItemLookUpEditBase.GetField(row, Properties.ValueMember);
            }
        }
    }

    public class LookUpEdit : LookUpEditBase
    {
        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemLookUpEdit(); }
        public new RepositoryItemLookUpEdit Properties { get { return (RepositoryItemLookUpEdit)base.Properties; } }

        /// <summary>当前值在数据源中的行号</summary>
        public int ItemIndex
        {
            get { return Properties.FindRow(EditValue); }
            set
            {
                IList rows = Properties.GetRows();
                EditValue = value >= 0 && value < rows.Count ? RepositoryItemLookUpEditBase.GetField(rows[value], Properties.ValueMember) : null;
            }
        }

        internal override Control CreatePopupContent()
        {
            ListBox list = new ListBox { IntegralHeight = false, BorderStyle = BorderStyle.FixedSingle };
            list.MouseClick += (s, e) =>
            {
                int i = list.IndexFromPoint(e.Location);
                if (i >= 0) PickRow(i);
            };
            list.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && list.SelectedIndex >= 0) PickRow(list.SelectedIndex);
                else if (e.KeyCode == Keys.Escape) CancelPopup();
            };
            return list;
        }

        void PickRow(int i)
        {
            IList rows = Properties.GetRows();
            AcceptPopupValue(RepositoryItemLookUpEditBase.GetField(rows[i], Properties.ValueMember));
        }

        internal override void PreparePopup(Control content)
        {
            ListBox list = (ListBox)content;
            IList rows = Properties.GetRows();
            list.BeginUpdate();
            list.Items.Clear();
            foreach (object row in rows) list.Items.Add(Convert.ToString(RepositoryItemLookUpEditBase.GetField(row, Properties.DisplayMember)));
            list.EndUpdate();
            list.SelectedIndex = ItemIndex;
            int count = Math.Max(1, Math.Min(Properties.DropDownRows, list.Items.Count));
            content.FindForm().ClientSize = new Size(Math.Max(Width, Properties.PopupWidth), count * list.ItemHeight + 4);
            list.Focus();
        }
    }

    /// <summary>带查找框的数据下拉：下拉里是查找框 teFind、按钮 btFind 和显示 Properties.View 的表格</summary>
    public class SearchLookUpEdit : LookUpEditBase
    {
        DevExpress.XtraGrid.GridControl grid;
        TextEdit findEdit;

        internal override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSearchLookUpEdit(); }
        public new RepositoryItemSearchLookUpEdit Properties { get { return (RepositoryItemSearchLookUpEdit)base.Properties; } }

        public event AddNewValueEventHandler AddNewValue;

        internal override Control CreatePopupContent()
        {
            DevExpress.XtraGrid.Editors.SearchEditLookUpPopup popup = new DevExpress.XtraGrid.Editors.SearchEditLookUpPopup();
            popup.Size = new Size(Math.Max(Width, 360), 260);
            DevExpress.XtraLayout.LayoutControl layout = new DevExpress.XtraLayout.LayoutControl { Dock = DockStyle.Fill };
            findEdit = new TextEdit { Name = "teFind" };
            findEdit.EditValueChanged += (s, e) => ApplyFilter();
            findEdit.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down) grid.Focus(); else if (e.KeyCode == Keys.Escape) CancelPopup(); };
            SimpleButton find = new SimpleButton { Name = "btFind", Text = "Find", Width = 60 };
            find.Click += (s, e) => ApplyFilter();
            SimpleButton add = new SimpleButton { Name = "btAddNew", Text = "Add New", Width = 80 };
            add.Click += (s, e) =>
            {
                AddNewValueEventArgs a = new AddNewValueEventArgs();
                AddNewValue?.Invoke(this, a);
                if (!a.Cancel && a.NewValue != null) AcceptPopupValue(a.NewValue);
            };
            grid = new DevExpress.XtraGrid.GridControl { Name = "gridControl", Size = new Size(popup.Width, 200) };
            grid.MainView = Properties.View;
            Properties.View.RowClick += (s, e) => { if (e.RowHandle >= 0) PickRow(e.RowHandle); };
            Properties.View.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && Properties.View.FocusedRowHandle >= 0) PickRow(Properties.View.FocusedRowHandle);
                else if (e.KeyCode == Keys.Escape) CancelPopup();
            };
            layout.AddItem("", findEdit);
            layout.AddItem("", find);
            layout.AddItem("", add);
            layout.AddItem("", grid);
            popup.Controls.Add(layout);
            return popup;
        }

        void PickRow(int handle)
        {
            AcceptPopupValue(Properties.View.GetRowCellValue(handle, Properties.ValueMember));
        }

        /// <summary>查找框的文字在各文字列中模糊查找</summary>
        void ApplyFilter()
        {
            // Filtering works only when the data source is a DataTable or a DataView. With any
            // other source the grid keeps the whole unfiltered source. DevExpress's find panel
            // filters any bound source.
            DataTable table = Properties.DataSource as DataTable ?? (Properties.DataSource as DataView)?.Table;
            string text = Convert.ToString(findEdit.EditValue).Trim();
            if (table == null || text.Length == 0)
            {
                grid.DataSource = Properties.DataSource;
                return;
            }
            string like = text.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            string filter = string.Join(" OR ", table.Columns.Cast<DataColumn>()
                .Select(c => "CONVERT([" + c.ColumnName.Replace("]", "\\]") + "], 'System.String') LIKE '%" + like + "%'"));
            grid.DataSource = new DataView(table, filter, "", DataViewRowState.CurrentRows);
        }

        internal override void PreparePopup(Control content)
        {
            content.Controls[0].Controls["btAddNew"].Visible = Properties.ShowAddNewButton;
            findEdit.EditValue = "";
            grid.DataSource = Properties.DataSource;
            findEdit.Focus();
        }
    }

    /// <summary>过滤条件编辑器（表格的过滤编辑窗口里用）</summary>
    public class FilterControl : Control
    {
        /// <summary>
        /// Nothing in this stub raises BeforeShowValueEditor, so its handlers never run. DevExpress
        /// raises it before it shows the value editor for a clause.
        /// </summary>
        public event DevExpress.XtraEditors.Filtering.ShowValueEditorEventHandler BeforeShowValueEditor;
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>下拉窗口：无边框、不进任务栏，失去激活即关闭</summary>
    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
        }

        public PopupBaseEdit OwnerEdit { get; }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (Visible) OwnerEdit.ClosePopup();
        }
    }
}

namespace DevExpress.XtraEditors.Filtering
{
    public class OperandProperty
    {
        public string PropertyName { get; set; }
    }

    /// <summary>过滤条件里的一个子句：字段 + 运算</summary>
    public class ClauseNode
    {
        public OperandProperty FirstOperand { get; set; }
    }

    public class ShowValueEditorEventArgs : EventArgs
    {
        public ClauseNode CurrentNode { get; set; }
        public RepositoryItem CustomRepositoryItem { get; set; }
    }
    public delegate void ShowValueEditorEventHandler(object sender, ShowValueEditorEventArgs e);
}
