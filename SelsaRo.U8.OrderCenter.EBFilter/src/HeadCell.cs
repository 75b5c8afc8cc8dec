/*
 * Builds one filter-header cell: a caption label with one editor, or two editors forming a from–to
 * pair, chosen by the reference type stored in a CellInfo. Callers use GenerateCellByName, which
 * finds an item element in an XML config by its name attribute, fills CellInfo through
 * PubFuncFlt.SetCellInfoByNode and applies optional width overrides. GenerateCellControl then
 * creates the editors and LayOutHeadCell positions them. When RangeInput is "1", the designer's
 * second label and a second editor of the same kind sit to the right of the first. Date defaults
 * come from DescValue keywords split at "[####]", enum choices come from EnumExpression split at
 * "{##}" and "{#}", and Ctrl1 and Ctrl2 expose the editors so callers can read the values entered.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using SelsaRo.U8.OrderCenter.RefCtrl;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;


using SelsaRo.U8.OrderCenter.HttpHelper;
using System.Xml;
using System.Text.RegularExpressions;

#endregion

//开发者必读：
//		基本理念：此文件主要用来解析并呈现整个视图单头的页面元素;解析实体类CellInfo用来存储从浏览器端传来的参数值;
//		添加新控件：扩展单头元素类别：①在CellInfo.cs的CellRefType中添加新类型；②在PubFucn.cs中的SetCellInfoByNode()添加新类型转换参照；③在重载方法GenerateControlByType()添加新控件的创建方法；
namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public partial class HeadCell : XtraUserControl
    {
        /// <summary>
        /// Backing field for cellInfo. The constructor gives it an empty CellInfo, so RefType and
        /// IsRangeInput can be read before any XML has been applied.
        /// </summary>
        private CellInfo m_cellInfo;
        public CellInfo cellInfo
        {
            get { return m_cellInfo; }
            set { m_cellInfo = value; }
        }
        /// <summary>
        /// First editor, created once by GenerateControlByType. It stays null until
        /// GenerateCellControl runs, and LayOutHeadCell returns early while it is null.
        /// </summary>
        private Control ctrlFieldValue1;
        /// <summary>
        /// Upper-bound editor of a range. It is created only when RangeInput is "1" and the type
        /// supports ranges; CheckBox and CheckCombo never get one, so it stays null for them.
        /// </summary>
        private Control ctrlFieldValue2;
        public Control Ctrl1 {
            get { return ctrlFieldValue1; }
        }
        public Control Ctrl2 {
            get { return ctrlFieldValue2; }
        }
        /// <summary>
        /// Reads through cellInfo, so it reports whatever type SetCellInfoByNode wrote for this
        /// cell.
        /// </summary>
        public CellRefType RefType {
            get { return cellInfo.RefType; }
        }
        /// <summary>
        /// Per-cell width overrides. When one is null, layout falls back to the static CellInfo
        /// default of the same name.
        /// </summary>
        public int? CellCaptionWidth { get; set; }
        public int? CellEditorWidth { get; set; }
        public int? CellMarginWidth { get; set; }
        /// <summary>
        /// Passes straight through to cellInfo.RangeInput. It must be "1" before
        /// GenerateCellControl runs for a second editor to be created, because controls are
        /// generated only once.
        /// </summary>
        public string IsRangeInput {
            get {
                return cellInfo.RangeInput;
            }
            set {
                cellInfo.RangeInput = value;
            }
        }
        /// <summary>
        /// Interim height used during layout. Both layout methods finish by setting Height to 20.
        /// </summary>
        private const int CONTROL_HEIGHT = 25;
        private const int CAPTION_TOP = 0;
        /// <summary>
        /// Maps an enum item's value to that item's segment from the third part of EnumExpression.
        /// AddItemToComboBox fills it only when IsCustomSql is "1" and three parts exist, and on a
        /// duplicate value the first entry is kept.
        /// </summary>
        public Dictionary<string, string> dicItemSql = new Dictionary<string, string>();
        public HeadCell()
        {
            // Created before InitializeComponent so that no property reading cellInfo ever sees
            // null.
            m_cellInfo = new CellInfo();
            InitializeComponent();
        }
        private void HeadCell_Load(object sender, EventArgs e)
        {
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
        /// <summary>
        /// Same placement rules as LayOutHeadCell, but a checkbox gets a 65-wide cell and a 58-wide
        /// editor instead of 80 and 75. There is no null check, so GenerateCellControl must have
        /// run first.
        /// </summary>
        public void LayOutHeadCellA()
        {
            // Each width uses the cell's own override when set, otherwise the shared CellInfo
            // default.
            var MarginWidth = CellMarginWidth ?? CellInfo.CellMarginWidth;    //左右边距
            var CaptionWidth = CellCaptionWidth ?? CellInfo.CellCaptionWidth;	 //标签宽度
            var EditorWidth = CellEditorWidth ?? CellInfo.CellEditorWidth;	//输入框宽度
            ctrlFieldValue1.Visible = true;
            ctrlFieldValue1.BringToFront();
            // A checkbox shows its caption itself, so both labels are removed and the editor is
            // docked to fill the cell.
            if (cellInfo.RefType == CellRefType.CheckBox)
            {
                this.Controls.Remove(labelCaption1);
                this.Controls.Remove(labelCaption2);
                ctrlFieldValue1.Top = 0;
                this.Width = 65;
                ctrlFieldValue1.Width = 58;
                ctrlFieldValue1.Dock = DockStyle.Fill;
            }
            else
            {
                // The caption falls back to EdtName when empty. The designer turns off auto-size
                // on the label, so the tooltip is what shows text that does not fit.
                labelCaption1.Text = string.IsNullOrEmpty(cellInfo.Caption) ? cellInfo.EdtName : cellInfo.Caption;
                PubFuncFlt.SetToolTip(labelCaption1, labelCaption1.Text);
                this.Height = CONTROL_HEIGHT;
                labelCaption1.Top = 0;
                labelCaption1.Left = MarginWidth;
                ctrlFieldValue1.Top = 0;
                ctrlFieldValue1.Left = (labelCaption1.Left + CaptionWidth);
                ctrlFieldValue1.Width = EditorWidth;
                this.Width = ctrlFieldValue1.Left + ctrlFieldValue1.Width;
                ctrlFieldValue1.Visible = true;
                ctrlFieldValue1.BringToFront();
                //RangeInput
                if (cellInfo.RangeInput == "1")
                {
                    // Range mode shows the second label and editor on the same row, right of the
                    // first editor.
                    labelCaption2.Visible = true;
                    ctrlFieldValue2.Visible = true;
                    ctrlFieldValue2.BringToFront();

                    labelCaption2.Top = labelCaption1.Top;
                    labelCaption2.Left = (ctrlFieldValue1.Left + ctrlFieldValue1.Width + MarginWidth);
                    ctrlFieldValue2.Top = ctrlFieldValue1.Top;
                    ctrlFieldValue2.Left = labelCaption2.Left + CaptionWidth;  //文本框左边间距

                    ctrlFieldValue2.Width = ctrlFieldValue1.Width;
                    this.Width = ctrlFieldValue2.Left + ctrlFieldValue2.Width;
                }
                else
                {
                    labelCaption1.Visible = true;
                    labelCaption2.Visible = false;
                    this.Width = ctrlFieldValue1.Left + ctrlFieldValue1.Width;
                }
            }
            // This final height replaces the CONTROL_HEIGHT set earlier in the method.
            this.Height = 20;
        }
        /// <summary>
        /// Positions the labels and editors left to right on one row and sizes the cell to end
        /// exactly at the last editor's right edge.
        /// </summary>
        public void LayOutHeadCell()
        {
            var MarginWidth = CellMarginWidth ?? CellInfo.CellMarginWidth;    //左右边距
            var CaptionWidth = CellCaptionWidth ?? CellInfo.CellCaptionWidth;	 //标签宽度
            var EditorWidth = CellEditorWidth ?? CellInfo.CellEditorWidth;	//输入框宽度
            // Returns without any layout while no editor exists, that is before
            // GenerateCellControl has created one.
            if (ctrlFieldValue1 == null)
                return;
            ctrlFieldValue1.Visible = true;
            ctrlFieldValue1.BringToFront();
            // A checkbox carries its own caption, so both labels leave the control and the editor
            // fills a fixed 80-wide cell.
            if (cellInfo.RefType == CellRefType.CheckBox)
            {
                this.Controls.Remove(labelCaption1);
                this.Controls.Remove(labelCaption2);
                ctrlFieldValue1.Top = 0;
                this.Width = 80;
                ctrlFieldValue1.Width = 75;
                ctrlFieldValue1.Dock = DockStyle.Fill;
            }
            else
            {
                // The caption falls back to EdtName when empty, and the tooltip repeats the full
                // text because the label is not auto-sized.
                labelCaption1.Text = string.IsNullOrEmpty(cellInfo.Caption) ? cellInfo.EdtName : cellInfo.Caption;
                PubFuncFlt.SetToolTip(labelCaption1, labelCaption1.Text);
                this.Height = CONTROL_HEIGHT;
                labelCaption1.Top = 0;
                // Example with margin 5, caption 80 and editor 120: the label sits at x=5, the
                // editor at 85, and the cell is 205 wide.
                labelCaption1.Left = MarginWidth;
                ctrlFieldValue1.Top = 0;
                ctrlFieldValue1.Left = (labelCaption1.Left + CaptionWidth);
                ctrlFieldValue1.Width = EditorWidth;
                this.Width = ctrlFieldValue1.Left + ctrlFieldValue1.Width;
                ctrlFieldValue1.Visible = true;
                ctrlFieldValue1.BringToFront();
                //RangeInput （：左右两个
                if (cellInfo.RangeInput == "1")
                {
                    // Range mode adds the second label and a second editor to the same row.
                    labelCaption2.Visible = true;
                    ctrlFieldValue2.Visible = true;
                    ctrlFieldValue2.BringToFront();

                    labelCaption2.Top = labelCaption1.Top;
                    // Continuing the example: the second label sits at 205+5=210, the second
                    // editor at 290 with width 120, and the cell grows to 410.
                    labelCaption2.Left = (ctrlFieldValue1.Left + ctrlFieldValue1.Width + MarginWidth);
                    ctrlFieldValue2.Top = ctrlFieldValue1.Top;
                    ctrlFieldValue2.Left = labelCaption2.Left + CaptionWidth;  //文本框左边间距
                    ctrlFieldValue2.Width = ctrlFieldValue1.Width;
                    this.Width = ctrlFieldValue2.Left + ctrlFieldValue2.Width;
                }
                else
                {
                    // Single mode hides the second label, which the designer always creates.
                    labelCaption1.Visible = true;
                    labelCaption2.Visible = false;
                    this.Width = ctrlFieldValue1.Left + ctrlFieldValue1.Width;
                }


            }
            // The final height is always 20, whichever branch ran.
            this.Height = 20;
        }
        #region 开发者可按需改造
        /// <summary>
        /// 控件过来是textchange清空内容，过来需要editvalue=null，要求控件editvalue清空时 text为null，当前式控件类型是popup之类的
        /// </summary>
        private void CtrlFieldValue1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MessageBox.Show(@"这里添加双击事件绑定控件全选，界面上没有控件，需要预设后调试：方法是找到该控件类型，转换后设置全选");
        }
        private void CtrlFieldValue1_KeyDownEvent(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == (int)Keys.Enter)
            {
                MessageBox.Show(@"这里添加回车事件绑定下拉框选项//界面上默认没有该类控件，需要预设后调试：方法是找到该控件类型，转换后设置下拉框索引绑定内容值，即设置选项为当前值的索引，若需要模糊绑定，同理加上textchange事件");
            }
        }

        /// <summary>
        /// Attached only to the default-branch TextEdit, so the cast holds. It selects all of the
        /// text on double-click.
        /// </summary>
        private void CtrlFieldValue1_DoubleClick(object sender, EventArgs e)
        {
            ((TextEdit)ctrlFieldValue1).SelectAll();
        }

        /// <summary>
        /// Backspace clears the second editor's value to null. If the popup is open, it also sends
        /// a left click at (0,0) to the editor. It is attached only when the editor is a
        /// PopupBaseEdit, so the as-cast yields an object there.
        /// </summary>
        private void CtrlFieldValue2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                var p = sender as PopupBaseEdit;
                p.EditValue = null;  //弹窗类型控件可行
                if (p.IsPopupOpen)
                {
                    p.SendMouse(new Point(0, 0), MouseButtons.Left);
                }
            }
        }
        /// <summary>
        /// Backspace handling for the first editor: same behaviour as the second editor's handler,
        /// but it returns when the sender is not a PopupBaseEdit.
        /// </summary>
        private void CtrlFieldValue1_KeyDown(object sender, KeyEventArgs e){
            if (e.KeyCode == Keys.Back)
            {
                var p = sender as PopupBaseEdit;
                if (p == null) return;
                p.EditValue = null;  //弹窗类型控件可行
                if (p.IsPopupOpen)
                {
                    p.SendMouse(new Point(0, 0), MouseButtons.Left);
                }
            }
        }
        /// <summary>
        /// 生成控件
        /// </summary>
        public void GenerateCellControl()
        {
            // Guard that keeps generation to one run: calling this again does not add duplicate
            // editors.
            if (ctrlFieldValue1 == null)
                GenerateControlByType(cellInfo.RefType, cellInfo.Caption);
        }
        /// <summary>
        /// 输入框类型细分新建方法
        /// </summary>
        /// <param name="reftype"></param>
        private void GenerateControlByType(CellRefType reftype, string caption)
        {
            // Each branch makes the first editor and, for range-capable types with RangeInput "1",
            // a second one of the same kind. Any type not listed falls to a plain 100x20 TextEdit.
            switch (reftype)
            {
                case CellRefType.Refer:
                     // bheader "1" gives true and any other value gives false, and both editors
                     // share the same RefId and field name.
                     ctrlFieldValue1 = CreateRefCtrl(cellInfo.RefId, cellInfo.FieldName, cellInfo.bheader == "1" ? true : false);
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreateRefCtrl(cellInfo.RefId, cellInfo.FieldName, cellInfo.bheader == "1" ? true : false);
                    break;
                case CellRefType.PopRefer:
                    ctrlFieldValue1 = CreatePopRefCtrl(cellInfo.RefId);
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreatePopRefCtrl(cellInfo.RefId);
                    break;
                case CellRefType.Date:
                    // Index 1 takes the start default and index 2 the end default from
                    // GetDateDefaultValue.
                    ctrlFieldValue1 = CreateDateEdit(1);
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreateDateEdit(2);
                    break;
                case CellRefType.DateTime:
                    ctrlFieldValue1 = CreateDateTimeEdit(1);
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreateDateTimeEdit(2);
                    break;
                case CellRefType.Time:
                    ctrlFieldValue1 = CreateTimeEdit();
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreateTimeEdit();
                    break;
                case CellRefType.Number:
                    ctrlFieldValue1 = CreateCalcEdit();
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreateCalcEdit();
                    break;
                case CellRefType.Enum:
                    ctrlFieldValue1 = CreateImageComboBoxEdit();
                    if (cellInfo.RangeInput == "1")
                        ctrlFieldValue2 = CreateImageComboBoxEdit();
                    break;
                case CellRefType.CheckBox:
                    // The caption is passed so the checkbox shows its own text in place of the
                    // labels.
                    ctrlFieldValue1 = CreateCheckEdit(caption);
                    break;
                case CellRefType.CheckCombo:
                    ctrlFieldValue1 = CreateCheckCombox();
                    break;
                default:
                    ctrlFieldValue1 = new TextEdit();
                    ctrlFieldValue1.DoubleClick += CtrlFieldValue1_DoubleClick;
                    ctrlFieldValue1.Size = new Size(100, 20);
                    if (cellInfo.RangeInput == "1") {
                        ctrlFieldValue2 = new TextEdit();
                        ctrlFieldValue1.DoubleClick += CtrlFieldValue1_DoubleClick;
                    }
                    break;
            }
            // The Backspace-clear handlers are attached only to popup-based editors, matching the
            // PopupBaseEdit cast inside them.
            if (ctrlFieldValue1 is PopupBaseEdit)
                ctrlFieldValue1.KeyDown += CtrlFieldValue1_KeyDown;
            this.Controls.Add(ctrlFieldValue1);
            // The second editor joins the control collection only in range mode, after its handler
            // is attached.
            if (cellInfo.RangeInput == "1") {
                if (ctrlFieldValue2 is PopupBaseEdit)
                    ctrlFieldValue2.KeyDown += CtrlFieldValue2_KeyDown;
                this.Controls.Add(ctrlFieldValue2);
            }
        }
        //多选下拉框的创建
        private CheckedComboBoxEdit CreateCheckCombox()
        {
            // The comma separator matches the comma split that AddItemToCheckComboBox uses to pick
            // the initially checked values from DefaultValue.
            CheckedComboBoxEdit ccbox = new CheckedComboBoxEdit();
            ccbox.Properties.SeparatorChar = ',';
            ccbox.Properties.SelectAllItemVisible = false;   //全选  隐藏
            ccbox.Properties.ShowButtons = false;
            ccbox.Properties.ShowPopupCloseButton = false;
            ccbox.Properties.ShowPopupShadow = false;
            ccbox.Properties.PopupSizeable = false;
            // Items are added after the popup options are set, and initial checks are applied from
            // DefaultValue inside this call.
            AddItemToCheckComboBox(ccbox);
            return ccbox;
        }
        //checkbox创建
        private CheckEdit CreateCheckEdit(string caption)
        {
            CheckEdit cbBox = new CheckEdit();
            // "onlyTwo" in DefaultValue gives a two-state box: DescValue "uncheck" starts it
            // unchecked, and any other DescValue starts it checked.
            if (cellInfo.DefaultValue == "onlyTwo")  //两值时
            {
                cbBox.Properties.AllowGrayed = false;  //不确定状态
                cbBox.Properties.Caption = caption;
                cbBox.Properties.CheckStyle = CheckStyles.Standard;
                if (cellInfo.DescValue == "uncheck")
                {
                    cbBox.CheckState = CheckState.Unchecked;
                }
                else
                {
                    cbBox.CheckState = CheckState.Checked;  //待检查
                }
            }
            else
            {
                // Otherwise three states are allowed, and the box starts indeterminate only when
                // DefaultValue is "Indeterminate".
                cbBox.Properties.AllowGrayed = true;  //不确定状态
                cbBox.Properties.Caption = caption;
                cbBox.Properties.CheckStyle = CheckStyles.Standard;
                if (cellInfo.DefaultValue == "Indeterminate")
                    cbBox.CheckState = CheckState.Indeterminate;  //待检查
            }
            return cbBox;
        }
        //创建按钮弹窗参照对象
        private PopRefCtrl CreatePopRefCtrl(string refId)
        {
            bool IsSingleSelect = true;
            // MultSelect "1" turns on multi-select. Any other value, including null, keeps single
            // select.
            IsSingleSelect = cellInfo.MultSelect == "1" ? false : true;
            //弹窗参照新建调用
            PopRefCtrl PopReferEr = new PopRefCtrl
            {
                RefId = refId,
                Fieldname = cellInfo.FieldName,
                ReturnField = cellInfo.ReturnField,
                SessionId = HttpHelper.HttpHelper.SessionKey,
                OriUrl = PubFuncFlt.OriUrl,
                m_Helper = PubFuncFlt.m_Helper,
                IsSingleSelect = IsSingleSelect
            };
            return PopReferEr;
        }
        //创建数值
        private CalcEdit CreateCalcEdit()
        {
            CalcEdit numEdit = new CalcEdit();
            // DefaultValue is assigned as the starting value. Up to 6 decimal places and 20
            // characters are allowed, and a null entry lets the filter stay blank.
            numEdit.EditValue = cellInfo.DefaultValue;
            numEdit.Properties.Precision = 6;
            numEdit.Properties.MaxLength = 20;
            numEdit.Properties.AllowNullInput = DefaultBoolean.True;
            return numEdit;
        }
        //创建参照框
        private RefCtrl.EBRefCtrl CreateRefCtrl(string id, string fieldName, bool bHeader)
        {
            // The reference editor is told to read local data, and bHeader comes from the cell's
            // bheader flag.
            RefCtrl.EBRefCtrl editRefMain = new RefCtrl.EBRefCtrl
            {
                RefId = id,
                OriUrl = PubFuncFlt.OriUrl,
                SourceFrom = DataSourceFrom.LocalData,
                m_Helper = PubFuncFlt.m_Helper,
                editFieldName = fieldName,
                bHeader = bHeader
            };
            return editRefMain;
        }
        //创建DataEdit控件
        private DateEdit CreateDateEdit(int index)
        {
            DateEdit commDateEdit = new DateEdit();
            // Display and edit both use year-month-day with no time part.
            commDateEdit.Properties.DisplayFormat.FormatString = "yyyy-MM-dd";
            commDateEdit.Properties.EditFormat.FormatString = "yyyy-MM-dd";
            commDateEdit.EditValue = GetDateDefaultValue(index);
            return commDateEdit;
        }
        //创建TimeEdit控件
        private TimeEdit CreateTimeEdit()
        {
            TimeEdit timeEdit = new TimeEdit();
            // Uses the touch-style time picker, and the mask is also used as the display format.
            timeEdit.Properties.TimeEditStyle = TimeEditStyle.TouchUI;
            timeEdit.Properties.Mask.UseMaskAsDisplayFormat = true;
            return timeEdit;
        }

        //创建DateTimePicker控件
        private DateTimePicker CreateDateTimePicker()
        {
            // Builds a standard WinForms picker in a custom format with hh, the 12-hour hour, at a
            // fixed 150x21 size.
            DateTimePicker dateTimePicker = new DateTimePicker();
            dateTimePicker.CustomFormat = "yyyy-MM-dd hh:mm:ss";
            dateTimePicker.Format = DateTimePickerFormat.Custom;
            dateTimePicker.Size = new Size(150, 21);
            return dateTimePicker;
        }

        //创建DateTimeEdit控件
        private DateEdit CreateDateTimeEdit(int index)
        {
            DateEdit dateEdit = new DateEdit();
            // One format string drives display, edit and mask so that typed and shown values
            // agree.
            string fmt = "yyyy-MM-dd HH:mm:ss";
            dateEdit.Properties.DisplayFormat.FormatString = fmt;
            dateEdit.Properties.DisplayFormat.FormatType = FormatType.DateTime;
            dateEdit.Properties.EditFormat.FormatString = fmt;
            dateEdit.Properties.EditFormat.FormatType = FormatType.DateTime;
            dateEdit.Properties.Mask.EditMask = fmt;
            // Turns on the Vista-style calendar with an HH:mm:ss time section.
            dateEdit.Properties.VistaDisplayMode = DefaultBoolean.True;
            dateEdit.Properties.VistaEditTime = DefaultBoolean.True;
            dateEdit.Properties.VistaTimeProperties.DisplayFormat.FormatString = "HH:mm:ss";
            dateEdit.Properties.VistaTimeProperties.DisplayFormat.FormatType = FormatType.DateTime;
            dateEdit.Properties.VistaTimeProperties.EditFormat.FormatString = "HH:mm:ss";
            dateEdit.Properties.VistaTimeProperties.EditFormat.FormatType = FormatType.DateTime;
            dateEdit.Properties.VistaTimeProperties.Mask.EditMask = "HH:mm:ss";
            // The start bound is set to midnight of its default day and the end bound to 23:59:59
            // of its day, so a range whose two defaults fall on the same day covers that whole
            // day. Both are assigned as strings.
            if (index == 1)
            {
                DateTime? start_date = GetDateDefaultValue(index);
                if (start_date != null)
                    dateEdit.EditValue = start_date.Value.ToString("yyyy-MM-dd") + " 00:00:00";
                else
                    dateEdit.EditValue = null;
            }
            if (index == 2)
            {
                DateTime? end_date = GetDateDefaultValue(index);
                if (end_date != null)
                    dateEdit.EditValue = end_date.Value.ToString("yyyy-MM-dd") + " 23:59:59";
                else
                    dateEdit.EditValue = null;
            }
            return dateEdit;
        }
        //创建ImageComboBoxEdit控件
        private ImageComboBoxEdit CreateImageComboBoxEdit()
        {
            ImageComboBoxEdit comboBoxEdit = new ImageComboBoxEdit();
            // Items are added before EditValue is set, so the default value can match an item's
            // value.
            AddItemToComboBox(comboBoxEdit);
            comboBoxEdit.EditValue = cellInfo.DefaultValue;
            return comboBoxEdit;
        }

        /// <summary>
        /// 字符串类型转换成dateTime类型
        /// </summary>
        /// <param name="strVal"></param>
        /// <returns></returns>
        private DateTime? DateDescToVal(string strVal)
        {
            // Turns a date keyword or a day offset into a date. Null or empty input gives null.
            if (string.IsNullOrEmpty(strVal)) return null;
            DateTime dtNow = DateTime.Now;
            // Lower-casing makes keywords case-insensitive, but they match only in the exact
            // spellings listed here.
            switch (strVal.ToLower())
            {
                case "beforeyestoday":
                    // Relative keywords add days to the current moment, so the time of day is
                    // kept.
                    return dtNow.AddDays(-2);
                case "yestoday":
                    return dtNow.AddDays(-1);
                case "today":
                    return dtNow;
                case "tomorrow":
                    return dtNow.AddDays(1);
                case "aftertomorrow":
                    return dtNow.AddDays(2);
                case "twoweeksbefore":
                    return dtNow.AddDays(-14);
                case "weekbefore":
                    return dtNow.AddDays(-7);
                case "weekafter":
                    return dtNow.AddDays(7);
                case "towweeksafter":
                    return dtNow.AddDays(14);
                case "10daysbefore":
                    return dtNow.AddDays(-10);
                case "10daysafter":
                    return dtNow.AddDays(10);
                case "firstdayofmonth":
                    // Unlike the other keywords, this one returns midnight.
                    return new DateTime(dtNow.Year, dtNow.Month, 1);
                case "lastdayofmonth":
                    // Example: on day 10 of a 31-day month it adds 21 days and lands on day 31,
                    // keeping the time of day.
                    return dtNow.AddDays(DateTime.DaysInMonth(dtNow.Year, dtNow.Month) - dtNow.Day);
                case "":
                    return null;
                // Any other text is read as a day offset, so "-3" means three days ago. Text that
                // is not a number leaves days at 0, which means now.
                default:
                    int days;
                    int.TryParse(strVal, out days);
                    return dtNow.AddDays(days);
            }
        }
        //获取默认值
        private DateTime? GetDateDefaultValue(int index)
        {
            try
            {
                // A null DescValue throws here, and the catch turns that into null.
                string descVal = cellInfo.DescValue.Trim();

                // With no descriptor, DefaultValue is read as a literal date. Text that cannot be
                // parsed gives null.
                if (string.IsNullOrEmpty(descVal) || descVal == "[####]")
                {
                    DateTime dateVal;
                    if (DateTime.TryParse(cellInfo.DefaultValue, out dateVal))
                    {
                        return dateVal;
                    }
                        
                    else
                        return null;
                }
                   
                // Example: "firstdayofmonth[####]today" gives the first of the month as the start
                // and now as the end. A descriptor with no separator has one part, so index 2
                // throws and the catch returns null.
                string[] descs = System.Text.RegularExpressions.Regex.Split(descVal, @"\[####\]", RegexOptions.IgnoreCase); //[####]
                if (index == 1)
                {
                    return DateDescToVal(descs[0]);
                }
                else if (index == 2)
                {
                    return DateDescToVal(descs[1]);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        //添加枚举值
        private void AddItemToCheckComboBox(CheckedComboBoxEdit box)
        {
            // Layout of EnumExpression: the values part, then "{##}", then the descriptions part,
            // each split by "{#}". Example: "1{#}2{##}Yes{#}No" gives items (1, Yes) and (2, No).
            // Here rightS holds the values and leftS the descriptions.
            string expression = cellInfo.EnumExpression;
            string[] expressions = Regex.Split(expression, "{##}", RegexOptions.IgnoreCase);  //{##}
            // With fewer than two parts the box is left untouched and empty.
            if (expressions.Length < 2)
            {
                return;
            }
            if (expressions.Length >= 2)
            {
                string[] rightS = Regex.Split(expressions[0], "{#}", RegexOptions.IgnoreCase);  //{#}
                string[] leftS = Regex.Split(expressions[1], "{#}", RegexOptions.IgnoreCase);
                string[] btnS = null;
                if (expressions.Length == 3 && (cellInfo.IsCustomSql == "1"))  //添加模糊绑定
                {
                    btnS = Regex.Split(expressions[2], "{#}", RegexOptions.IgnoreCase);
                }
                List<CheckedListBoxItem> cmbDataSource = new List<CheckedListBoxItem>();
                // When the value and description counts differ, no items are built. The list is
                // still cleared below, so the box ends up empty.
                if (rightS.Length == leftS.Length)
                {
                    for (int i = 0; i < rightS.Length; i++)
                    {
                        CheckedListBoxItem cmb = new CheckedListBoxItem();
                        cmb.Description = leftS[i];
                        cmb.Value = rightS[i];
                        cmbDataSource.Add(cmb);
                    }
                }
                box.Properties.Items.Clear();       
                box.Properties.Items.AddRange(cmbDataSource.ToArray());
                // Runs after AddRange, so it checks only the items just added.
                foreach (CheckedListBoxItem item in box.Properties.GetItems())  //获取对应的box的初始化
             {
                 // An item is checked when its value is one of the comma-separated values in
                 // DefaultValue, for example "2" in "1,2".
                 if (!string.IsNullOrEmpty(cellInfo.DefaultValue) && cellInfo.DefaultValue.Split(',').Select(s => s.Trim()).Contains(item.Value.ToString()))
                 {
                     item.CheckState =  CheckState.Checked;
                 }
             }
            }
        }
        //添加枚举值
        private void AddItemToComboBox(ImageComboBoxEdit box)
        {
            // Same EnumExpression layout as the checked combo, but items are added directly
            // without clearing earlier ones.
            string expression = cellInfo.EnumExpression;
            string[] expressions = Regex.Split(expression, "{##}", RegexOptions.IgnoreCase);  //{##}
            if (expressions.Length < 2)
            {
                return;
            }
            if (expressions.Length >= 2)
            {
                string[] rightS = Regex.Split(expressions[0], "{#}", RegexOptions.IgnoreCase);  //{#}
                string[] leftS = Regex.Split(expressions[1], "{#}", RegexOptions.IgnoreCase);
                string[] btnS = null;
                if (expressions.Length == 3 && (cellInfo.IsCustomSql == "1"))  //添加模糊绑定
                {
                    btnS = Regex.Split(expressions[2], "{#}", RegexOptions.IgnoreCase);
                }
                // When the value and description counts differ, nothing is added.
                if (rightS.Length == leftS.Length)
                {
                    for (int i = 0; i < rightS.Length; i++)
                    {
                        // ImageComboBoxItem takes the description first, then the value.
                        box.Properties.Items.Add(new ImageComboBoxItem(leftS[i], rightS[i]));
                        // A third-part segment is stored only where one exists at the same index,
                        // so a shorter third part leaves later values without an entry.
                        if ((btnS != null) && (btnS.Length > i))
                        {
                            if (!dicItemSql.ContainsKey(rightS[i]))
                                dicItemSql.Add(rightS[i], btnS[i]);
                        }
                    }
                }
            }
        }
        #endregion
        #region Generate Items
        /// <summary>
        /// 构造嵌套其中的单头元素
        /// </summary>
        private void GenerateCellByXmlNode(XmlNode node, int? captionWidth = null, int? marginWidth = null, int? editorWidth = null)
        {
            // Fills cellInfo from the node. The width overrides below are applied only when given,
            // so values already set stay otherwise.
            PubFuncFlt.SetCellInfoByNode(this, node);
            if (captionWidth.HasValue)
                this.CellCaptionWidth = captionWidth;
            if (marginWidth.HasValue)
                this.CellMarginWidth = marginWidth;
            if (editorWidth.HasValue)
                this.CellEditorWidth = editorWidth;
            // Generation must come before layout, because layout needs the editors to exist.
            GenerateCellControl();  //生成控件
            LayOutHeadCell();      //布局控件
            this.BringToFront();
        }
        /// <summary>
        /// 通过读取Filter/Config/HeadCellsConfig.xml文件来生成相应的单头元素
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private XmlNode GetHeadCellsNode(string name, XmlDocument dom = null)
        {
            // Without a document this loads the config file on every call. The overload that takes
            // a document lets callers reuse one loaded document across many cells.
            if (dom == null) {
                dom = new XmlDocument();
                dom.Load(PubFuncFlt.strHeadCellsConfigPath);
            }
            // Absolute path to the first item under root whose name attribute equals name, which
            // is placed inside double quotes. It returns null when no item matches.
            return dom.DocumentElement.SelectSingleNode("/root/item[@name=\"" + name + "\"]");
        }

        /// <summary>
        /// Returns this so that construction and generation can be chained.
        /// </summary>
        public HeadCell GenerateCellByName(string name, int? captionWidth = null, int? marginWidth = null, int? editorWidth = null)
        {
            XmlNode node = GetHeadCellsNode(name, null);
            GenerateCellByXmlNode(node, captionWidth, marginWidth, editorWidth);
            return this;
        }
        /// <summary>
        /// 重载 ByName
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dom"></param>
        /// <param name="captionWidth"></param>
        /// <param name="marginWidth"></param>
        /// <param name="editorWidth"></param>
        /// <returns></returns>
        public HeadCell GenerateCellByName(string name, XmlDocument dom, int? captionWidth = null, int? marginWidth = null, int? editorWidth = null)
        {
            // Same as the other overload, but it searches the given document and does not reload
            // the file.
            XmlNode node = GetHeadCellsNode(name, dom);
            GenerateCellByXmlNode(node, captionWidth, marginWidth, editorWidth);
            return this;
        }
        #endregion
    }
}
