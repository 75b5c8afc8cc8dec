// Stand-in for the DevExpress WinForms controls of namespaces DevExpress.XtraEditors.Controls,
// DevExpress.XtraEditors.ViewInfo and DevExpress.XtraEditors.Drawing, written on System.Windows.Forms.
// Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Combo, Ellipsis, Close, OK, Delete, Plus, Minus, Search, Clear, DropDown, Down, Up, Left, Right }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum CheckStyles { Standard, Radio, UserDefined }
    public enum StyleIndeterminate { Grayed, Unchecked, Inactive }
    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }
    public enum CameraMenuItemVisibility { Auto, Always, Never }
    public enum PopupCloseMode { Normal, Cancel, Immediate, CloseUpKey, ButtonClick }
    public enum StringId { CheckChecked, CheckUnchecked, CheckIndeterminate, OK, Cancel, LookUpEditValueIsNull, InvalidValueText }

    /// <summary>编辑器文字的本地化（Localizer.Active 可换成子类）</summary>
    public class Localizer
    {
        static Localizer active = new Localizer();
        public static Localizer Active { get { return active; } set { active = value ?? new Localizer(); } }

        public virtual string GetLocalizedString(StringId id)
        {
            switch (id)
            {
                case StringId.OK: return "OK";
                case StringId.Cancel: return "Cancel";
                case StringId.CheckChecked: return "Checked";
                case StringId.CheckUnchecked: return "Unchecked";
                case StringId.CheckIndeterminate: return "Indeterminate";
                case StringId.InvalidValueText: return "Invalid Value";
                default: return "";
            }
        }
    }

    /// <summary>ButtonEdit 的按钮</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Visible = true; Enabled = true; }

        internal EditorButtonCollection Owner;
        ButtonPredefines kind;
        string caption = "";
        bool visible, enabled;
        public ButtonPredefines Kind { get { return kind; } set { kind = value; Changed(); } }
        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
        public object Tag { get; set; }
        public int Index { get { return Owner == null ? -1 : Owner.IndexOf(this); } }

        void Changed() { if (Owner != null) Owner.RaiseChanged(); }

        /// <summary>按钮上显示的文字</summary>
        internal string DisplayText
        {
            get
            {
                if (Kind == ButtonPredefines.Glyph) return Caption;
                switch (Kind)
                {
                    case ButtonPredefines.Combo:
                    case ButtonPredefines.DropDown:
                    case ButtonPredefines.Down: return "▼";
                    case ButtonPredefines.Up: return "▲";
                    case ButtonPredefines.Left: return "◄";
                    case ButtonPredefines.Right: return "►";
                    case ButtonPredefines.Close:
                    case ButtonPredefines.Delete:
                    case ButtonPredefines.Clear: return "×";
                    case ButtonPredefines.Plus: return "+";
                    case ButtonPredefines.Minus: return "-";
                    case ButtonPredefines.OK: return Localizer.Active.GetLocalizedString(StringId.OK);
                    case ButtonPredefines.Search: return "?";
                    default: return "...";
                }
            }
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
        public int IndexOf(EditorButton button) { return List.IndexOf(button); }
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
        public object this[int index] { get { return List[index]; } set { List[index] = value; } }
        public int Add(object item) { return List.Add(item); }
        public void AddRange(ICollection items)
        {
            BeginUpdate();
            foreach (object o in items) List.Add(o);
            EndUpdate();
        }
        public int IndexOf(object item) { return List.IndexOf(item); }
        public bool Contains(object item) { return List.Contains(item); }
        public void Remove(object item) { List.Remove(item); }
        public void Insert(int index, object item) { List.Insert(index, item); }
        public virtual void BeginUpdate() { updating++; }
        public virtual void EndUpdate() { if (--updating <= 0) { updating = 0; RaiseChanged(); } }
        protected void RaiseChanged() { if (updating == 0) CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnInsertComplete(int index, object value) { RaiseChanged(); }
        protected override void OnSetComplete(int index, object oldValue, object newValue) { RaiseChanged(); }
        protected override void OnRemoveComplete(int index, object value) { RaiseChanged(); }
        protected override void OnClearComplete() { RaiseChanged(); }
    }

    /// <summary>ImageComboBox 的一项：显示文字、值、图片序号</summary>
    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() : this("", null, -1) { }
        public ImageComboBoxItem(string description, object value) : this(description, value, -1) { }
        public ImageComboBoxItem(string description, object value, int imageIndex)
        {
            Description = description;
            Value = value;
            ImageIndex = imageIndex;
        }
        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }
        public override string ToString() { return Description; }
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public new ImageComboBoxItem this[int index] { get { return (ImageComboBoxItem)List[index]; } set { List[index] = value; } }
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
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public CheckedListBoxItem(object value, string description, CheckState checkState) : this(value, description) { this.checkState = checkState; }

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
        public CheckedListBoxItem this[int index] { get { return (CheckedListBoxItem)List[index]; } }
        public int Add(CheckedListBoxItem item) { return List.Add(item); }
        public void AddRange(CheckedListBoxItem[] items) { foreach (CheckedListBoxItem i in items) List.Add(i); }
        internal void OnItemChanged() { CollectionChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnInsertComplete(int index, object value) { ((CheckedListBoxItem)value).Owner = this; OnItemChanged(); }
        protected override void OnRemoveComplete(int index, object value) { ((CheckedListBoxItem)value).Owner = null; OnItemChanged(); }
        protected override void OnClearComplete() { OnItemChanged(); }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
    }

    public class RadioGroupItemCollection : CollectionBase
    {
        public RadioGroupItem this[int index] { get { return (RadioGroupItem)List[index]; } }
        public int Add(RadioGroupItem item) { return List.Add(item); }
        public void AddRange(RadioGroupItem[] items) { foreach (RadioGroupItem i in items) List.Add(i); }
    }

    /// <summary>LookUpEdit 下拉里的一列</summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName, string caption) : this(fieldName, caption, 20) { }
        public LookUpColumnInfo(string fieldName, string caption, int width)
        {
            FieldName = fieldName;
            Caption = caption;
            Width = width;
            Visible = true;
        }
        public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment)
            : this(fieldName, caption, width)
        {
            FormatType = formatType;
            FormatString = formatString;
            Visible = visible;
            Alignment = alignment;
        }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }
        public bool Visible { get; set; }
        public HorzAlignment Alignment { get; set; }
    }

    public class LookUpColumnInfoCollection : CollectionBase
    {
        public LookUpColumnInfo this[int index] { get { return (LookUpColumnInfo)List[index]; } }
        public int Add(LookUpColumnInfo column) { return List.Add(column); }
        public void AddRange(LookUpColumnInfo[] columns) { foreach (LookUpColumnInfo c in columns) List.Add(c); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode closeMode) { CloseMode = closeMode; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode)
        {
            Value = value;
            AcceptValue = acceptValue;
            CloseMode = closeMode;
        }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class AddNewValueEventArgs : EventArgs
    {
        public object NewValue { get; set; }
        public bool Cancel { get; set; }
    }
    public delegate void AddNewValueEventHandler(object sender, AddNewValueEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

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
        public CheckEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit item) { Item = item; }
        public DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit Item { get; }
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

        internal CheckState State { get { return Item.GetCheckState(EditValue); } }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(CheckEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds)
        {
            ViewInfo = viewInfo;
            Cache = cache;
            Bounds = bounds;
        }
        public CheckEditViewInfo ViewInfo { get; }
        public GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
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
            ControlPaint.DrawCheckBox(vi.Graphics, vi.CheckBounds, state | ButtonState.Flat);
        }
    }
}
