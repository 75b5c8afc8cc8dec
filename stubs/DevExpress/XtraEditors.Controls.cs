// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraEditors.Controls,
// DevExpress.XtraEditors.ViewInfo and DevExpress.XtraEditors.Drawing, written on System.Windows.Forms.
// Called members only.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Combo, Ellipsis }
    public enum BorderStyles { Default, NoBorder, Simple }
    public enum TextEditStyles { Standard, DisableTextEditor }
    public enum CheckStyles { Standard, UserDefined }
    public enum StyleIndeterminate { Grayed, Unchecked, Inactive }
    public enum PictureSizeMode { Clip, Stretch }
    public enum CameraMenuItemVisibility { Auto }
    public enum StringId { OK }

    /// <summary>编辑器文字的本地化（Localizer.Active 可换成子类）</summary>
    public class Localizer
    {
        static Localizer active = new Localizer();
        public static Localizer Active { get { return active; } set { active = value ?? new Localizer(); } }

        public virtual string GetLocalizedString(StringId id)
        {
            return id == StringId.OK ? "OK" : "";
        }
    }

    /// <summary>ButtonEdit 的按钮</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        internal EditorButtonCollection Owner;
        ButtonPredefines kind;
        string caption = "";
        public ButtonPredefines Kind { get { return kind; } set { kind = value; Changed(); } }
        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }

        void Changed() { if (Owner != null) Owner.RaiseChanged(); }

        /// <summary>按钮上显示的文字</summary>
        internal string DisplayText
        {
            get { return Kind == ButtonPredefines.Glyph ? Caption : Kind == ButtonPredefines.Combo ? "▼" : "..."; }
        }
    }

    public class EditorButtonCollection : CollectionBase
    {
        EditorButton autoDefault;
        public event EventHandler CollectionChanged;
        public EditorButton this[int index] { get { return (EditorButton)List[index]; } }
        public int Add(EditorButton button) { DropDefault(); return List.Add(button); }
        public void AddRange(EditorButton[] buttons) { DropDefault(); foreach (EditorButton b in buttons) List.Add(b); }

        /// <summary>新建属性集时自带的按钮；设计器再添按钮时让位</summary>
        internal void AddDefault(EditorButton button) { List.Add(button); autoDefault = button; }
        void DropDefault()
        {
            if (autoDefault != null && List.Count == 1 && List[0] == autoDefault) List.Clear();
            autoDefault = null;
        }
        internal void RaiseChanged() { CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnInsertComplete(int index, object value) { ((EditorButton)value).Owner = this; RaiseChanged(); }
        protected override void OnRemoveComplete(int index, object value) { ((EditorButton)value).Owner = null; RaiseChanged(); }
        protected override void OnClearComplete() { RaiseChanged(); }
    }

    /// <summary>ComboBoxEdit 的下拉项</summary>
    public class ComboBoxItemCollection : CollectionBase
    {
        int updating;
        public event EventHandler CollectionChanged;
        public object this[int index] { get { return List[index]; } }
        public int Add(object item) { return List.Add(item); }
        public void AddRange(ICollection items)
        {
            BeginUpdate();
            foreach (object o in items) List.Add(o);
            EndUpdate();
        }
        public void BeginUpdate() { updating++; }
        public void EndUpdate() { if (--updating <= 0) { updating = 0; RaiseChanged(); } }
        void RaiseChanged() { if (updating == 0) CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnInsertComplete(int index, object value) { RaiseChanged(); }
        protected override void OnRemoveComplete(int index, object value) { RaiseChanged(); }
        protected override void OnClearComplete() { RaiseChanged(); }
    }

    /// <summary>ImageComboBox 的一项：显示文字与值</summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem(string description, object value)
        {
            Description = description;
            Value = value;
        }
        /// <summary>图片序号不显示</summary>
        public ImageComboBoxItem(string description, object value, int imageIndex) : this(description, value) { }
        public string Description { get; set; }
        public object Value { get; set; }
        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public new ImageComboBoxItem this[int index] { get { return (ImageComboBoxItem)List[index]; } }
        public int Add(ImageComboBoxItem item) { return base.Add(item); }
        public void AddRange(ImageComboBoxItem[] items) { base.AddRange(items); }

        /// <summary>按值查找项（值按字符串比较，与 DevExpress 一样允许 "1" 与 1 相配）</summary>
        public ImageComboBoxItem GetItem(object value)
        {
            foreach (ImageComboBoxItem item in List)
            {
                if (Equals(item.Value, value)) return item;
            }
            string s = Convert.ToString(value);
            foreach (ImageComboBoxItem item in List)
            {
                if (item.Value != null && Convert.ToString(item.Value) == s) return item;
            }
            return null;
        }
    }

    /// <summary>CheckedComboBoxEdit / CheckedListBox 的一项</summary>
    public class CheckedListBoxItem
    {
        internal CheckedListBoxItemCollection Owner;
        CheckState checkState;
        public object Value { get; set; }
        public string Description { get; set; }
        public CheckState CheckState
        {
            get { return checkState; }
            set { if (checkState == value) return; checkState = value; Owner?.OnItemChanged(); }
        }
        public override string ToString() { return Description ?? Convert.ToString(Value); }
    }

    public class CheckedListBoxItemCollection : CollectionBase
    {
        public event EventHandler CollectionChanged;
        public void AddRange(CheckedListBoxItem[] items) { foreach (CheckedListBoxItem i in items) List.Add(i); }
        internal void OnItemChanged() { CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnInsertComplete(int index, object value) { ((CheckedListBoxItem)value).Owner = this; OnItemChanged(); }
        protected override void OnRemoveComplete(int index, object value) { ((CheckedListBoxItem)value).Owner = null; OnItemChanged(); }
        protected override void OnClearComplete() { OnItemChanged(); }
    }

    /// <summary>LookUpEdit 下拉里的一列</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption)
        {
            FieldName = fieldName;
            Caption = caption;
        }
        /// <summary>宽度、格式、对齐不用（下拉只列 DisplayMember）</summary>
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment)
            : this(fieldName, caption) { }
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class LookUpColumnInfoCollection : CollectionBase
    {
        public void AddRange(LookUpColumnInfo[] columns) { foreach (LookUpColumnInfo c in columns) List.Add(c); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ClosedEventArgs : EventArgs { }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue)
        {
            Value = value;
            AcceptValue = acceptValue;
        }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
    }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class AddNewValueEventArgs : EventArgs
    {
        public object NewValue { get; set; }
        public bool Cancel { get; set; }
    }
    public delegate void AddNewValueEventHandler(object sender, AddNewValueEventArgs e);

    /// <summary>按编辑值求勾选状态（RepositoryItemCheckEdit.QueryCheckStateByValue）</summary>
    public class QueryCheckStateByValueEventArgs : EventArgs
    {
        public QueryCheckStateByValueEventArgs(object value, CheckState checkState) { Value = value; CheckState = checkState; }
        public object Value { get; }
        public CheckState CheckState { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void QueryCheckStateByValueEventHandler(object sender, QueryCheckStateByValueEventArgs e);
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>画一个勾选框所需的信息（列头上的全选框）</summary>
    public class CheckEditViewInfo
    {
        readonly DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit item;
        internal CheckEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit item) { this.item = item; }
        public object EditValue { get; set; }
        public Rectangle Bounds { get; set; }
        internal Rectangle CheckBounds { get; private set; }
        internal Graphics Graphics { get; private set; }

        public void CalcViewInfo(Graphics g)
        {
            Graphics = g;
            int size = Math.Min(13, Math.Min(Bounds.Width, Bounds.Height));
            CheckBounds = new Rectangle(Bounds.X + (Bounds.Width - size) / 2, Bounds.Y + (Bounds.Height - size) / 2, size, size);
        }

        internal CheckState State { get { return item.GetCheckState(EditValue); } }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs
    {
        /// <summary>
        /// The bounds argument is dropped in this stub, while DevExpress keeps it as the args'
        /// Bounds. Drawing here uses the view info's CheckBounds from CalcViewInfo instead.
        /// </summary>
        public ControlGraphicsInfoArgs(CheckEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo;
            Cache = cache;
        }
        public CheckEditViewInfo ViewInfo { get; }
        public GraphicsCache Cache { get; }
    }

    public class CheckEditPainter
    {
        public void Draw(ControlGraphicsInfoArgs info)
        {
            CheckEditViewInfo vi = info.ViewInfo;
            if (vi.Graphics == null) return;
            ButtonState state = ButtonState.Normal;
            CheckState cs = vi.State;
            if (cs == CheckState.Checked) state |= ButtonState.Checked;
            else if (cs == CheckState.Indeterminate) state |= ButtonState.Checked | ButtonState.Inactive;
            // ControlPaint draws a classic flat WinForms check box, whereas DevExpress paints the
            // box with the current skin or look-and-feel. An indeterminate state shows here as a
            // checked, inactive box.
            ControlPaint.DrawCheckBox(vi.Graphics, vi.CheckBounds, state | ButtonState.Flat);
        }
    }
}
