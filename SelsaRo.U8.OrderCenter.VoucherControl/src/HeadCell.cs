/*
 * Renders one header field of a voucher form as a user control: a caption label, a red "*" marker
 * for required fields, and one value editor whose kind depends on the HeadCellInfo in cellInfo
 * (inventory-code button, enum combo, numeric mask, date, time, memo, cascading area combo,
 * reference popup or plain text). LayOutHeadCell builds that editor on its first call, loads
 * cellInfo.fieldvalue into it and lays out the labels; CellState decides whether it can be edited.
 * User actions become events: a mouse click or loss of focus compares the editor against
 * cellInfo.fieldvalue and raises eventCellValueChanged, reference editors raise the refer events,
 * and the area combos raise EventAreaDataHandle so the host can load the next level. bTriggerEvent
 * and isSetDisplay are the two shared flags that silence these events while values are set from
 * code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.RefCtrl;
using DevExpress.Utils;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

namespace SelsaRo.U8.OrderCenter.VoucherControl
{
    public class HeadCell : XtraUserControl, IComparable
    {
        /// <summary>
        /// Raised by Btnedit_ButtonClick, which passes the sender and button arguments on
        /// unchanged.
        /// </summary>
        public event ReferClickedProcessHandle ReferClickedProcessEvent;
        public event EBEventHandle eventCellValueChanged;      //当Cell对应的值发生变化时，发出此事件
        public event EBEventHandle eventReferButtonClicked;       //当Cell对应的参照按钮被点击后，发出此事件
        public event EBEventHandle eventReferDataSelected;        //当Cell对应的参照返回值时，发出此事件
        /// <summary>
        /// Raised by PopRefOnEventPopReferOkClicked when a PopRefCtrl confirms a selection, with
        /// this cell's field name put first.
        /// </summary>
        public event EBAddRefHandle eventEBAddRefData;        //当Cell对应的参照返回值时，发出此事件
        /// <summary>
        /// Raised only for the plain TextEdit created in GenerateControlByType's default branch,
        /// carrying its KeyDown arguments.
        /// </summary>
        public event txtKeyDownHanle eventTxtKeyDownHanle;

        /// <summary>
        /// Raised by the state and city combos with the next level, the chosen item's code and the
        /// target refid, for example ("2", code, "city") after a state is picked.
        /// </summary>
        public event AreaDataHandle EventAreaDataHandle;
        public delegate void EBEventHandle(object sender, EventArgs e);
        public delegate void ReferClickedProcessHandle(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e);

        public delegate void txtKeyDownHanle(object sender, KeyEventArgs e);

        public delegate void AreaDataHandle(string level, string parentcode, string flag);

        public delegate void EBAddRefHandle(string fieldName, string returnfield, string valuemember, string displaymemeber, DataTable dtReturn);

        /// <summary>
        /// Compared with the "id" entry of each area combo item to preselect it in LayOutHeadCell,
        /// and used by GetCityData to find which siblings to list.
        /// </summary>
        public string AreaId { get; set; }

        /// <summary>
        /// When set, GetCityData loads the children of this parent; when both this and AreaId are
        /// empty, GetCityData loads nothing.
        /// </summary>
        public string AreaParentId { get; set; }

        /// <summary>
        /// Handed to a PopRefCtrl only when the editor is created, so assigning a new table
        /// afterwards does not reach an existing editor.
        /// </summary>
        public DataTable HeadData { get; set; }

        /// <summary>
        /// Public backing field of cellInfo; the constructor gives it a default instance, so it
        /// starts non-null.
        /// </summary>
        public HeadCellInfo m_cellInfo;

        /// <summary>
        /// Null until LayOutHeadCell first calls GenerateControlByType; its runtime type picks the
        /// branch taken by the value getters, setters and IsValueChanged.
        /// </summary>
        public Control ctrlFieldValue;

        /// <summary>
        /// Gate for eventCellValueChanged; true after construction, and the FieldValue setters
        /// change it only while they assign and then put the previous value back.
        /// </summary>
        private bool bTriggerEvent;

        /// <summary>
        /// Holds the area combo that GetAreaData and GetCityData fill; each of the three area
        /// branches replaces it with a new instance.
        /// </summary>
        private ComboBoxEdit boxState;

        private LabelControl labelCaption;

        /// <summary>
        /// Positioned under the editor in LayOutHeadCell but kept hidden there.
        /// </summary>
        private LabelControl labelLine;

        /// <summary>
        /// Shows "*" for required fields; LayOutHeadCell blanks it and sets its width to zero for
        /// optional ones.
        /// </summary>
        private LabelControl labelIsNull;

        private System.ComponentModel.IContainer components = null;

        public HeadCellInfo cellInfo
        {
            get
            {
                return m_cellInfo;
            }
            set
            {
                m_cellInfo = value;
            }
        }

        /// <summary>
        /// Starts as Browse in the constructor, so a new cell is read-only until CellState changes.
        /// </summary>
        private EBVoucherState m_cellState;
        /// <summary>
        /// 用于进行排序 - 当行号较小时，该值较小;
        /// 当行号相同时，列号较小则该值较小
        /// </summary>
        public double GroupIdPlusCoyDotCox
        {
            get
            {
                double value = 0;
                String strCox = "";
                String strCoy = "";
                if (cellInfo != null)
                {
                    // Pads cox to six digits so the fraction sorts like the number: cox 9 gives
                    // .000009, below cox 10's .000010, whereas unpadded "3.9" would sort above
                    // "3.10".
                    strCox = "000000" + cellInfo.cox;
                    strCox = strCox.Substring(strCox.Length - 6, 6);

                    strCoy = cellInfo.coy.ToString();

                    value = PubFuncVoucher.ConvertToDouble(strCoy + "." + strCox);
                }
                // Group dominates the row: groupid 2, coy 3, cox 12 gives 200000 + 3.000012 =
                // 200003.000012; rows stay inside their group only while coy is below 100000.
                value = cellInfo.groupid * 100000 + value;
                return value;
            }
        }

        public int Cox
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.cox;
                else
                    return 0;
            }
        }

        public int Coy
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.coy;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 是否为枚举型字段
        /// </summary>
        public bool IsEnum
        {
            get
            {
                return cellInfo.isenum;
            }
        }

        /// <summary>
        /// 该Cell对应的字段名称
        /// </summary>
        public string FieldName
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.fieldname;
                else
                    return "";
            }
        }

        /// <summary>
        /// 参照型字表字段对应的表参照标识
        /// </summary>
        public string RefID
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.refid;
                else
                    return "";
            }
        }

        /// <summary>
        /// 该Cell对应的字段名称在GroupInfo表中对应的记录的标识
        /// </summary>
        public int GroupID
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.groupid;
                else
                    return 4; //可自由编辑的分组
            }
        }

        /// <summary>
        /// 该Cell对应的字段显示标签
        /// </summary>
        public string Caption
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.carditemname;
                else
                    return "";
            }
        }

        /// <summary>
        /// 该Cell对应的字段类型
        /// </summary>
        public string FieldType
        {
            get
            {
                if (cellInfo != null)
                    return cellInfo.fieldtype;
                else
                    return "";
            }
        }

        /// <summary>
        /// 该Cell对应的字段值 - 获取
        /// </summary>
        public string FieldValue_Get
        {
            // Checks run in order, so an enum field always reads the ImageComboBoxEdit's EditValue
            // and a reference editor its DisplayText, whatever the field type says.
            get
            {
                if (ctrlFieldValue != null)
                {
                    if (IsEnum)
                    {
                        return (ctrlFieldValue as ImageComboBoxEdit).EditValue.ToString();
                    }
                    else if (ctrlFieldValue is SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl)
                    {
                        return (ctrlFieldValue as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl).DisplayText;
                    }
                    else if (cellInfo.fieldtype == "4")
                    {
                        if (ctrlFieldValue.Text == "")
                            return "";
                        else
                            return ctrlFieldValue.Text;
                    }
                    else if (cellInfo.fieldtype == "10")
                    {
                        return (ctrlFieldValue as ComboBoxEdit).EditValue.ToString();
                    }
                    else
                        return ctrlFieldValue.Text;
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// 该Cell对应的字段值 - 设值(不触发事件)
        /// </summary>
        public string FieldValue_Set_NoTrigger
        {
            // fieldvalue is written before the editor, so a later IsValueChanged sees both equal
            // and reports no change.
            set
            {
                bool bTrigger = bTriggerEvent;
                bTriggerEvent = false;
                cellInfo.fieldvalue = value;
                if (IsEnum)
                {
                    (ctrlFieldValue as ComboBoxEdit).EditValue = value;
                }
                else if (cellInfo.fieldtype == "10" && ctrlFieldValue is ComboBoxEdit)
                {
                    // isSetDisplay makes the area combo handlers return early, so filling the
                    // combo from code does not request child area data.
                    isSetDisplay = true;
                    (ctrlFieldValue as ComboBoxEdit).EditValue = value;
                    isSetDisplay = false;
                }
                else if (ctrlFieldValue is SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl)
                {
                    (ctrlFieldValue as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl).DisplayText = value;
                }
                else if (cellInfo.fieldtype == "5")
                {
                    DateEdit ctrl = ctrlFieldValue as DateEdit;
                    if (cellInfo.fieldvalue == "")
                    {
                        ctrlFieldValue.Text = string.Empty;
                        ctrl.Text = "";
                    }
                    else
                        ctrlFieldValue.Text = PubFuncVoucher.FormatDateTime(cellInfo.fieldvalue, cellInfo.formatdata);
                }
                // Runs after whichever branch ran, so the editor's Text ends as the raw value in
                // every case.
                ctrlFieldValue.Text = value;
                bTriggerEvent = bTrigger;
            }
        }

        /// <summary>
        /// 该Cell对应的字段值 - 设值(触发事件)
        /// </summary>
        public string FieldValue_Set_Trigger
        {
            // Raises the event flag only for this assignment and then restores its previous value;
            // fieldvalue is updated before Text, as in the no-trigger setter.
            set
            {
                bool bTrigger = bTriggerEvent;
                bTriggerEvent = true;
                cellInfo.fieldvalue = value;
                ctrlFieldValue.Text = value;
                bTriggerEvent = bTrigger;
            }
        }

        /// <summary>
        /// Cell的编辑状态，设置后刷新可编辑属性
        /// </summary>
        public EBVoucherState CellState
        {
            get
            {
                return m_cellState;
            }
            set
            {
                m_cellState = value;

                // Editability is reapplied at once; before the editor exists the call does
                // nothing.
                SetHeadCelEditable();
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public HeadCell()
        {
            // bTriggerEvent is set only after InitializeComponent, so designer setup runs with the
            // flag still false.
            m_cellInfo = new HeadCellInfo();
            m_cellState = EBVoucherState.Browse;
            InitializeComponent();
            bTriggerEvent = true;
        }


        private void HeadCell_Load(object sender, EventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        private void labelCaption_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Orders by row (coy), then column (cox), ignoring groupid, unlike GroupIdPlusCoyDotCox.
        /// Example: row 1 col 5 against row 1 col 3 returns 1; same row and column returns 0; every
        /// other case returns -1.
        /// </summary>
        public int CompareTo(object obj)
        {

            int compareResult = -1;
            try
            {
                HeadCell comparedHeadCell = obj as HeadCell;

                if (cellInfo.coy > comparedHeadCell.cellInfo.coy)
                {
                    compareResult = 1;
                }
                else if (cellInfo.coy == comparedHeadCell.cellInfo.coy)
                {
                    if (cellInfo.cox > comparedHeadCell.cellInfo.cox)
                        compareResult = 1;
                    else if (cellInfo.cox == comparedHeadCell.cellInfo.cox)
                        return 0;
                }

                return compareResult;
            }
            catch (Exception exp)
            {
                // A non-HeadCell argument makes comparedHeadCell null; the resulting exception is
                // rethrown as a plain Exception carrying only its message.
                throw new Exception(exp.Message);
            }

        }

        private void labelLine_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// 设置表头Cell的可编辑属性接口
        /// </summary>
        public void SetHeadCelEditable()
        {
            if (ctrlFieldValue != null)
            {
                BaseEdit ctrlFieldValueTextEdit = ctrlFieldValue as BaseEdit;
                // Browse, Approved, Closed, or a field with canmodify false lock the editor:
                // TextEdit-derived editors other than DateEdit and CalcEdit become ReadOnly but
                // stay enabled, all others are disabled. Add and Edit undo this; any other state
                // leaves the editor as it was.
                if ((CellState == EBVoucherState.Browse || CellState == EBVoucherState.Approved || CellState == EBVoucherState.Closed) || !cellInfo.canmodify)
                {
                    if (ctrlFieldValueTextEdit != null && ctrlFieldValueTextEdit is TextEdit && !(ctrlFieldValueTextEdit is DateEdit) && !(ctrlFieldValueTextEdit is CalcEdit))
                    {
                        ctrlFieldValueTextEdit.BackColor = Color.WhiteSmoke;
                        ctrlFieldValueTextEdit.Properties.ReadOnly = true;
                    }
                    else
                    {
                        ctrlFieldValue.BackColor = Color.WhiteSmoke;
                        ctrlFieldValue.Enabled = false;
                    }
                }
                else if (CellState == EBVoucherState.Add || CellState == EBVoucherState.Edit)
                {
                    if (ctrlFieldValueTextEdit != null && ctrlFieldValueTextEdit is TextEdit && !(ctrlFieldValueTextEdit is DateEdit) && !(ctrlFieldValueTextEdit is CalcEdit))
                    {
                        ctrlFieldValue.BackColor = Color.White;
                        ctrlFieldValueTextEdit.Properties.ReadOnly = false;
                    }
                    else
                    {
                        ctrlFieldValue.BackColor = Color.White;
                        ctrlFieldValue.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// cellInfo must be filled before the first call, because the editor kind is fixed then;
        /// later calls reuse that editor even if cellInfo changes.
        /// </summary>
        public void LayOutHeadCell(bool bSetEditable)
        {
            this.Height = 30;
            if (ctrlFieldValue == null)
                GenerateControlByType();
            ctrlFieldValue.Visible = true;
            ctrlFieldValue.BringToFront();
            this.labelCaption.Text = cellInfo.carditemname;

            // Dates are handled even without a value, so an empty date clears the editor instead
            // of keeping DateEdit's initial minimum date.
            if (PubFuncVoucher.HasValue(cellInfo.fieldvalue) || cellInfo.fieldtype == "5")
            {
                // Numbers are reformatted to cellInfo.numpoint decimals before display.
                if (cellInfo.fieldtype == "4")
                    ctrlFieldValue.Text = PubFuncVoucher.FormatNumpoint(cellInfo.fieldvalue, cellInfo.numpoint).ToString();
                else if (cellInfo.fieldtype == "5")
                {
                    if (cellInfo.fieldvalue == "")
                        ctrlFieldValue.Text = "";
                    else
                        ctrlFieldValue.Text = PubFuncVoucher.FormatDateTime(cellInfo.fieldvalue, cellInfo.formatdata);
                }
                else if (cellInfo.fieldtype == "7")
                {
                    (ctrlFieldValue as TimeEdit).EditValue = cellInfo.fieldvalue;
                }
                else if (ctrlFieldValue is SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl)
                {
                    (ctrlFieldValue as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl).DisplayText = cellInfo.fieldvalue;
                    ctrlFieldValue.Text = cellInfo.fieldvalue;
                }
                else if (ctrlFieldValue is PopRefCtrl)
                {
                    (ctrlFieldValue as PopRefCtrl).DisplayText = cellInfo.fieldvalue;
                    ctrlFieldValue.Text = cellInfo.fieldvalue;
                }
                else if (IsEnum == false && ctrlFieldValue is ComboBoxEdit)
                {
                    // Without AreaId the raw value goes to EditValue; with AreaId the matching
                    // list item is selected instead.
                    if (string.IsNullOrEmpty(AreaId))
                    {
                        (ctrlFieldValue as ComboBoxEdit).EditValue = cellInfo.fieldvalue;
                    }
                    else
                    {
                        ComboBoxEdit cbox = new ComboBoxEdit();
                        cbox = ctrlFieldValue as ComboBoxEdit;

                        string tempstr = string.Empty;

                        foreach (object item in cbox.Properties.Items)
                        {
                            // Skips the blank first entry added when the combo was built; every
                            // other item is a ListItem whose Value is a JSON object with "code"
                            // and "id".
                            if (item == null || item == "")
                            {
                                tempstr = "";
                            }
                            else
                            {
                                string value = (item as ListItem).Value;
                                // Example: Value {"code":"A1","id":"7"} gives tempstr "7", which
                                // is selected when AreaId is "7".
                                tempstr = JsonConvert.DeserializeObject<Dictionary<string, string>>(value)["id"];
                                if (tempstr == this.AreaId)
                                {
                                    // The loop does not stop, so when several items match the last
                                    // one stays selected.
                                    cbox.SelectedItem = item;

                                }
                            }
                        }
                    }
                }
                else
                    ctrlFieldValue.Text = cellInfo.fieldvalue;
            }


            if (bSetEditable)
            {
                SetHeadCelEditable();
            }
            // isnull true means the field may be empty, so no marker is shown and its zero width
            // lets the editor start right after the caption.
            if (PubFuncVoucher.ConvertToBoolean(cellInfo.isnull))
            {
                this.labelIsNull.Text = string.Empty;
                this.labelIsNull.Width = 0;
            }
            else
            {
                this.labelIsNull.Text = "*";
            }

            this.labelCaption.Top = 2;
            this.labelIsNull.Top = 2;
            this.ctrlFieldValue.Top = 0;
            this.labelCaption.Left = 0;
            // Caption at 0, marker after it, editor filling the rest: Width 300, caption 65,
            // marker 7 gives marker Left 65, editor Left 72 and width 228.
            this.labelIsNull.Left = this.labelCaption.Left + this.labelCaption.Width;
            this.ctrlFieldValue.Left = this.labelIsNull.Left + this.labelIsNull.Width;
            this.ctrlFieldValue.Width = this.Width - this.labelIsNull.Left - this.labelIsNull.Width;

            if (cellInfo.colwidth > 1)
            {
                // colwidth 2 doubles that width to 456, which can reach beyond this control's own
                // width.
                this.ctrlFieldValue.Width = this.ctrlFieldValue.Width * cellInfo.colwidth;
            }


            // labelLine mirrors the editor's bounds plus 10 pixels of height.
            this.labelLine.Top = this.ctrlFieldValue.Top;
            this.labelLine.Left = this.ctrlFieldValue.Left;
            this.labelLine.Width = this.ctrlFieldValue.Width;
            this.labelLine.Visible = false;
            this.labelLine.Height = this.ctrlFieldValue.Height + 10;
        }


        /// <summary>
        /// 根据Cell对应的字段类型来具体生成显示控件
        /// </summary>
        private void GenerateControlByType()
        {

            // Branch order decides the editor: these two field names first, then enum, then field
            // types 4, 5, 7, 6 and 10, then reference fields, else a plain TextEdit.
            if (cellInfo.fieldname == "cinvcode" || cellInfo.fieldname == "cinvname")
            {
                ButtonEdit Btnedit = new ButtonEdit();
                ctrlFieldValue = Btnedit;
                // The button raises eventReferButtonClicked through ButEdit_ButtonClick.
                Btnedit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(ButEdit_ButtonClick);
            }
            else if (cellInfo.isenum == true && cellInfo.enumtypestring.Trim() != "")
            {
                ImageComboBoxEdit ctrlEnum = new ImageComboBoxEdit();
                ctrlEnum.Properties.ReadOnly = false;

                // The blank first item lets the user clear the selection.
                ctrlEnum.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("", ""));
                ctrlFieldValue = ctrlEnum;

                string enumDefineTypestring = cellInfo.enumtypestring;
                Dictionary<string, string> enumTypeValues = new Dictionary<string, string>();
                // Keys become item values and dictionary values their captions: {"1":"Open"} shows
                // "Open" and stores "1".
                enumTypeValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(enumDefineTypestring);

                //如果这里只有一个原因
                if (enumTypeValues != null && enumTypeValues.Keys.Count == 1 && enumTypeValues[enumTypeValues.Keys.First()] == cellInfo.enumtype)
                {
                    // A single entry whose value equals cellInfo.enumtype is read as reason class
                    // code → customer id, and the list is rebuilt from the trade reasons returned
                    // for that pair.
                    string customerReasonClassCode = enumTypeValues.Keys.First();
                    string customerId = enumTypeValues[customerReasonClassCode];
                    enumTypeValues = new Dictionary<string, string>();
                    //根据原因类别以及客户，请求原因表数据
                    string strRo = HttpHelper.HttpHelper.GetTradeReasonList(customerId, customerReasonClassCode);
                    // The reply is accepted if its text contains "200" anywhere; otherwise the
                    // list stays empty and only the blank item remains.
                    if (strRo.Contains("200"))
                    {
                        ResultMsg RestMsg = JsonConvert.DeserializeObject<ResultMsg>(strRo);
                        // The data array is wrapped in an object under "holdReason" so it fits
                        // HoldReasonRoot.
                        string datastrResult = "{\"holdReason\":" + RestMsg.data + "}";
                        HoldReasonRoot Result = JsonConvert.DeserializeObject<HoldReasonRoot>(datastrResult);
                        foreach (Reason item in Result.holdReason)
                        {
                            if (!enumTypeValues.ContainsKey(item.reason))
                            {
                                enumTypeValues.Add(item.reason, item.reason);
                            }
                        }
                    }
                }

                foreach (var item in enumTypeValues.Keys)
                {
                    // Each reason text is both value and caption; repeated reasons were dropped
                    // above.
                    ctrlEnum.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(enumTypeValues[item], item));
                }

              
            }
            else if (cellInfo.fieldtype == "4")
            {
                TextEdit ctrlFieldInt = new TextEdit();
                ctrlFieldInt.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                if (cellInfo.numpoint == 0)
                {
                    ctrlFieldInt.Properties.Mask.EditMask = @"[0-9]*";
                }
                else
                {
                    // numpoint 0 allows digits only, no sign; otherwise an optional minus, digits,
                    // and up to numpoint decimals after the locale decimal separator, e.g.
                    // numpoint 2 accepts "-12.34".
                    ctrlFieldInt.Properties.Mask.EditMask = @"-?\d+(\R.\d{0," + cellInfo.numpoint + @"})?";
                }
                ctrlFieldValue = ctrlFieldInt;
            }
            else if (cellInfo.fieldtype == "5")
            {
                DateEdit ctrlFieldDate = new DateEdit();
                // Self-defined date fields choose date-time or date-only formats from
                // realControlType; other fields leave formatting to
                // PubFuncVoucher.SetDateTimeFormatInfo.
                if (cellInfo.bSelfDefine)
                {
                    if (!string.IsNullOrEmpty(cellInfo.realControlType) && cellInfo.realControlType.ToLower() == "datetimepicker")
                    {
                        ctrlFieldDate.Properties.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                        ctrlFieldDate.Properties.DisplayFormat.FormatType = FormatType.DateTime;

                        ctrlFieldDate.Properties.EditFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                        ctrlFieldDate.Properties.EditFormat.FormatType = FormatType.DateTime;

                        ctrlFieldDate.Properties.Mask.EditMask = "yyyy-MM-dd HH:mm:ss";
                        ctrlFieldDate.Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
                        ctrlFieldDate.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;
                    }
                    else
                    {
                        ctrlFieldDate.Properties.DisplayFormat.FormatString = "yyyy-MM-dd";
                        ctrlFieldDate.Properties.DisplayFormat.FormatType = FormatType.DateTime;

                        ctrlFieldDate.Properties.EditFormat.FormatString = "yyyy-MM-dd";
                        ctrlFieldDate.Properties.EditFormat.FormatType = FormatType.DateTime;

                        ctrlFieldDate.Properties.Mask.EditMask = "yyyy-MM-dd";
                        ctrlFieldDate.Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.False;
                        ctrlFieldDate.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.False;
                    }

                }
                else
                {
                    PubFuncVoucher.SetDateTimeFormatInfo(cellInfo.fieldname, ctrlFieldDate, cellInfo.fieldtype, cellInfo.formatdata);
                }
                ctrlFieldValue = ctrlFieldDate;
                // DateTime.MinValue is the initial date and displays as 0001-01-01, the text
                // CtrlFieldValue_TextChanged clears.
                ctrlFieldDate.DateTime = DateTime.MinValue;
            }
            else if (cellInfo.fieldtype == "7")
            {
                TimeEdit ctrlFieldTime = new TimeEdit();
                PubFuncVoucher.SetTimeFormatInfo(cellInfo.fieldname, ctrlFieldTime, cellInfo.fieldtype, cellInfo.formatdata);
                ctrlFieldValue = ctrlFieldTime;

            }
            else if (cellInfo.fieldtype == "6")
            {
                MemoExEdit ctrlFieldMemo = new MemoExEdit();
                ctrlFieldMemo.Properties.ShowIcon = false;
                ctrlFieldValue = ctrlFieldMemo;
            }
            else if (cellInfo.fieldtype == "10")//地区信息
            {
                // refid is compared case-insensitively; states load level 1 with no parent code.
                if (cellInfo.refid.ToLower() == "state")
                {
                    boxState = new ComboBoxEdit();
                    boxState.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                    // Picking a state runs BoxOnSelectedIndexChanged, which asks the host for
                    // level-2 cities.
                    boxState.SelectedValueChanged += new EventHandler(BoxOnSelectedIndexChanged);

                    boxState.ReadOnly = false;
                    ctrlFieldValue = boxState;
                    boxState.Properties.Items.Clear();
                    boxState.Properties.Items.Add("");
                    GetAreaData("1", "");
                }

                if (cellInfo.refid.ToLower() == "city")
                {
                    boxState = new ComboBoxEdit();
                    boxState.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                    // City uses SelectedIndexChanged and asks for level-3 districts.
                    boxState.SelectedIndexChanged += new EventHandler(BoxCityOnSelectedIndexChanged);
                    boxState.ReadOnly = false;
                    ctrlFieldValue = boxState;
                    boxState.Properties.Items.Clear();
                    boxState.Properties.Items.Add("");
                    GetCityData("2", "");
                }

                if (cellInfo.refid.ToLower() == "district")
                {
                    // The district combo has no selection handler, as it is the last level.
                    boxState = new ComboBoxEdit();
                    boxState.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                    boxState.ReadOnly = false;
                    ctrlFieldValue = boxState;
                    boxState.Properties.Items.Clear();
                    boxState.Properties.Items.Add("");
                    GetCityData("3", "");
                }
            }
            else if (PubFuncVoucher.isNeedEBRefCtrl(cellInfo.refid, cellInfo.fieldname, cellInfo.fieldtype, cellInfo.refertype, cellInfo.isenum))
            {
                //*参照控件添加
                if (cellInfo.refid == "u8c-userdefine.pb_userdefine")
                {
                    // The -= before += keeps each handler subscribed once.
                    SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl ctrl = new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl();
                    ctrl.QueryPopUp -= new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl.QueryPopUpHandler(Ctrl_QueryPopUp);
                    ctrl.QueryPopUp += new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl.QueryPopUpHandler(Ctrl_QueryPopUp);
                    ctrl.DataSelected -= new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl.DataSelectedHandler(Ctrl_DataSelected);
                    ctrl.DataSelected += new SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl.DataSelectedHandler(Ctrl_DataSelected);
                    ctrlFieldValue = ctrl;
                }
                else
                {
                    // Every other reference id gets a PopRefCtrl from CreatePopRefCtrl.
                    ctrlFieldValue = CreatePopRefCtrl(cellInfo.refid);
                }
            }
            else
            {
                ctrlFieldValue = new TextEdit();
                ctrlFieldValue.KeyDown += CtrlFieldValue_KeyDown;
            }
            // Click and focus loss both go to CtrlFieldValue_ValueChanged, so a change is detected
            // when the user clicks or leaves the field, not on each keystroke; -= before += avoids
            // double subscription.
            ctrlFieldValue.MouseClick -= new MouseEventHandler(CtrlFieldValue_ValueChanged);
            ctrlFieldValue.MouseClick += new MouseEventHandler(CtrlFieldValue_ValueChanged);
            ctrlFieldValue.LostFocus -= new EventHandler(CtrlFieldValue_ValueChanged);
            ctrlFieldValue.LostFocus += new EventHandler(CtrlFieldValue_ValueChanged);
            Controls.Add(ctrlFieldValue);
        }

        private void CtrlFieldValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (eventTxtKeyDownHanle != null)
            {
                eventTxtKeyDownHanle(sender, e);
            }
        }

        private void Btnedit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                if (ReferClickedProcessEvent != null)
                {
                    ReferClickedProcessEvent(sender, e);
                }
            }
            catch (Exception exp)
            {
                // The error is logged and the same exception rethrown to the caller.
                Logger.LogErr("ERR: e2.Message = " + exp.Message + " e2.StackTrace = " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// 查询境内外客户--城市
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void BoxCityOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {

            // Ignored while values are set from code.
            if (isSetDisplay)
                return;
            DevExpress.XtraEditors.ComboBoxEdit box = (DevExpress.XtraEditors.ComboBoxEdit)sender;

            var areaCode = string.Empty;
            if (box.SelectedItem == null)
            {
                areaCode = "";
            }
            else
            {
                // The blank item is a string, not a ListItem, so it yields an empty code.
                if (box.SelectedItem != null && box.SelectedItem != "")
                {
                    string value = (box.SelectedItem as ListItem).Value;
                    areaCode = JsonConvert.DeserializeObject<Dictionary<string, string>>(value)["code"];
                }
            }



            if (EventAreaDataHandle != null)
            {
                // Level "3" with the chosen city's code asks the host to load districts.
                EventAreaDataHandle("3", areaCode, "district");
            }
        }

        /// <summary>
        /// 查询境内外客户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void BoxOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {

            // Ignored while values are set from code.
            if (isSetDisplay)
                return;
            DevExpress.XtraEditors.ComboBoxEdit box = (DevExpress.XtraEditors.ComboBoxEdit)sender;

            var areaCode = string.Empty;
            if (box.SelectedItem == null)
            {
                areaCode = "";
            }
            else
            {
                string value = (box.SelectedItem as ListItem).Value;
                areaCode = JsonConvert.DeserializeObject<Dictionary<string, string>>(value)["code"];
            }



            if (EventAreaDataHandle != null)
            {
                // Level "2" with the chosen state's code asks the host to load cities.
                EventAreaDataHandle("2", areaCode, "city");
            }
        }


        /// <summary>
        /// Set only around code-driven EditValue assignments, so the area handlers can tell them
        /// from user picks.
        /// </summary>
        private bool isSetDisplay = false;

        /// <summary>
        /// 获取省市地区信息
        /// </summary>
        /// <param name="level"></param>
        private void GetAreaData(string level, string parentcode)
        {


            try
            {
                // The reply is tested as text: it must contain both "200" and "level", with no
                // parsed status check.
                var strResult = PubFuncVoucher.GetAreaData(level, parentcode);

                if (strResult.Contains("200") && strResult.Contains("level"))
                {
                    List<ListItem> listItem = new List<ListItem>();
                    AreaDataModel resultAreaModel = JsonConvert.DeserializeObject<AreaDataModel>(strResult);
                    foreach (DataItem dataItem in resultAreaModel.data)
                    {
                        var dictionary = new Dictionary<string, string>();

                        dictionary.Add("code", dataItem.code);

                        dictionary.Add("id", dataItem.id.ToString());

                        // Each item shows the area name and keeps {"code","id"} as JSON, read back
                        // by the combo handlers and LayOutHeadCell.
                        var stritem = new ListItem(dataItem.name, JsonConvert.SerializeObject(dictionary));

                        listItem.Add(stritem);
                    }

                    // Items are appended, not replaced, so repeated calls add to the existing
                    // list.
                    boxState.Properties.Items.AddRange(listItem);

                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and not rethrown, leaving the combo with only
                // its earlier items.
                MessageBox.Show(ex.Message);
            }


        }

        private void GetCityData(string level, string parentcode)
        {

            try
            {
                // With neither id set the combo keeps just its blank item.
                if (string.IsNullOrEmpty(this.AreaId) && string.IsNullOrEmpty(this.AreaParentId))
                    return;

                var strResult = string.Empty;
                if (!string.IsNullOrEmpty(this.AreaParentId))
                {
                    // The parent list is one level up: level "3" fetches level "2".
                    strResult = PubFuncVoucher.GetAreaData((PubFuncVoucher.ConvertToInt16(level) - 1).ToString(), parentcode);
                    if (strResult.Contains("200") && strResult.Contains("level"))
                    {
                        List<ListItem> listItem = new List<ListItem>();
                        var parentCode = string.Empty;
                        AreaDataModel resultAreaModel = JsonConvert.DeserializeObject<AreaDataModel>(strResult);

                        foreach (DataItem dataItem in resultAreaModel.data)
                        {
                            // The parent's code is taken from the item whose id equals
                            // AreaParentId; the last match wins.
                            if (dataItem.id == this.AreaParentId)
                            {
                                parentCode = dataItem.code;
                            }
                        }

                        // Loads the children of that parent at the requested level.
                        GetAreaData(level, parentCode);
                    }
                }
                else
                {
                    strResult = PubFuncVoucher.GetAreaData(level, parentcode);
                    if (strResult.Contains("200") && strResult.Contains("level"))
                    {
                        List<ListItem> listItem = new List<ListItem>();
                        AreaDataModel resultAreaModel = JsonConvert.DeserializeObject<AreaDataModel>(strResult);

                        var parentCode = string.Empty;
                        foreach (DataItem dataItem in resultAreaModel.data)
                        {
                            // Finds AreaId's own parentCode; if no item matches it stays empty, so
                            // only items with an empty parentCode are added.
                            if (dataItem.id == this.AreaId)
                            {
                                parentCode = dataItem.parentCode;
                            }
                        }
                        foreach (DataItem dataItem in resultAreaModel.data)
                        {
                            // Keeps siblings of AreaId, which share its parentCode.
                            if (dataItem.parentCode == parentCode)
                            {
                                var dictionary = new Dictionary<string, string>();

                                dictionary.Add("code", dataItem.code);

                                dictionary.Add("id", dataItem.id.ToString());

                                var stritem = new ListItem(dataItem.name, JsonConvert.SerializeObject(dictionary));

                                listItem.Add(stritem);
                            }
                        }
                        boxState.Properties.Items.AddRange(listItem);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// 生成参照控件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private PopRefCtrl CreatePopRefCtrl(string id)
        {
            // Every popup is single-select, with empty field, return field, session and URL
            // settings and its own HttpHelper.
            bool isSingle = true;
            var fieldvalue = string.Empty;
            var refid = string.Empty;
            PopRefCtrl ctrl = new PopRefCtrl()
            {
                RefId = id,
                Fieldname = "",
                ReturnField = "",
                SessionId = "",
                OriUrl = "",
                m_Helper = new HttpHelper.HttpHelper(),
                IsSingleSelect = isSingle
            };
            // cellInfo and HeadData are handed over by reference.
            ctrl.cellInfo = cellInfo;
            ctrl.headData = HeadData;
            ctrl.eventPopReferOKClicked += new PopRefCtrl.PopRefCtrlOKClickedHandle(PopRefOnEventPopReferOkClicked);
            return ctrl;
        }


        private void PopRefOnEventPopReferOkClicked(string returnfield, string valuemember, string displaymemeber, DataTable dtReturn)
        {
            if (eventEBAddRefData != null)
            {
                // Adds this cell's field name in front of the popup's return data.
                eventEBAddRefData(cellInfo.fieldname, returnfield, valuemember, displaymemeber, dtReturn);
            }
        }

        private void CtrlFieldValue_TextChanged(object sender, EventArgs e)
        {
            // Length is checked first so Substring(0, 10) cannot throw on short text.
            if (this.FieldType == "5" && ctrlFieldValue.Text.Length >= 10)
            {
                if (ctrlFieldValue.Text.Substring(0, 10) == "0001-01-01")
                {
                    ctrlFieldValue.Text = "";
                }
            }
        }

        /// <summary>
        /// 浮动参照框点击"确定"时发生此事件ctrl_DataSelected
        /// </summary>
        private void Ctrl_DataSelected(object sender, EventArgs e)
        {
            if (eventReferDataSelected != null)
            {
                object oSender;
                if (sender is SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl)
                    oSender = sender as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl;
                else
                    oSender = ctrlFieldValue as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl;
                // The original sender is passed on unchanged.
                eventReferDataSelected(sender, e);
            }
        }

        /// <summary>
        /// 浮动参照框被点击时发生此事件
        /// </summary>
        private void Ctrl_QueryPopUp(object sender, EventArgs e)
        {
            if (eventReferButtonClicked != null)
            {
                object oSender;
                if (sender is SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl)
                    oSender = sender as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl;
                else
                    oSender = ctrlFieldValue as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl;
                // The original sender is passed on unchanged.
                eventReferButtonClicked(sender, e);
            }
        }

        private void ButEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (eventReferButtonClicked != null)
            {
                // The sender is the ButtonEdit; button details are dropped for a plain EventArgs.
                eventReferButtonClicked(sender, new EventArgs());
            }
        }

        /// <summary>
        /// 当鼠标点击控件或控件失去焦点时，执行此函数
        /// 切换HeadCell单元格数据过程中，为避免切换过程中触发CellValueChanged事件，需要添加一个bTriggerEvent的标识
        /// </summary>
        private void CtrlFieldValue_ValueChanged(object sender, EventArgs e)
        {
            if (bTriggerEvent && eventCellValueChanged != null && IsValueChanged(sender) == true)
            {
                // Editors are added to this control's Controls, so Parent is this cell, which
                // becomes the event sender.
                object oSender = (sender as Control).Parent as HeadCell;
                eventCellValueChanged(oSender, new EventArgs());
            }
        }

        internal bool IsValueChanged(object sender)
        {
            string currValue = "";
            string oldValue = "";
            // The current value comes from the editor (or, for a reference editor, the sender's
            // DisplayText) and is compared with cellInfo.fieldvalue as the stored value.
            if (IsEnum)
            {
                currValue = PubFuncVoucher.ConvertToString((ctrlFieldValue as ImageComboBoxEdit).EditValue);
                oldValue = PubFuncVoucher.ConvertToString(cellInfo.fieldvalue);
            }
            else if (sender is SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl)
            {
                currValue = (sender as SelsaRo.U8.OrderCenter.RefCtrl.EBRefCtrl).DisplayText;
                oldValue = PubFuncVoucher.ConvertToString(cellInfo.fieldvalue);
            }
            else if (FieldType == "10")
            {
                currValue = PubFuncVoucher.ConvertToString((ctrlFieldValue as ComboBoxEdit).Text);
                oldValue = PubFuncVoucher.ConvertToString(cellInfo.fieldvalue);
            }
            else
            {
                currValue = ctrlFieldValue.Text;
                oldValue = PubFuncVoucher.ConvertToString(cellInfo.fieldvalue);
            }


            if (FieldType == "4")
            {
                // Numbers compare by value, so "1.50" against "1.5" is unchanged, while a side
                // that cannot be parsed, such as an empty one, always counts as changed.
                if (PubFuncVoucher.IsCanConvertToDecimal(oldValue) == false)
                    return true;
                if (PubFuncVoucher.IsCanConvertToDecimal(currValue) == false)
                    return true;
                if (Convert.ToDecimal(currValue) == Convert.ToDecimal(oldValue))
                    return false;
                return true;
            }
            else if (FieldType == "5")
            {
                // Dates compare as text first, then as parsed dates, so two spellings of the same
                // moment count as unchanged.
                if (currValue == oldValue)
                    return false;
                if (PubFuncVoucher.IsCanConvertToDateTime(currValue) == false)
                    return true;
                if (PubFuncVoucher.IsCanConvertToDateTime(oldValue) == false)
                    return true;
                if (Convert.ToDateTime(currValue) == Convert.ToDateTime(oldValue))
                    return false;
                return true;
            }
            else
            {
                // Other types compare as text, with null treated as empty.
                currValue = (currValue == null ? "" : currValue);
                oldValue = (oldValue == null ? "" : oldValue);
                if (currValue == oldValue)
                    return false;
                return true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, then the base control and its children.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout only; LayOutHeadCell later sets the cell height and repositions every
        /// label.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeadCell));
            this.labelCaption = new DevExpress.XtraEditors.LabelControl();
            this.labelLine = new DevExpress.XtraEditors.LabelControl();
            this.labelIsNull = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // labelCaption
            // 
            this.labelCaption.Appearance.ForeColor = System.Drawing.Color.Black;
            this.labelCaption.Appearance.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelCaption.Appearance.Options.UseForeColor = true;
            this.labelCaption.Appearance.Options.UseImageAlign = true;
            this.labelCaption.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelCaption.Location = new System.Drawing.Point(33, 19);
            this.labelCaption.Margin = new System.Windows.Forms.Padding(0);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(65, 14);
            this.labelCaption.TabIndex = 0;
            this.labelCaption.Text = "labelCaption";
            this.labelCaption.Click += new System.EventHandler(this.labelCaption_Click);
            // 
            // labelLine
            // 
            this.labelLine.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline);
            this.labelLine.Appearance.Options.UseFont = true;
            this.labelLine.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.labelLine.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.labelLine.LineLocation = DevExpress.XtraEditors.LineLocation.Left;
            this.labelLine.Location = new System.Drawing.Point(174, 30);
            this.labelLine.Margin = new System.Windows.Forms.Padding(0);
            this.labelLine.Name = "labelLine";
            this.labelLine.Size = new System.Drawing.Size(600, 26);
            this.labelLine.TabIndex = 2;
            this.labelLine.Text = resources.GetString("labelLine.Text");
            this.labelLine.Click += new System.EventHandler(this.labelLine_Click);
            // 
            // labelIsNull
            // 
            this.labelIsNull.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelIsNull.Appearance.Options.UseForeColor = true;
            this.labelIsNull.Location = new System.Drawing.Point(117, 19);
            this.labelIsNull.Name = "labelIsNull";
            this.labelIsNull.Size = new System.Drawing.Size(7, 14);
            this.labelIsNull.TabIndex = 4;
            this.labelIsNull.Text = "*";
            // 
            // HeadCell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelIsNull);
            this.Controls.Add(this.labelLine);
            this.Controls.Add(this.labelCaption);
            this.Name = "HeadCell";
            this.Size = new System.Drawing.Size(839, 79);
            this.Load += new System.EventHandler(this.HeadCell_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
