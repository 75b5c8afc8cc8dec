/*
 * Voucher editor built from templates: a head panel of HeadCell fields above a DevExpress grid
 * bound to the body DataTable. Callers set templates (SetVoucherTemplateInfo), then data
 * (SetVoucherDataInfo or ReSetData), then call ShowVoucher, which rebuilds head cells and grid
 * columns, binds the body and applies the state. User edits go through value-changed events where
 * the host can veto with ret 0, and body handlers can also rewrite the value. Reference buttons go
 * to eventReferClicked first and fall back to a built-in reference control. GetDataSaveJson turns
 * head row 0 and the body rows into save JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Newtonsoft.Json;
using SelsaRo.U8.OrderCenter.RefCtrl;
using SelsaRo.U8.OrderCenter.CommonCls.Model;

//单据控件：表头按模板生成HeadCell，表体为网格
namespace SelsaRo.U8.OrderCenter.VoucherControl
{
    public class EBControl : DevExpress.XtraEditors.XtraUserControl
    {
        const int mCellWidth = 300;  //表头栏目宽度
        const int mCellHeight = 30;  //表头栏目高度

        /// <summary>
        /// Template tables hold one descriptor row per field (fieldname, carditemname, showit,
        /// canmodify and so on); the data tables hold the voucher values, with head values in row 0
        /// of dtHeadData.
        /// </summary>
        public DataTable dtHeadTemplate;
        public DataTable dtBodyTemplate;
        public DataTable dtHeadData;
        public DataTable dtBodyData;
        /// <summary>
        /// Entity-model templates only add missing data columns; they are kept so ReSetData can
        /// apply them again.
        /// </summary>
        private DataTable dtModelHeadTemplate;
        private DataTable dtModelBodyTemplate;

        private List<HeadCell> m_headCells = new List<HeadCell>();
        /// <summary>
        /// 表体列的可编辑属性(来自模板)与单元格的可编辑属性(按行设置)
        /// </summary>
        private Dictionary<string, bool> m_dicColCanModify = new Dictionary<string, bool>();
        /// <summary>
        /// Per-row overrides keyed by DataRow and lowercased field name. They win over the column
        /// flag and are cleared whenever new data is set.
        /// </summary>
        private Dictionary<DataRow, Dictionary<string, bool>> m_dicCellCanModify = new Dictionary<DataRow, Dictionary<string, bool>>();

        private EBVoucherState m_curState;
        /// <summary>
        /// Set by ColumnChanging just before a value is written and compared in CellValueChanged,
        /// so it only holds the most recent change.
        /// </summary>
        private string m_strOldValue = "";   //表体单元格修改前的值
        /// <summary>
        /// m_preRow is what eventFocusedRowChanged reports as the previous row; m_focusRow and
        /// m_focusFieldName stop repeated focused-cell events for the same cell.
        /// </summary>
        private int m_preRow = -1;
        private int m_focusRow = -1;
        private string m_focusFieldName = "";
        private EBRefCtrl m_RefCtrl;         //表体参照控件
        /// <summary>
        /// Row and field the open body reference was launched for, used when the selection comes
        /// back.
        /// </summary>
        private int m_refRow;
        private string m_refFieldName;
        private string errInfo = "";

        private System.ComponentModel.IContainer components = null;

        public delegate void AfterDelLineHandle(int row);
        /// <summary>
        /// fieldValue and ret are passed by ref: the handler can replace the value to store, or set
        /// ret to 0 to keep the old one.
        /// </summary>
        public delegate void BodyValueChangedHandle(int row, string fieldName, ref string fieldValue, string fieldOldValue, ref int ret);
        public delegate void HeadValueChangedHandle(string fieldName, string fieldValue, string fieldOldValue, ref int ret);
        public delegate void FillEBRefCtrlHandler(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue);
        public delegate void FocusedCellChangedHandle(int row, string fieldname);
        public delegate void FocusedRowChangedHandle(int preRow, int curRow);
        /// <summary>
        /// A handler sets bCtrlInnerProcess to false when it has handled the reference itself, so
        /// the control does not open its own.
        /// </summary>
        public delegate void ReferClickedHandle(string refid, bool bHeader, int row, string fieldname, string fieldvalue, ref bool bCtrlInnerProcess); // 表体&表头点击事件
        public delegate void ReferDataSelectedHandle(EBRefCtrl refControl, bool bHeader, int row, string fieldname, string fieldvalue);// 表体&表头选择记录事件
        public delegate void TxtKeyDownHanleCtl(object sender, KeyEventArgs e);
        public delegate void StockRershHandle(int row, string fieldname, object value);

        public event AfterDelLineHandle eventAfterDelLine;
        public event BodyValueChangedHandle eventBodyValueChanged;
        public event HeadValueChangedHandle eventHeadValueChanged;
        public event FillEBRefCtrlHandler eventFillEBRefCtrl;
        public event FocusedCellChangedHandle eventFocusedCellChanged;
        public event FocusedRowChangedHandle eventFocusedRowChanged;
        public event ReferClickedHandle eventReferClicked;
        public event ReferDataSelectedHandle eventReferDataSelected;
        public event TxtKeyDownHanleCtl eventTxtKeyDownHanleCtl;
        public event StockRershHandle eventStockRershHandle;  //表体赋值后刷新现存量

        public EBControl()
        {
            try
            {
                m_curState = EBVoucherState.Browse;
                InitializeComponent();
                this.ebgridview.OptionsCustomization.AllowColumnMoving = false;
                // Click and KeyUp also go to the focused-cell handler, which ignores them unless
                // the focused cell actually changed.
                this.ebgridview.FocusedRowChanged += new FocusedRowChangedEventHandler(ebgridview_FocusedRowChanged);
                this.ebgridview.CellValueChanged += new CellValueChangedEventHandler(ebgridview_CellValueChanged);
                this.ebgridview.Click += new EventHandler(ebgridview_FocusedCellChanged);
                this.ebgridview.KeyUp += new KeyEventHandler(ebgridview_FocusedCellChanged);
            }
            catch (Exception er)
            {
                Logger.LogErr("ERR:e.Message = " + er.Message + " e.StackTrace = " + er.StackTrace);
                throw er;
            }
        }

        #region 属性
        public string isAddFrm { get; set; }

        public bool isnewaddrow { get; set; }

        public DataTable HeadData
        {
            get { return this.dtHeadData; }
            set { this.dtHeadData = value; }
        }

        public DataTable BodyData
        {
            get { return this.dtBodyData; }
            set { this.dtBodyData = value; }
        }

        public EBVoucherState CurState
        {
            get { return this.m_curState; }
        }

        public EBVoucherLayOutType LayOutType { get; set; }

        /// <summary>
        /// 字段是否只在一行内选中
        /// </summary>
        public bool SelectOneRow { get; set; }

        /// <summary>
        /// 列宽自动适应
        /// </summary>
        public bool IsAutoColumn
        {
            get { return ebgridview.OptionsView.ColumnAutoWidth; }
            set { ebgridview.OptionsView.ColumnAutoWidth = value; }
        }

        /// <summary>
        /// 自动换行
        /// </summary>
        public bool AutoWrap
        {
            get { return ebgridview.OptionsView.RowAutoHeight; }
            set { ebgridview.OptionsView.RowAutoHeight = value; }
        }
        #endregion

        #region 模板、数据与显示
        /// <summary>
        /// 设置模板：摘要、表头、表体，以及实体模型的表头、表体
        /// </summary>
        public void SetVoucherTemplateInfo(DataTable summary, DataTable head, DataTable body, DataTable modelHead, DataTable modelBody)
        {
            Logger.LogInfo("设置模板信息");
            this.dtHeadTemplate = head;
            this.dtBodyTemplate = body;
            this.dtModelHeadTemplate = modelHead;
            this.dtModelBodyTemplate = modelBody;
        }

        /// <summary>
        /// 设置单据数据。模板(含实体模型)中有而数据中没有的字段补为数据列，新单据的空表也能录入
        /// </summary>
        public void SetVoucherDataInfo(DataTable head, DataTable body, DataTable modelHead, DataTable modelBody)
        {
            Logger.LogInfo("设置单据数据");
            // Unhooks the previous body table so its writes no longer update m_strOldValue.
            if (this.dtBodyData != null)
                this.dtBodyData.ColumnChanging -= new DataColumnChangeEventHandler(Body_DataTableColumnChanging);
            this.dtHeadData = head == null ? new DataTable() : head;
            this.dtBodyData = body == null ? new DataTable() : body;
            // Head and model-head templates extend the head table, and body and model-body
            // templates extend the body table; every column added here is a string column.
            AddTemplateColumns(this.dtHeadData, this.dtHeadTemplate);
            AddTemplateColumns(this.dtHeadData, modelHead);
            AddTemplateColumns(this.dtBodyData, this.dtBodyTemplate);
            AddTemplateColumns(this.dtBodyData, modelBody);
            // AcceptChanges marks the loaded rows Unchanged, so IsBodyAddDelModified and the
            // deleted-row list only reflect edits made after this call.
            this.dtHeadData.AcceptChanges();
            this.dtBodyData.AcceptChanges();
            this.dtBodyData.ColumnChanging += new DataColumnChangeEventHandler(Body_DataTableColumnChanging);
            // Cell overrides refer to DataRow objects of the previous data, so they are dropped.
            m_dicCellCanModify.Clear();
        }

        private void AddTemplateColumns(DataTable dt, DataTable template)
        {
            // A null template, or one without a fieldname column, adds nothing; blank names and
            // columns the table already has are skipped.
            if (template == null || !template.Columns.Contains("fieldname"))
                return;
            foreach (DataRow dr in template.Rows)
            {
                string fieldname = dr["fieldname"].ToString();
                if (fieldname != "" && !dt.Columns.Contains(fieldname))
                    dt.Columns.Add(fieldname, typeof(string));
            }
        }

        /// <summary>
        /// 重新加载数据，模板不变
        /// </summary>
        public void ReSetData(DataTable head, DataTable body)
        {
            SetVoucherDataInfo(head, body, this.dtModelHeadTemplate, this.dtModelBodyTemplate);
            ShowVoucher();
        }

        public void ShowVoucher()
        {
            ShowVoucher(true);
        }

        /// <summary>
        /// 显示单据：布局表头栏目，绑定表体网格
        /// </summary>
        /// <param name="bSetEditable">是否按当前状态设置可编辑属性</param>
        public void ShowVoucher(bool bSetEditable)
        {
            try
            {
                Logger.LogInfo("EBControl ShowVoucher Begin");
                // Head cells and grid columns are rebuilt before the body is bound, and the state
                // comes last so it reaches the newly created head cells.
                LayOutHead();
                setColumnStyle();
                this.ebgrid.DataSource = this.dtBodyData;
                // With false, the grid keeps its current Editable setting and the new head cells
                // get no CellState from here.
                if (bSetEditable)
                    SetVoucherState(m_curState);
                Logger.LogInfo("EBControl ShowVoucher End");
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// A column the template lacks reads as "", so optional template columns may be absent.
        /// </summary>
        private static string GetTemplateValue(DataRow dr, string colName)
        {
            if (!dr.Table.Columns.Contains(colName))
                return "";
            return PubFuncVoucher.ConvertToString(dr[colName]);
        }

        /// <summary>
        /// 按表头模板逐行生成HeadCell，每行排满后换行
        /// </summary>
        private void LayOutHead()
        {
            this.headpanel.Controls.Clear();
            m_headCells.Clear();
            // Columns per head row: a 950-pixel control gives 950 / 300 = 3; anything narrower
            // than 300 still gets 1.
            int cols = Math.Max(1, this.Width / mCellWidth);
            int index = 0;
            // List-only layouts, or a template without fieldname, build no cells; the panel is
            // then hidden and its height set to 10.
            if (this.LayOutType != EBVoucherLayOutType.NoHeaderOnlyList && this.LayOutType != EBVoucherLayOutType.SummaryOnly
                && this.dtHeadTemplate != null && this.dtHeadTemplate.Columns.Contains("fieldname"))
            {
                foreach (DataRow dr in this.dtHeadTemplate.Rows)
                {
                    // Rows with showit false take no slot, so hidden fields leave no gaps and have
                    // no HeadCell.
                    if (!PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "showit")))
                        continue;
                    HeadCellInfo info = new HeadCellInfo();
                    info.fieldname = GetTemplateValue(dr, "fieldname");
                    info.carditemname = GetTemplateValue(dr, "carditemname");
                    info.fieldtype = GetTemplateValue(dr, "fieldtype");
                    info.fieldvalue = GetHeadValue(info.fieldname);
                    info.formatdata = GetTemplateValue(dr, "formatdata");
                    info.numpoint = PubFuncVoucher.ConvertToInt32(GetTemplateValue(dr, "numpoint"));
                    info.groupid = PubFuncVoucher.ConvertToInt32(GetTemplateValue(dr, "groupid"));
                    info.canmodify = PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "canmodify"));
                    info.isnull = GetTemplateValue(dr, "isnull");
                    info.isenum = PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "isenum"));
                    info.enumtype = GetTemplateValue(dr, "enumtype");
                    info.enumtypestring = GetTemplateValue(dr, "enumtypestring");
                    info.refid = GetTemplateValue(dr, "refid");
                    info.refertype = GetTemplateValue(dr, "refertype");
                    info.cRefRetId = GetTemplateValue(dr, "cRefretId");
                    info.bSelfDefine = PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "bSelfDefine"));
                    info.realControlType = GetTemplateValue(dr, "realControlType");
                    // Cells fill row by row: with 3 columns the fifth shown field (index 4) gets
                    // cox 1 and coy 1, which places it at Left 305, Top 35.
                    info.cox = index % cols;
                    info.coy = index / cols;
                    index++;

                    HeadCell cell = new HeadCell();
                    cell.cellInfo = info;
                    cell.HeadData = this.dtHeadData;
                    cell.Width = mCellWidth - 10;
                    cell.Left = info.cox * mCellWidth + 5;
                    cell.Top = info.coy * mCellHeight + 5;
                    cell.eventCellValueChanged += new HeadCell.EBEventHandle(HeadCell_eventCellValueChanged);
                    cell.eventReferButtonClicked += new HeadCell.EBEventHandle(HeadCell_eventReferButtonClicked);
                    cell.eventReferDataSelected += new HeadCell.EBEventHandle(HeadCell_eventReferDataSelected);
                    cell.eventEBAddRefData += new HeadCell.EBAddRefHandle(HeadCell_eventEBAddRefData);
                    cell.eventTxtKeyDownHanle += new HeadCell.txtKeyDownHanle(HeadCell_eventTxtKeyDownHanle);
                    cell.EventAreaDataHandle += new HeadCell.AreaDataHandle(HeadCell_EventAreaDataHandle);
                    // The cell joins the panel before LayOutHeadCell runs, and ShowPopRefDisplay
                    // reads cell.ctrlFieldValue only after that layout.
                    this.headpanel.Controls.Add(cell);
                    cell.LayOutHeadCell(false);
                    ShowPopRefDisplay(cell);
                    m_headCells.Add(cell);
                }
            }
            this.headpanel.Visible = index > 0;
            // Height is rows × 30 + 10: seven cells in 3 columns make (7 + 2) / 3 = 3 rows, so 100
            // pixels.
            this.headpanel.Height = ((index + cols - 1) / cols) * mCellHeight + 10;
        }

        /// <summary>
        /// 本地配置的弹出参照选定后框里显示参照的显示列（如店铺名称），栏目值是返回列（店铺编码）：
        /// 已有单据也显示栏目 cRefRetId 里带回显示列的那个表头字段的值
        /// </summary>
        private void ShowPopRefDisplay(HeadCell cell)
        {
            System.Xml.XmlNode refNode = null;
            // Acts only on PopRefCtrl cells that have a cRefRetId map, whose refid is in the local
            // reference list and whose configuration node loads.
            if (!(cell.ctrlFieldValue is PopRefCtrl) || string.IsNullOrEmpty(cell.cellInfo.cRefRetId)
                || !CommonCls.Config.RefConfig.ReturnReflist().Contains(cell.cellInfo.refid) || !Common.LoadConfig(ref refNode, cell.cellInfo.refid))
                return;
            // cRefRetId maps head field to reference column, e.g.
            // {"cShopCode":"code","cShopName":"name"}. If the reference's displayfield is name and
            // the cell is cShopCode, the box shows the head value of cShopName.
            foreach (KeyValuePair<string, string> item in JsonConvert.DeserializeObject<Dictionary<string, string>>(cell.cellInfo.cRefRetId))
            {
                if (item.Value == refNode.Attributes["displayfield"].Value && item.Key != cell.FieldName)
                    (cell.ctrlFieldValue as PopRefCtrl).DisplayText = GetHeadValue(item.Key);
            }
        }

        /// <summary>
        /// 根据表体模板设置网格列
        /// </summary>
        private void setColumnStyle()
        {
            // Columns and column edit flags are rebuilt from scratch; every template row becomes a
            // grid column, and rows with showit false become hidden columns.
            this.ebgridview.Columns.Clear();
            m_dicColCanModify.Clear();
            if (this.dtBodyTemplate == null || !this.dtBodyTemplate.Columns.Contains("fieldname"))
                return;
            foreach (DataRow dr in this.dtBodyTemplate.Rows)
            {
                string fieldname = GetTemplateValue(dr, "fieldname");
                string fieldtype = GetTemplateValue(dr, "fieldtype");
                string enumtypestring = GetTemplateValue(dr, "enumtypestring");
                int numpoint = PubFuncVoucher.ConvertToInt32(GetTemplateValue(dr, "numpoint"));
                int width = PubFuncVoucher.ConvertToInt32(GetTemplateValue(dr, "width"));

                GridColumn colTmp = this.ebgridview.Columns.Add();
                colTmp.FieldName = fieldname;
                colTmp.Caption = GetTemplateValue(dr, "carditemname");
                colTmp.Visible = PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "showit"));
                // A width of 0 or a missing width falls back to 100 pixels.
                colTmp.Width = width > 0 ? width : 100;
                // needsum must be exactly 1 to add a Sum summary to the column.
                if (PubFuncVoucher.ConvertToInt32(GetTemplateValue(dr, "needsum")) == 1)
                    colTmp.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;

                // Editor precedence: an enum combo, then fieldtype 4 (calc editor with numpoint
                // decimals), then 5 (date editor), then refertype 1 (button editor). Only the
                // first match applies, so an enum field never gets a reference button.
                if (PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "isenum")) && enumtypestring != "")
                {
                    RepositoryItemImageComboBox combobox = new RepositoryItemImageComboBox();
                    // enumtypestring is a JSON object of value to display text; each pair becomes
                    // a combo item showing the text and storing the key.
                    foreach (KeyValuePair<string, string> item in JsonConvert.DeserializeObject<Dictionary<string, string>>(enumtypestring))
                        combobox.Items.Add(new ImageComboBoxItem(item.Value, item.Key));
                    colTmp.ColumnEdit = combobox;
                }
                else if (fieldtype == "4")
                {
                    RepositoryItemCalcEdit calcedit = new RepositoryItemCalcEdit();
                    calcedit.Precision = numpoint;
                    calcedit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    calcedit.DisplayFormat.FormatString = PubFuncVoucher.GetFormatNumericString(numpoint);
                    colTmp.ColumnEdit = calcedit;
                }
                else if (fieldtype == "5")
                {
                    RepositoryItemDateEdit dateedit = new RepositoryItemDateEdit();
                    PubFuncVoucher.SetDateTimeFormatInfo(fieldname, dateedit, fieldtype, GetTemplateValue(dr, "formatdata"));
                    colTmp.ColumnEdit = dateedit;
                }
                else if (GetTemplateValue(dr, "refertype") == "1")
                {
                    RepositoryItemButtonEdit refedit = new RepositoryItemButtonEdit();
                    refedit.ButtonClick += new ButtonPressedEventHandler(RefEdit_ButtonClick);
                    colTmp.ColumnEdit = refedit;
                }
                // The template flag is kept per field name and seeds AllowEdit;
                // ApplyBodyCellCanModify later resets AllowEdit for the focused row.
                m_dicColCanModify[fieldname] = PubFuncVoucher.ConvertToBoolean(GetTemplateValue(dr, "canmodify"));
                colTmp.OptionsColumn.AllowEdit = m_dicColCanModify[fieldname];
            }
        }

        /// <summary>
        /// 设置单据状态：增加、编辑、列表编辑状态可编辑，其余状态只能浏览；
        /// 只有表体的列表(对话框)除禁用状态外，按列模板和调用方设置的列、单元格可编辑属性录入
        /// </summary>
        public void SetVoucherState(EBVoucherState state)
        {
            try
            {
                m_curState = state;
                bool bEdit = state == EBVoucherState.Add || state == EBVoucherState.Edit || state == EBVoucherState.List || state == EBVoucherState.AddFrm;
                // List-only layouts stay editable in every state except Disabled, Browse included;
                // per-column AllowEdit still decides which cells take input.
                bool bList = (this.LayOutType == EBVoucherLayOutType.NoHeaderOnlyList || this.LayOutType == EBVoucherLayOutType.SummaryOnly) && state != EBVoucherState.Disabled;
                this.ebgridview.OptionsBehavior.Editable = bEdit || bList;
                // Head cells receive only Edit or Browse, never Add, List or the other state
                // values.
                foreach (HeadCell cell in m_headCells)
                    cell.CellState = bEdit ? EBVoucherState.Edit : EBVoucherState.Browse;
            }
            catch (Exception e)
            {
                Logger.LogErr("ERR:e.Message = " + e.Message + " e.StackTrace = " + e.StackTrace);
                throw e;
            }
        }

        public void SetMeVisible(bool bVisible)
        {
            // The head panel appears only if head cells exist, so showing a list-only voucher
            // keeps it hidden.
            this.headpanel.Visible = bVisible && m_headCells.Count > 0;
            this.ebgrid.Visible = bVisible;
        }

        /// <summary>
        /// 设置网格属性
        /// </summary>
        /// <param name="bShowAutoFilterRow">显示过滤行</param>
        /// <param name="bAllowSort">允许排序</param>
        public void setEbGridPro(bool bShowAutoFilterRow, bool bAllowSort)
        {
            this.ebgridview.OptionsView.ShowAutoFilterRow = bShowAutoFilterRow;
            this.ebgridview.OptionsCustomization.AllowSort = bAllowSort;
        }
        #endregion

        #region 表头
        private HeadCell GetHeadCell(string fieldname)
        {
            foreach (HeadCell cell in m_headCells)
            {
                // Case-insensitive; returns the first match, or null for fields without a cell,
                // such as those with showit false.
                if (cell.FieldName.ToLower() == fieldname.ToLower())
                    return cell;
            }
            return null;
        }

        /// <summary>
        /// 获取表头字段值
        /// </summary>
        public string GetHeadValue(string fieldname)
        {
            // Returns "" when there is no table, no row or no such column, so callers cannot tell
            // a missing field from an empty value.
            if (dtHeadData == null || dtHeadData.Rows.Count == 0 || !dtHeadData.Columns.Contains(fieldname))
                return "";
            return PubFuncVoucher.ConvertToString(dtHeadData.Rows[0][fieldname]);
        }

        public DataTable GetHeadTable()
        {
            return this.dtHeadData;
        }

        /// <summary>
        /// 为表头字段赋值：(不触发事件)
        /// </summary>
        public bool SetHeadValue_NoTrigger(string fieldname, string value, ref string errInfo)
        {
            if (dtHeadData == null || dtHeadData.Rows.Count == 0 || !dtHeadData.Columns.Contains(fieldname))
            {
                errInfo = "没有该fieldname " + fieldname;
                return false;
            }
            // Writes the data row first, then mirrors the value into the visible cell without
            // raising its change event; fields without a cell are only stored. A true result only
            // means the field exists, and conversion errors come back in errInfo.
            SetValueToDataRow(dtHeadData.Rows[0], fieldname, value, ref errInfo);
            HeadCell cell = GetHeadCell(fieldname);
            if (cell != null)
                cell.FieldValue_Set_NoTrigger = value;
            return true;
        }

        /// <summary>
        /// 为表头字段赋值：(触发值改变事件)
        /// </summary>
        public void SetHeadValue(string fieldname, string value)
        {
            // Unlike a user edit, the value is stored before the handler runs, and ret is not read
            // afterwards.
            string fieldOldValue = GetHeadValue(fieldname);
            int ret = 1;
            if (SetHeadValue_NoTrigger(fieldname, value, ref errInfo) && eventHeadValueChanged != null)
                eventHeadValueChanged(fieldname, value, fieldOldValue, ref ret);
        }

        public void SetHeadFieldCanModify(string fieldname, bool bCanModify)
        {
            HeadCell cell = GetHeadCell(fieldname);
            if (cell == null)
                return;
            // Updates the cell's template flag and reapplies it; unknown or hidden fields are
            // ignored.
            cell.cellInfo.canmodify = bCanModify;
            cell.SetHeadCelEditable();
        }

        /// <summary>
        /// 替换表头枚举字段的可选项
        /// </summary>
        /// <param name="enumtypestring">json格式：{"值":"显示文字"}</param>
        public void setEnumValue(string fieldname, string enumtypestring)
        {
            HeadCell cell = GetHeadCell(fieldname);
            if (cell == null || !(cell.ctrlFieldValue is ImageComboBoxEdit))
                return;
            cell.cellInfo.enumtypestring = enumtypestring;
            ImageComboBoxEdit ctrlEnum = cell.ctrlFieldValue as ImageComboBoxEdit;
            ctrlEnum.Properties.Items.Clear();
            // An empty item is always added first. For example, {"1":"Yes","0":"No"} gives the
            // items '', Yes (value 1) and No (value 0). Cells that are not ImageComboBoxEdit are
            // ignored.
            ctrlEnum.Properties.Items.Add(new ImageComboBoxItem("", ""));
            foreach (KeyValuePair<string, string> item in JsonConvert.DeserializeObject<Dictionary<string, string>>(enumtypestring))
                ctrlEnum.Properties.Items.Add(new ImageComboBoxItem(item.Value, item.Key));
        }

        /// <summary>
        /// 表头栏目值改变：ret返回0时恢复原值
        /// </summary>
        private void HeadCell_eventCellValueChanged(object sender, EventArgs e)
        {
            HeadCell cell = sender as HeadCell;
            string fieldValue = cell.FieldValue_Get;
            string fieldOldValue = GetHeadValue(cell.FieldName);
            int ret = 1;
            if (eventHeadValueChanged != null)
                eventHeadValueChanged(cell.FieldName, fieldValue, fieldOldValue, ref ret);
            // The value is written after the handler. With ret 0, for example when the host
            // rejects 'abc' for a number field, the old value is stored in both the data row and
            // the cell.
            SetHeadValue_NoTrigger(cell.FieldName, ret == 0 ? fieldOldValue : fieldValue, ref errInfo);
        }

        /// <summary>
        /// 表头参照：先交给单据处理，单据未处理时由参照控件弹出
        /// </summary>
        private void HeadCell_eventReferButtonClicked(object sender, EventArgs e)
        {
            HeadCell cell = PubFuncVoucher.GetHeadCellByControl(sender);
            bool bCtrlInnerProcess = true;
            if (eventReferClicked != null)
                eventReferClicked(cell.RefID, true, -1, cell.FieldName, cell.FieldValue_Get, ref bCtrlInnerProcess);
            // If the host handled it and the event can be cancelled, the control's own popup is
            // cancelled. Otherwise an EBRefCtrl sender goes to eventFillEBRefCtrl to be loaded.
            // Head references always pass row -1.
            if (!bCtrlInnerProcess && e is CancelEventArgs)
                (e as CancelEventArgs).Cancel = true;
            else if (bCtrlInnerProcess && sender is EBRefCtrl && eventFillEBRefCtrl != null)
                eventFillEBRefCtrl(sender as EBRefCtrl, true, -1, cell.FieldName, cell.FieldValue_Get);
        }

        private void HeadCell_eventReferDataSelected(object sender, EventArgs e)
        {
            HeadCell cell = PubFuncVoucher.GetHeadCellByControl(sender);
            EBRefCtrl refControl = sender as EBRefCtrl;
            // The display text is stored without a value-changed event; the host learns of it
            // through eventReferDataSelected instead.
            SetHeadValue_NoTrigger(cell.FieldName, refControl.DisplayText, ref errInfo);
            if (eventReferDataSelected != null)
                eventReferDataSelected(refControl, true, -1, cell.FieldName, refControl.DisplayText);
        }

        /// <summary>
        /// 表头弹出参照（PopRefCtrl）选定：字段取所选行的返回字段（没有时取值字段），参照清空时置空；
        /// 栏目的 cRefRetId（字段 -> 参照列）所列的其他表头字段一并带回
        /// </summary>
        private void HeadCell_eventEBAddRefData(string fieldName, string returnfield, string valuemember, string displaymemeber, DataTable dtReturn)
        {
            // Source column is returnfield if the returned table has it, otherwise valuemember;
            // for example, a returnfield 'code' missing from the result falls back to valuemember
            // 'id'.
            string column = dtReturn != null && dtReturn.Columns.Contains(returnfield ?? "") ? returnfield : valuemember;
            // With no returned rows or no such column, the field is set to ""; the main field is
            // written to the data row only, not to its cell.
            if (dtHeadData != null && dtHeadData.Rows.Count > 0 && dtHeadData.Columns.Contains(fieldName))
                SetValueToDataRow(dtHeadData.Rows[0], fieldName, dtReturn != null && dtReturn.Rows.Count > 0 && dtReturn.Columns.Contains(column ?? "") ? dtReturn.Rows[0][column] : "", ref errInfo);
            HeadCell cell = GetHeadCell(fieldName);
            if (cell == null || string.IsNullOrEmpty(cell.cellInfo.cRefRetId))
                return;
            foreach (KeyValuePair<string, string> item in JsonConvert.DeserializeObject<Dictionary<string, string>>(cell.cellInfo.cRefRetId))
            {
                // The other mapped fields get their returned column, or "" if it is absent. The
                // cell's own field is skipped because it was set above. These go through
                // SetHeadValue_NoTrigger, so their cells update too.
                if (item.Key != fieldName)
                    SetHeadValue_NoTrigger(item.Key, dtReturn != null && dtReturn.Rows.Count > 0 && dtReturn.Columns.Contains(item.Value) ? PubFuncVoucher.ConvertToString(dtReturn.Rows[0][item.Value]) : "", ref errInfo);
            }
        }

        /// <summary>
        /// 选了省(市)后，按其编码重新取得市(区)栏目的可选项，并清空市(区)的旧值；省改了时区也清空，等选了市再取
        /// </summary>
        /// <param name="level">地区级次</param>
        /// <param name="parentcode">上级地区编码</param>
        /// <param name="flag">要刷新的栏目的参照标识：city、district</param>
        private void HeadCell_EventAreaDataHandle(string level, string parentcode, string flag)
        {
            foreach (HeadCell cell in m_headCells)
            {
                bool below = flag == "city" && cell.RefID.ToLower() == "district";
                // Only ComboBoxEdit cells whose RefID equals flag are refreshed, plus district
                // cells when flag is city. RefID is lowercased but flag is not, so flag must be
                // passed in lowercase.
                if (cell.RefID.ToLower() != flag && !below || !(cell.ctrlFieldValue is ComboBoxEdit))
                    continue;
                ComboBoxEdit box = cell.ctrlFieldValue as ComboBoxEdit;
                box.Properties.Items.Clear();
                box.Properties.Items.Add("");
                SetHeadValue_NoTrigger(cell.FieldName, "", ref errInfo);
                // District cells cleared by a province change get no lookup; their list keeps only
                // the blank item until a city is chosen.
                string strResult = below ? "" : PubFuncVoucher.GetAreaData(level, parentcode);
                // The reply is parsed only if its text contains both '200' and 'level'; any other
                // reply leaves just the blank item.
                if (strResult.Contains("200") && strResult.Contains("level"))
                {
                    foreach (DataItem dataItem in JsonConvert.DeserializeObject<AreaDataModel>(strResult).data)
                    {
                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("code", dataItem.code);
                        dictionary.Add("id", dataItem.id);
                        // Each item shows the area name and stores a JSON of its code and id as
                        // the value, e.g. {"code":"A01","id":"5"}.
                        box.Properties.Items.Add(new ListItem(dataItem.name, JsonConvert.SerializeObject(dictionary)));
                    }
                }
            }
        }

        private void HeadCell_eventTxtKeyDownHanle(object sender, KeyEventArgs e)
        {
            if (eventTxtKeyDownHanleCtl != null)
                eventTxtKeyDownHanleCtl(sender, e);
        }
        #endregion

        #region 表体
        public DataTable GetBodyTable()
        {
            return this.dtBodyData;
        }

        /// <summary>
        /// 得到表体数据集的所有未删除数据的视图
        /// </summary>
        public DataView GetBodyView_Current()
        {
            // CurrentRows keeps added, modified and unchanged rows and leaves out deleted ones.
            return new DataView(dtBodyData, "", "", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// 得到表体数据集的已删除数据的视图
        /// </summary>
        public DataView GetBodyView_Deleted()
        {
            // Deleted rows expose only their original values; a row added and then deleted before
            // AcceptChanges is removed outright and never appears here.
            return new DataView(dtBodyData, "", "", DataViewRowState.Deleted);
        }

        /// <summary>
        /// 表体未删除数据，表名为Current
        /// </summary>
        public DataSet GetDataCurrentDS()
        {
            DataSet ds = new DataSet();
            // ToTable copies the current rows into a new table named Current, so edits to the
            // result do not touch the voucher.
            ds.Tables.Add(GetBodyView_Current().ToTable("Current"));
            return ds;
        }

        public bool IsBodyTableColumnsContained(string colName)
        {
            return this.dtBodyData.Columns.Contains(colName);
        }

        /// <summary>
        /// 表体是否有增加、删除或修改的行（网格正在编辑的行先写回数据）
        /// </summary>
        public bool IsBodyAddDelModified()
        {
            // Commits the grid's pending row edit first so it counts; any row added, deleted or
            // modified since the last AcceptChanges returns true.
            this.ebgridview.UpdateCurrentRow();
            return this.dtBodyData.GetChanges() != null;
        }

        /// <summary>
        /// 返回表体有效记录的行数
        /// </summary>
        public int GetRowsCount()
        {
            // Counts through DefaultView, so deleted rows are excluded.
            return this.dtBodyData.DefaultView.Count;
        }

        /// <summary>
        /// 获取表体焦点所处的行号
        /// </summary>
        public int GetFocusedRow()
        {
            return this.ebgridview.FocusedRowHandle;
        }

        /// <summary>
        /// 获取表体第i行的DataRow
        /// </summary>
        private DataRow GetDataRowByBodyIndex(int i)
        {
            // Body row numbers are positions in DefaultView, which match grid row handles while
            // the grid is neither sorted nor filtered; an out-of-range number gives null.
            if (i < 0 || i >= this.dtBodyData.DefaultView.Count)
                return null;
            return this.dtBodyData.DefaultView[i].Row;
        }

        private int GetBodyIndexByDataRow(DataRow dr)
        {
            // Linear search by reference; returns -1 when the row is not in the view, e.g. after
            // it was deleted.
            for (int i = 0; i < this.dtBodyData.DefaultView.Count; i++)
            {
                if (dr == this.dtBodyData.DefaultView[i].Row)
                    return i;
            }
            return -1;
        }

        private GridColumn GetBodyColumn(string fieldname)
        {
            foreach (GridColumn col in this.ebgridview.Columns)
            {
                if (string.Equals(col.FieldName, fieldname, StringComparison.OrdinalIgnoreCase))
                    return col;
            }
            return null;
        }

        /// <summary>
        /// 获取表体指定位置的某字段显示值
        /// </summary>
        public string GetBodyValue(int row, string fieldname)
        {
            GridColumn col = GetBodyColumn(fieldname);
            // Fields without a grid column fall back to the raw table value. Grid columns return
            // display text, so an enum column gives the caption, not the stored key.
            if (col == null)
                return GetBodyDataTableValue(row, fieldname);
            else
                return this.ebgridview.GetRowCellDisplayText(row, col);
        }

        /// <summary>
        /// 获取表体数据集指定行下面的某个字段的值
        /// </summary>
        public string GetBodyDataTableValue(int row, string fieldname)
        {
            if (!this.dtBodyData.Columns.Contains(fieldname))
                return "";
            // row must be a valid view index: an unknown field returns "", but an out-of-range row
            // throws.
            return this.dtBodyData.DefaultView[row][fieldname].ToString();
        }

        /// <summary>
        /// 为表体的列赋值：(不触发值改变事件，触发现存量刷新)
        /// </summary>
        public bool SetBodyValue_NoTrigger(int row, string fieldname, object value, ref string errInfo)
        {
            // The stock refresh runs only when the row and field exist.
            bool bRet = SetBodyValue_NoTriggerStock(row, fieldname, value, ref errInfo);
            if (bRet && eventStockRershHandle != null)
                eventStockRershHandle(row, fieldname, value);
            return bRet;
        }

        /// <summary>
        /// 为表体的列赋值：(不触发值改变事件，也不刷新现存量)
        /// </summary>
        public bool SetBodyValue_NoTriggerStock(int row, string fieldname, object value, ref string errInfo)
        {
            DataRow dr = GetDataRowByBodyIndex(row);
            // Returns false for a bad row or unknown field. A failed conversion still returns
            // true, with the message in errInfo.
            if (dr == null || !dtBodyData.Columns.Contains(fieldname))
            {
                errInfo = "没有该fieldname " + fieldname;
                return false;
            }
            SetValueToDataRow(dr, fieldname, value, ref errInfo);
            return true;
        }

        /// <summary>
        /// 非字符串、布尔类型的字段，空值存为DBNull
        /// </summary>
        private void SetValueToDataRow(DataRow dr, string fieldname, object value, ref string errInfo)
        {
            try
            {
                System.Type t = dr.Table.Columns[fieldname].DataType;
                // String columns take the value as given, and bool columns go through
                // ConvertToBoolean. Other types store DBNull for null or "", and otherwise rely on
                // DataRow conversion, e.g. '12.5' into a decimal column. A value that cannot
                // convert, such as 'abc', leaves the cell unchanged and sets errInfo.
                if (t == typeof(string))
                    dr[fieldname] = value;
                else if (t == typeof(bool))
                    dr[fieldname] = PubFuncVoucher.ConvertToBoolean(value);
                else if (value == null || value.ToString() == "")
                    dr[fieldname] = DBNull.Value;
                else
                    dr[fieldname] = value;
            }
            catch (Exception e)
            {
                errInfo = e.Message;
            }
        }

        /// <summary>
        /// 设置表体某列的可编辑属性
        /// </summary>
        public void SetBodyFieldCanModify(string fieldname, bool bCanModify)
        {
            // The column flag is keyed by the name as passed, while lookups use the grid column's
            // FieldName, so the case must match. It takes effect at once for the focused row, and
            // for other rows when they get focus.
            m_dicColCanModify[fieldname] = bCanModify;
            ApplyBodyCellCanModify(GetFocusedRow(), fieldname);
        }

        /// <summary>
        /// 设置表体某个单元格的可编辑属性，焦点移到该单元格时生效
        /// </summary>
        public void SetBodyFieldCanModify(int row, string fieldname, bool bCanModify)
        {
            DataRow dr = GetDataRowByBodyIndex(row);
            if (dr == null)
                return;
            if (!m_dicCellCanModify.ContainsKey(dr))
                m_dicCellCanModify.Add(dr, new Dictionary<string, bool>());
            // Keyed by the DataRow object, so the override stays with its row when rows above are
            // deleted and view indexes shift; field names are stored lowercase.
            m_dicCellCanModify[dr][fieldname.ToLower()] = bCanModify;
            // Rows without focus pick up the override when ebgridview_FocusedCellChanged reaches
            // them.
            if (row == GetFocusedRow())
                ApplyBodyCellCanModify(row, fieldname);
        }

        private void ApplyBodyCellCanModify(int row, string fieldname)
        {
            GridColumn col = GetBodyColumn(fieldname);
            if (col == null)
                return;
            // AllowEdit is one setting per column, recomputed for the focused row. That row's cell
            // override wins, then the template flag; a column with neither is editable.
            bool bCanModify = m_dicColCanModify.ContainsKey(col.FieldName) ? m_dicColCanModify[col.FieldName] : true;
            DataRow dr = GetDataRowByBodyIndex(row);
            if (dr != null && m_dicCellCanModify.ContainsKey(dr) && m_dicCellCanModify[dr].ContainsKey(fieldname.ToLower()))
                bCanModify = m_dicCellCanModify[dr][fieldname.ToLower()];
            if (col.OptionsColumn.AllowEdit != bCanModify)
                col.OptionsColumn.AllowEdit = bCanModify;
        }

        /// <summary>
        /// 增加一行，返回行号
        /// </summary>
        public int AddLine()
        {
            DataRow dr = this.dtBodyData.NewRow();
            // Adds a row with default values and focuses it. It returns the row's view index; with
            // no sort or filter that is the last index, e.g. 3 after three existing rows.
            this.dtBodyData.Rows.Add(dr);
            int row = GetBodyIndexByDataRow(dr);
            this.ebgridview.FocusedRowHandle = row;
            return row;
        }

        /// <summary>
        /// 删除焦点行(标记删除)
        /// </summary>
        public void DelLine()
        {
            DelLine(GetFocusedRow());
        }

        /// <summary>
        /// 删除指定行(标记删除，保存时可取得已删除的行)
        /// </summary>
        public void DelLine(int row)
        {
            DataRow dr = GetDataRowByBodyIndex(row);
            if (dr == null)
                return;
            // Delete marks a loaded row Deleted, so GetBodyView_Deleted and GetDataSaveJson(true)
            // still report it; a row added since the last AcceptChanges is removed outright.
            // eventAfterDelLine gets the old index, which now belongs to the next row.
            dr.Delete();
            if (eventAfterDelLine != null)
                eventAfterDelLine(row);
        }

        /// <summary>
        /// 从表体中移除焦点行
        /// </summary>
        public void DeleteLine()
        {
            DataRow dr = GetDataRowByBodyIndex(GetFocusedRow());
            if (dr != null)
                this.dtBodyData.Rows.Remove(dr);
        }

        /// <summary>
        /// 结束编辑，使焦点离开当前编辑的栏目，录入的值写回数据
        /// </summary>
        public void SetFocusNull()
        {
            this.ebgridview.CloseEditor();
            this.ebgridview.UpdateCurrentRow();
            // Clearing ActiveControl takes focus away from the control's editors.
            this.ActiveControl = null;
        }

        /// <summary>
        /// 数据保护：保存或关闭前把正在编辑的值写回数据
        /// </summary>
        public void ProtectUnLoad()
        {
            // PostEditor saves the open grid editor's value before SetFocusNull closes it.
            this.ebgridview.PostEditor();
            SetFocusNull();
            foreach (HeadCell cell in m_headCells)
            {
                // Head cells whose IsValueChanged reports a change go through the normal
                // value-changed path, so the host can still veto them.
                if (cell.IsValueChanged(cell.ctrlFieldValue))
                    HeadCell_eventCellValueChanged(cell, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 按数据源刷新当前单元格的显示
        /// </summary>
        public void DisplayCurCellValueFromDataSource()
        {
            this.ebgridview.RefreshData();
        }

        public void HideEBRefCtrl()
        {
            if (m_RefCtrl != null)
                m_RefCtrl.Visible = false;
        }

        /// <summary>
        /// 记录表体单元格修改前的值
        /// </summary>
        private void Body_DataTableColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            // Skips deleted rows, whose current values cannot be read; the value saved here is
            // what CellValueChanged compares against.
            if (e.Row.RowState != DataRowState.Deleted)
                m_strOldValue = PubFuncVoucher.ConvertToString(e.Row[e.Column]);
        }

        /// <summary>
        /// 表体单元格值改变：单据可改写新值，ret返回0时恢复原值
        /// </summary>
        private void ebgridview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Negative handles, such as the new-item or filter row, are ignored.
            if (e.Column == null || e.RowHandle < 0)
                return;
            string fieldName = e.Column.FieldName;
            string fieldValue = PubFuncVoucher.ConvertToString(e.Value);
            string fieldOldValue = m_strOldValue;
            // Identical text raises nothing; for example, typing 5 over 5 fires no host event.
            if (fieldValue == fieldOldValue)
                return;
            int ret = 1;
            if (eventBodyValueChanged != null)
                eventBodyValueChanged(e.RowHandle, fieldName, ref fieldValue, fieldOldValue, ref ret);
            // The handler may rewrite fieldValue, e.g. trim ' A01 ' to 'A01', and the rewritten
            // value is stored; ret 0 writes the old value back. This write does not refresh stock.
            SetBodyValue_NoTriggerStock(e.RowHandle, fieldName, ret == 0 ? fieldOldValue : fieldValue, ref errInfo);
        }

        private void ebgridview_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // The first time, the previous row reported is -1.
            if (eventFocusedRowChanged != null)
                eventFocusedRowChanged(m_preRow, e.FocusedRowHandle);
            m_preRow = e.FocusedRowHandle;
            // A row change also runs the focused-cell logic, so per-cell edit flags follow the new
            // row.
            ebgridview_FocusedCellChanged(sender, e);
        }

        /// <summary>
        /// 焦点单元格改变：按行设置可编辑属性后发出事件
        /// </summary>
        private void ebgridview_FocusedCellChanged(object sender, EventArgs e)
        {
            int row = GetFocusedRow();
            GridColumn col = this.ebgridview.FocusedColumn;
            // Clicks and key releases in the same cell return here, so the edit flag and event run
            // once per new cell; negative rows and a missing column are ignored.
            if (row < 0 || col == null || (row == m_focusRow && col.FieldName == m_focusFieldName))
                return;
            m_focusRow = row;
            m_focusFieldName = col.FieldName;
            ApplyBodyCellCanModify(row, col.FieldName);
            if (eventFocusedCellChanged != null)
                eventFocusedCellChanged(row, col.FieldName);
        }

        /// <summary>
        /// 表体参照按钮：先交给单据处理，单据未处理时弹出参照控件
        /// </summary>
        private void RefEdit_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Row and field are kept in fields because the selection arrives later, in
            // RefCtrl_DataSelected.
            m_refRow = GetFocusedRow();
            m_refFieldName = this.ebgridview.FocusedColumn.FieldName;
            string refid = "";
            // refid comes from the body template row with this fieldname; the last match wins, and
            // no match gives "".
            foreach (DataRow dr in this.dtBodyTemplate.Rows)
            {
                if (GetTemplateValue(dr, "fieldname") == m_refFieldName)
                    refid = GetTemplateValue(dr, "refid");
            }
            string fieldvalue = GetBodyDataTableValue(m_refRow, m_refFieldName);
            bool bCtrlInnerProcess = true;
            if (eventReferClicked != null)
                eventReferClicked(refid, false, m_refRow, m_refFieldName, fieldvalue, ref bCtrlInnerProcess);
            if (!bCtrlInnerProcess)
                return;
            // One reference control is created on first use and reused for every body reference,
            // placed at the grid's top-left corner.
            if (m_RefCtrl == null)
            {
                m_RefCtrl = new EBRefCtrl();
                m_RefCtrl.DataSelected += new EBRefCtrl.DataSelectedHandler(RefCtrl_DataSelected);
                this.Controls.Add(m_RefCtrl);
            }
            m_RefCtrl.RefId = refid;
            // The host can load the control for this row and field before ShowPopUp.
            if (eventFillEBRefCtrl != null)
                eventFillEBRefCtrl(m_RefCtrl, false, m_refRow, m_refFieldName, fieldvalue);
            m_RefCtrl.Location = new Point(this.ebgrid.Left, this.ebgrid.Top);
            m_RefCtrl.Visible = true;
            m_RefCtrl.BringToFront();
            m_RefCtrl.ShowPopUp();
        }

        private void RefCtrl_DataSelected(object sender, EventArgs e)
        {
            // Stores the display text into the launching row and field through the
            // stock-refreshing setter, tells the host, then hides the control.
            SetBodyValue_NoTrigger(m_refRow, m_refFieldName, m_RefCtrl.DisplayText, ref errInfo);
            if (eventReferDataSelected != null)
                eventReferDataSelected(m_RefCtrl, false, m_refRow, m_refFieldName, m_RefCtrl.DisplayText);
            HideEBRefCtrl();
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存用json：表头第一行的各字段，表体各行放在以表体表名为键的数组中
        /// </summary>
        /// <param name="bContainDeleted">是否带上已删除的表体行(其_status为Delete)</param>
        public string GetDataSaveJson(bool bContainDeleted)
        {
            //表体正在编辑的单元格先写回数据表
            this.ebgridview.CloseEditor();
            this.ebgridview.UpdateCurrentRow();
            Dictionary<string, object> dicSave = new Dictionary<string, object>();
            // Head: every column of row 0; an empty head table contributes no keys.
            if (dtHeadData.Rows.Count > 0)
            {
                foreach (DataColumn col in dtHeadData.Columns)
                    dicSave[col.ColumnName] = dtHeadData.Rows[0][col];
            }
            List<Dictionary<string, object>> listBody = new List<Dictionary<string, object>>();
            // Iterates Rows, not DefaultView, so deleted rows are seen here; their values come
            // from the Original version because a Deleted row has no Current version.
            foreach (DataRow dr in dtBodyData.Rows)
            {
                bool bDeleted = dr.RowState == DataRowState.Deleted;
                if (bDeleted && !bContainDeleted)
                    continue;
                Dictionary<string, object> dicRow = new Dictionary<string, object>();
                foreach (DataColumn col in dtBodyData.Columns)
                    dicRow[col.ColumnName] = dr[col, bDeleted ? DataRowVersion.Original : DataRowVersion.Current];
                // Only deleted rows get _status; added and modified rows carry no marker.
                if (bDeleted)
                    dicRow["_status"] = "Delete";
                listBody.Add(dicRow);
            }
            // The body array's key is the table name, or "body" if unnamed. For example, head
            // {id:1} and a table named items give {"id":1,"items":[...]}. A head column with the
            // same name is overwritten.
            dicSave[dtBodyData.TableName == "" ? "body" : dtBodyData.TableName] = listBody;
            return JsonConvert.SerializeObject(dicSave);
        }

        /// <summary>
        /// 参照生成的单据的保存json：表体全部为新行
        /// </summary>
        public string GetDataRefSaveJson()
        {
            // Same as GetDataSaveJson(false), so deleted rows are left out.
            return GetDataSaveJson(false);
        }

        /// <summary>
        /// 入库行：表体未删除行的id
        /// </summary>
        public Dictionary<string, object> GetDataInboundList()
        {
            List<string> ids = new List<string>();
            DataView dv = GetBodyView_Current();
            // Without an id column the list is empty. Ids are joined with commas, e.g. rows with
            // ids 7 and 9 give bodyIds "7,9".
            for (int i = 0; i < dv.Count && dtBodyData.Columns.Contains("id"); i++)
                ids.Add(dv[i]["id"].ToString());
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("bodyIds", string.Join(",", ids.ToArray()));
            return dic;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Panel headpanel;
        private DevExpress.XtraGrid.GridControl ebgrid;
        private DevExpress.XtraGrid.Views.Grid.GridView ebgridview;

        /// <summary>
        /// The grid fills whatever the top-docked head panel leaves. Sorting and grouping start
        /// off, and setEbGridPro can turn sorting on.
        /// </summary>
        private void InitializeComponent()
        {
            this.headpanel = new System.Windows.Forms.Panel();
            this.ebgrid = new DevExpress.XtraGrid.GridControl();
            this.ebgridview = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.ebgrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ebgridview)).BeginInit();
            this.SuspendLayout();
            // 
            // headpanel
            // 
            this.headpanel.AutoScroll = true;
            this.headpanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headpanel.Location = new System.Drawing.Point(0, 0);
            this.headpanel.Margin = new System.Windows.Forms.Padding(0);
            this.headpanel.Name = "headpanel";
            this.headpanel.Size = new System.Drawing.Size(694, 100);
            this.headpanel.TabIndex = 0;
            // 
            // ebgrid
            // 
            this.ebgrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ebgrid.Location = new System.Drawing.Point(0, 100);
            this.ebgrid.MainView = this.ebgridview;
            this.ebgrid.Name = "ebgrid";
            this.ebgrid.Size = new System.Drawing.Size(694, 409);
            this.ebgrid.TabIndex = 1;
            this.ebgrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.ebgridview});
            // 
            // ebgridview
            // 
            this.ebgridview.GridControl = this.ebgrid;
            this.ebgridview.Name = "ebgridview";
            this.ebgridview.OptionsCustomization.AllowGroup = false;
            this.ebgridview.OptionsCustomization.AllowSort = false;
            this.ebgridview.OptionsView.ColumnAutoWidth = false;
            this.ebgridview.OptionsView.ShowGroupPanel = false;
            // 
            // EBControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ebgrid);
            this.Controls.Add(this.headpanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "EBControl";
            this.Size = new System.Drawing.Size(694, 509);
            ((System.ComponentModel.ISupportInitialize)(this.ebgrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ebgridview)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
