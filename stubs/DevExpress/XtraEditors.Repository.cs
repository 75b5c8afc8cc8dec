// Stand-in for the DevExpress WinForms controls of namespace DevExpress.XtraEditors.Repository
// (the editors' Properties objects, also used as GridColumn.ColumnEdit and BarEditItem.Edit),
// written on System.Windows.Forms. Called members only.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    public enum TimeEditStyle { SpinButtons, TouchUI }

    /// <summary>编辑器的属性集；独立使用时（表格列、工具条）由宿主转发事件</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool readOnly, autoHeight = true;
        string nullText = "";

        public RepositoryItem() { Appearance.Changed += (s, e) => OnPropertiesChanged(); }
        public string Name { get; set; }
        /// <summary>编辑器高度按字体自动算出（设计器里的高度不用）</summary>
        public bool AutoHeight { get { return autoHeight; } set { autoHeight = value; OnPropertiesChanged(); } }
        public BorderStyles BorderStyle { get; set; }
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
        public string NullText { get { return nullText; } set { nullText = value ?? ""; OnPropertiesChanged(); } }

        public event EventHandler EditValueChanged;
        public event KeyEventHandler KeyDown;
        internal event EventHandler PropertiesChanged;

        public virtual void BeginInit() { }
        public virtual void EndInit() { OnPropertiesChanged(); }

        /// <summary>值的显示文字</summary>
        public virtual string GetDisplayText(object editValue)
        {
            if (editValue == null || editValue is DBNull) return NullText;
            return DisplayFormat.GetDisplayText(editValue);
        }

        internal void OnPropertiesChanged() { PropertiesChanged?.Invoke(this, EventArgs.Empty); }
        internal void RaiseEditValueChanged(object sender, EventArgs e) { EditValueChanged?.Invoke(sender, e); }
        internal void RaiseKeyDown(object sender, KeyEventArgs e) { KeyDown?.Invoke(sender, e); }
    }

    public class RepositoryItemCollection : CollectionBase
    {
        public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }
        public int Add(RepositoryItem item) { return List.Add(item); }
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) List.Add(i); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        bool useSystemPasswordChar;
        int maxLength;

        string nullValuePrompt;
        public MaskProperties Mask { get; } = new MaskProperties();
        /// <summary>值为空时编辑器里显示的灰色提示</summary>
        public string NullValuePrompt { get { return nullValuePrompt; } set { nullValuePrompt = value; OnPropertiesChanged(); } }
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public bool ShowNullValuePromptWhenFocused { get; set; }
        public bool UseSystemPasswordChar { get { return useSystemPasswordChar; } set { useSystemPasswordChar = value; OnPropertiesChanged(); } }
        public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }
        public bool ValidateOnEnterKey { get; set; }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public RepositoryItemMemoEdit() { AutoHeight = false; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles textEditStyle;

        public RepositoryItemButtonEdit()
        {
            Buttons.AddDefault(new EditorButton(DefaultButtonKind));
            Buttons.CollectionChanged += (s, e) => OnPropertiesChanged();
        }
        internal virtual ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Ellipsis; } }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { ButtonClick?.Invoke(sender, e); }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        internal override ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Combo; } }
        public bool PopupSizeable { get; set; }
        public bool ShowPopupShadow { get; set; }
        public int PopupWidth { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox()
        {
            Items = CreateItemCollection();
            Items.CollectionChanged += (s, e) => OnPropertiesChanged();
        }
        public ComboBoxItemCollection Items { get; }
        public int DropDownRows { get; set; } = 7;
        internal virtual ComboBoxItemCollection CreateItemCollection() { return new ComboBoxItemCollection(); }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        internal override ComboBoxItemCollection CreateItemCollection() { return new ImageComboBoxItemCollection(); }
        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
        public object SmallImages { get; set; }
        public object LargeImages { get; set; }

        /// <summary>值对应项的文字；找不到项时显示值本身</summary>
        public override string GetDisplayText(object editValue)
        {
            ImageComboBoxItem item = Items.GetItem(editValue);
            return item != null ? item.Description : base.GetDisplayText(editValue);
        }
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        public RepositoryItemCheckedComboBoxEdit() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public char SeparatorChar { get; set; } = ',';
        public bool SelectAllItemVisible { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public bool ShowPopupCloseButton { get; set; } = true;
        public CheckedListBoxItemCollection GetItems() { return Items; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public RepositoryItemDateEdit()
        {
            DisplayFormat.FormatType = FormatType.DateTime;
            DisplayFormat.FormatString = "d";
            EditFormat.FormatType = FormatType.DateTime;
            EditFormat.FormatString = "d";
        }
        public DefaultBoolean VistaDisplayMode { get; set; }
        public DefaultBoolean VistaEditTime { get; set; }
        public RepositoryItemTimeEdit VistaTimeProperties { get; } = new RepositoryItemTimeEdit();
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();

        /// <summary>日期值按 DisplayFormat 显示</summary>
        public override string GetDisplayText(object editValue)
        {
            DateTime d;
            if (editValue is DateTime) d = (DateTime)editValue;
            else if (!(editValue is string) || !DateTime.TryParse((string)editValue, out d)) return base.GetDisplayText(editValue);
            return d.ToString(DateFormat);
        }

        internal string DateFormat { get { return string.IsNullOrEmpty(DisplayFormat.FormatString) ? "d" : DisplayFormat.FormatString; } }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        internal override ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Combo; } }
        public TimeEditStyle TimeEditStyle { get; set; }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        internal override ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Combo; } }
    }

    public class RepositoryItemCalcEdit : RepositoryItemPopupBase
    {
        public int Precision { get; set; } = 2;
    }

    public class RepositoryItemMemoExEdit : RepositoryItemPopupBase
    {
        public bool ShowIcon { get; set; } = true;
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        PictureSizeMode sizeMode;
        public PictureSizeMode SizeMode { get { return sizeMode; } set { sizeMode = value; OnPropertiesChanged(); } }
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
    }

    /// <summary>
    /// Empty in this stub, with no Items collection, unlike DevExpress, whose
    /// RepositoryItemRadioGroup holds the radio buttons it shows in Items.
    /// </summary>
    public class RepositoryItemRadioGroup : RepositoryItem { }

    /// <summary>勾选框：值与勾选状态的换算、QueryCheckStateByValue</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = "Check";
        bool allowGrayed;

        public string Caption { get { return caption; } set { caption = value ?? ""; OnPropertiesChanged(); } }
        public bool AllowGrayed { get { return allowGrayed; } set { allowGrayed = value; OnPropertiesChanged(); } }
        public CheckStyles CheckStyle { get; set; }
        public StyleIndeterminate NullStyle { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public Image PictureChecked { get; set; }
        public bool FullFocusRect { get; set; }

        public event QueryCheckStateByValueEventHandler QueryCheckStateByValue;
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;

        public object CreateViewInfo() { return new CheckEditViewInfo(this); }
        public object CreatePainter() { return new CheckEditPainter(); }

        /// <summary>值对应的勾选状态</summary>
        internal CheckState GetCheckState(object value)
        {
            QueryCheckStateByValueEventArgs e = new QueryCheckStateByValueEventArgs(value, CheckState.Unchecked);
            QueryCheckStateByValue?.Invoke(this, e);
            if (e.Handled) return e.CheckState;
            if (SameValue(value, ValueChecked)) return CheckState.Checked;
            if (SameValue(value, ValueUnchecked)) return CheckState.Unchecked;
            if (value == null || value is DBNull)
                return NullStyle == StyleIndeterminate.Unchecked ? CheckState.Unchecked : CheckState.Indeterminate;
            return AllowGrayed ? CheckState.Indeterminate : CheckState.Unchecked;
        }

        /// <summary>勾选状态对应的值</summary>
        internal object GetValue(CheckState state)
        {
            // Indeterminate always maps to null here, because this stub has no ValueGrayed
            // property; DevExpress stores the grayed state as ValueGrayed.
            return state == CheckState.Checked ? ValueChecked : state == CheckState.Unchecked ? ValueUnchecked : null;
        }

        internal void RaiseCheckedChanged(object sender, EventArgs e) { CheckedChanged?.Invoke(sender, e); }
        internal void RaiseCheckStateChanged(object sender, EventArgs e) { CheckStateChanged?.Invoke(sender, e); }

        static bool SameValue(object a, object b)
        {
            if (a == null || a is DBNull || b == null || b is DBNull) return (a == null || a is DBNull) && (b == null || b is DBNull);
            if (a.Equals(b)) return true;
            return string.Equals(Convert.ToString(a), Convert.ToString(b), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>下拉表（LookUpEdit / SearchLookUpEdit）：DataSource、DisplayMember、ValueMember</summary>
    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        object dataSource;
        string displayMember = "", valueMember = "";

        public object DataSource { get { return dataSource; } set { dataSource = value; OnDataSourceChanged(); OnPropertiesChanged(); } }
        public string DisplayMember { get { return displayMember; } set { displayMember = value ?? ""; OnPropertiesChanged(); } }
        public string ValueMember { get { return valueMember; } set { valueMember = value ?? ""; OnPropertiesChanged(); } }
        public bool ShowFooter { get; set; }
        public int DropDownRows { get; set; } = 7;

        internal virtual void OnDataSourceChanged() { }

        /// <summary>数据源的行（DataTable / DataView / BindingSource / 列表）</summary>
        internal IList GetRows()
        {
            object ds = dataSource;
            if (ds is IListSource ls) ds = ls.GetList();
            return ds as IList ?? new object[0];
        }

        internal static object GetField(object row, string member)
        {
            if (row == null) return null;
            if (string.IsNullOrEmpty(member)) return row;
            PropertyDescriptor pd = TypeDescriptor.GetProperties(row).Find(member, true);
            return pd == null ? null : pd.GetValue(row);
        }

        /// <summary>值所在的行号，找不到为 -1</summary>
        internal int FindRow(object value)
        {
            if (value == null || value is DBNull) return -1;
            IList rows = GetRows();
            string s = Convert.ToString(value);
            for (int i = 0; i < rows.Count; i++)
            {
                object v = GetField(rows[i], ValueMember);
                if (Equals(v, value) || v != null && Convert.ToString(v) == s) return i;
            }
            return -1;
        }

        public override string GetDisplayText(object editValue)
        {
            int i = FindRow(editValue);
            if (i < 0) return base.GetDisplayText(editValue);
            return Convert.ToString(GetField(GetRows()[i], DisplayMember));
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public bool ShowHeader { get; set; } = true;
    }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemLookUpEditBase
    {
        DevExpress.XtraGrid.Views.Base.ColumnView popupView;
        public bool ShowClearButton { get; set; } = true;
        public bool ShowAddNewButton { get; set; }

        /// <summary>下拉里显示数据的表格视图</summary>
        public DevExpress.XtraGrid.Views.Base.ColumnView PopupView
        {
            get { return popupView ?? (popupView = new DevExpress.XtraGrid.Views.Grid.GridView()); }
            set { popupView = value; }
        }
        public DevExpress.XtraGrid.Views.Grid.GridView View { get { return PopupView as DevExpress.XtraGrid.Views.Grid.GridView; } }

        /// <summary>首次绑定：视图还没有列时按数据源的字段建列</summary>
        internal override void OnDataSourceChanged()
        {
            if (PopupView.Columns.Count == 0) PopupView.PopulateColumns(GetRows());
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    /// <summary>
    /// Only three kinds of mask exist in this stub; DevExpress's MaskType also has kinds such as
    /// Simple, Regular and DateTime.
    /// </summary>
    public enum MaskType { None, Numeric, RegEx }

    /// <summary>输入掩码：RegEx / Numeric 掩码限制可输入的文字</summary>
    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool UseMaskAsDisplayFormat { get; set; }

        /// <summary>输入中的文字是否可接受（完整相配，或补一位数字后相配）</summary>
        internal bool Accepts(string text)
        {
            if (string.IsNullOrEmpty(text)) return true;
            switch (MaskType)
            {
                case MaskType.RegEx:
                    string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    // \R. 为本机的小数点
                    string pattern = "^(?:" + EditMask.Replace(@"\R.", System.Text.RegularExpressions.Regex.Escape(sep)) + ")$";
                    return System.Text.RegularExpressions.Regex.IsMatch(text, pattern)
                        || System.Text.RegularExpressions.Regex.IsMatch(text + "0", pattern);
                case MaskType.Numeric:
                    decimal d;
                    // A numeric mask ignores EditMask here and only checks that the text, or the
                    // text plus one digit, parses as a decimal; DevExpress reads EditMask as a
                    // numeric format such as "n2", which also limits digits and decimal places.
                    return decimal.TryParse(text, out d) || decimal.TryParse(text + "0", out d);
                default:
                    return true;
            }
        }
    }
}
