/*
 * Wraps a DevExpress SearchLookUpEdit as a reference picker: a plain TextEdit lies over the lookup
 * so the user can type a code or name, while the lookup's grid popup lists rows fetched through
 * RefData. Pressing Enter in the text box queries with the typed text as a like-filter: one match
 * is accepted at once, several open the popup, and none restores the last accepted value. Opening
 * the popup reads display, value and return fields from a config node or fixed names, reloads the
 * full data table and lays out the grid columns. Each accepted row is copied into ResultData and
 * snapshotted in the mOld fields, which later validation compares against and rolls back to.
 * Handlers for the overlay, popup and grid are wired in RefCtrl_Load, so the control does little
 * before it is loaded.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using SelsaRo.U8.OrderCenter.HttpHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using SelsaRo.U8.OrderCenter.OmsDevRef;

namespace SelsaRo.U8.OrderCenter.RefCtrl
{
    public partial class EBRefCtrl : XtraUserControl
    {
        /// <summary>
        /// Config node for the current RefId, loaded once by SetPropByXML and reused until
        /// ClearDataSource sets it back to null.
        /// </summary>
        XmlNode mConfigXMLNode;

        /// <summary>
        /// Search box inside the lookup popup, found by SetPopControls; ScLookupEdit_ButtonPressed
        /// creates a detached TextEdit when none has been found yet.
        /// </summary>
        TextEdit txtFind;

        public string mCondition { get; set; }
        /// <summary>
        /// Full table bound to the lookup; GetDataResult and View_RowClick clone its schema to
        /// build ResultData, so it has to be set before a row is accepted.
        /// </summary>
        public DataTable mDataSourceTable;

        public event QueryPopUpHandler QueryPopUp;
        public delegate void QueryPopUpHandler(object sender, EventArgs e);
        public event DataSelectedHandler DataSelected;
        public event EventHandler ValueIsClear;
        public event AddNewValueEventHandler AddNewValue;
        /// <summary>
        /// Passed to RefData before each API query; a name containing both "customitem" and
        /// "define" also switches to fixed name/code fields and column metadata from getColRef.
        /// </summary>
        public string editFieldName;
        public bool bHeader;//表头/体
        /// <summary>
        /// Single-row table holding the last accepted or clicked row, with the schema of
        /// mDataSourceTable.
        /// </summary>
        public DataTable ResultData { get; private set; }
        public string RefId { get; set; }
        public string AuthType { get; set; }
        public DataTable HeadTemDt { get; set; }
        public DataTable BodyTemDt { get; set; }
        public delegate void DataSelectedHandler(object sender, EventArgs e);
        public HttpHelper.HttpHelper m_Helper { get; set; }
        public string JsonStr { get; set; }

        /// <summary>
        /// Last non-negative focused grid row, used when Enter is pressed in the grid; stays -1
        /// until a data row gets focus.
        /// </summary>
        int mFocusedRowHandle = -1;

        /// <summary>
        /// Snapshot of the last accepted value, text and return value; DataValidating skips a query
        /// when nothing differs from it and restores it when a query finds no row.
        /// </summary>
        private string mOldValue;
        private string mOldText;
        private string mOldRet;

        private DevExpress.XtraEditors.SearchLookUpEdit scLookupEdit;
        private DevExpress.XtraGrid.Views.Grid.GridView searchLookUpEdit1View;
        private DevExpress.XtraEditors.TextEdit txtValue;
        private DevExpress.XtraEditors.TextEdit txtText;
        private System.ComponentModel.IContainer components = null;

        public DataSourceFrom SourceFrom
        {
            get { return mSourceFrom; }
            set { mSourceFrom = value; }
        }

        // 数据源来自哪儿
        private DataSourceFrom mSourceFrom = DataSourceFrom.API;

        public bool CanInput
        {
            get { return mCanInput; }
            set
            {
                mCanInput = value;
            }
        }

        private bool mCanInput = true;


        /// <summary>
        /// 是否需要检查
        /// </summary>
        public bool bNeedCheck
        {
            get { return _bNeedCheck; }
            set { _bNeedCheck = value; }
        }
        private bool _bNeedCheck = true;

        public string OriUrl { get; set; }

        public string ValueMember
        {
            get { return this.scLookupEdit.Properties.ValueMember; }
            set
            {
                this.scLookupEdit.Properties.ValueMember = value;
            }
        }
        public string DisplayMember
        {
            get { return this.scLookupEdit.Properties.DisplayMember; }
            set
            {
                this.scLookupEdit.Properties.DisplayMember = value;
            }
        }


        // 返回参照的哪个字段
        public string ReturnField { get; set; }
        private  string mReturnValue="";
        /// <summary>
        /// Falls back to EditValue while no separate return value is set, so callers get the value
        /// field when ReturnField is unset.
        /// </summary>
        public string ReturnValue
        {
            get
            {
                if (string.IsNullOrEmpty(mReturnValue))
                { return EditValue; }
                else return mReturnValue;
            }
            set
            {
                mReturnValue = value;
            }
        }
        private string mEditValue = "";
        public string EditValue
        {
            get { return mEditValue; }
            // An empty string is ignored here, so clearing has to go through DisplayText = "". A
            // non-empty value also fills DisplayText when that is still empty.
            set
            {
                if (value == "")
                { 
                }
                else
                {
                    mEditValue =value;
                    if (DisplayText == null || DisplayText == "")
                    {
                        DisplayText = value;
                    }
                }
            }
        }
        private string mDisplayText="";
        public string DisplayText
        {
            get { return mDisplayText; }
            set
            {
                // Empty text is the one reset path: it clears value, return value, the snapshot
                // and the lookup's own value together.
                if (value == "")
                {
                    mEditValue = "";
                    mDisplayText = "";
                    this.txtText.EditValue = "";
                    mReturnValue = "";
                    mOldValue = "";
                    mOldText = "";
                    mOldRet = "";
                    this.scLookupEdit.EditValue = "";
                }
                else { this.txtText.EditValue = value; mDisplayText = value; }
            }
        }
        public bool ShowAddNewButton
        {
            set { scLookupEdit.Properties.ShowAddNewButton = value; }
            get { return scLookupEdit.Properties.ShowAddNewButton; }
        }
        //是否显示清除按钮
        public bool ShowClearButton
        {
            set { scLookupEdit.Properties.ShowClearButton = value; }
            get { return scLookupEdit.Properties.ShowClearButton; }
        }

        // 外部条件，只有数据源从DB中获取时，该条件才生效
        public string Condition { get; set; }

        /// <summary>
        /// Column moving and resizing are turned off so the layout set by SetScLookUpEditView stays
        /// as configured.
        /// </summary>
        public EBRefCtrl()
        {
            InitializeComponent();
            searchLookUpEdit1View.OptionsCustomization.AllowColumnMoving = false;
            searchLookUpEdit1View.OptionsCustomization.AllowColumnResizing = false;
        }

        public void ShowPopUp()
        {
            scLookupEdit.ShowPopup();
        }
        public void ClosePopup()
        {
            scLookupEdit.ClosePopup();
        }
        /// <summary>
        /// Overlays txtText on the lookup, 16 pixels narrower so the dropdown button stays
        /// clickable; with a 223-wide lookup the text box is 207 wide.
        /// </summary>
        private void RefCtrl_Load(object sender, EventArgs e)
        {
            txtText.Top = scLookupEdit.Top;
            txtText.Left = scLookupEdit.Left;
            txtText.Width = scLookupEdit.Width - 16;
            txtText.BringToFront();

            txtValue.Top = txtText.Top;
            txtValue.Left = txtText.Left;
            txtValue.Width = txtText.Width;


            // Without input the overlays are hidden and only the lookup and its popup can be used.
            if (mCanInput == false)
            {
                this.txtText.Visible = false;
                this.txtValue.Visible = false;
            }

            // 设置 事件绑定
            this.Height = scLookupEdit.Height;
            // Each inner editor reports focus loss to Ctrl_LostFocus, which raises the control's
            // LostFocus only once focus has left all three.
            txtValue.LostFocus += Ctrl_LostFocus;
            txtText.LostFocus += Ctrl_LostFocus;

            txtText.Validating += TxtText_Validating;
            txtText.DoubleClick += TxtText_DoubleClick;

            txtText.TextChanged += TxtText_TextChanged;
            scLookupEdit.LostFocus += Ctrl_LostFocus;

            // 事件绑定
            this.scLookupEdit.QueryCloseUp += ScLookupEdit_QueryCloseUp;
            this.scLookupEdit.CloseUp += ScLookupEdit_CloseUp;
            this.scLookupEdit.Closed += ScLookupEdit_Closed;
            this.scLookupEdit.ButtonPressed += ScLookupEdit_ButtonPressed;

            scLookupEdit.Properties.View.RowClick += View_RowClick;
            this.searchLookUpEdit1View.KeyPress += View_KeyPress;
            this.searchLookUpEdit1View.FocusedRowChanged += View_FocusedRowChanged;
        }

        /// <summary>
        /// Only an emptied text box clears the selection here; non-empty edits are handled by
        /// txtText_EditValueChanged and Enter.
        /// </summary>
        private void TxtText_TextChanged(object sender, EventArgs e)
        {
            String str = this.txtText.Text;
            if (string.IsNullOrEmpty(str))
            {
                DisplayText = str;
            }
        }

        private void TxtText_EditValueChanged(object sender, EventArgs e)
        {
        }

        private void View_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            int handle = e.FocusedRowHandle;
            // Negative handles are not data rows, so the last data row stays remembered.
            if (handle < 0)
            { return; }

            mFocusedRowHandle = handle;
        }
        /// <summary>
        /// Enter in the grid accepts the remembered focused row, using the same path as a single
        /// match in DataValidating.
        /// </summary>
        private void View_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                if (mFocusedRowHandle < 0) return;

                DataRow drSelected = this.scLookupEdit.Properties.View.GetDataRow(this.mFocusedRowHandle);
                GetDataResult(drSelected);
            }
        }
        /// <summary>
        /// Copies the row into ResultData, then fills display, value and return value and snapshots
        /// them. DisplayText is set before EditValue so the EditValue setter does not overwrite it;
        /// setting the lookup's value then runs searchLookUpEdit1_EditValueChanged, which finds the
        /// same row in ResultData. If a named column is missing, the exception is swallowed and the
        /// snapshot keeps its prior values.
        /// </summary>
        private void GetDataResult(DataRow dataRow)
        {
            ResultData = null;
            ResultData = mDataSourceTable.Clone();
            ResultData.ImportRow(dataRow);

            if (dataRow != null)
            {
                try
                {
                    DisplayText = dataRow[DisplayMember].ToString();
                    EditValue = dataRow[ValueMember].ToString();
                    this.scLookupEdit.EditValue = EditValue;

                    // Without a ReturnField the return value equals the value field; otherwise
                    // that column is read, for example a "code" column for custom define fields.
                    if (string.IsNullOrEmpty(ReturnField))
                    {
                        ReturnValue = EditValue;
                    }
                    else
                    {
                        ReturnValue = dataRow[ReturnField].ToString();
                    }

                    mOldText = DisplayText;
                    mOldValue = EditValue;
                    mOldRet = ReturnValue;
                }
                catch (System.Exception)
                { }
            }

        }
        private void TxtText_Validating(object sender, CancelEventArgs e)
        {
            DataValidating();
        }
        /// <summary>
        /// Validates typed text against the reference source. bNeedMoveNextCtrl is true only from
        /// Enter in txtText, where an accepted single match sends TAB and an empty text opens the
        /// popup.
        /// </summary>
        private void DataValidating(bool bNeedMoveNextCtrl=false)
        {
            if (!bNeedCheck) return;

            if (QueryPopUp != null)
            {
                QueryPopUp(this, null);
            }

            // SetPropByXML needs RefId to load config, so without it no lookup is attempted,
            // though QueryPopUp has already been raised.
            if (string.IsNullOrWhiteSpace(this.RefId)) return;

            SetPropByXML();

            string str = this.txtText.EditValue == null ? "" : this.txtText.EditValue.ToString();
            if (string.IsNullOrEmpty(str))
            {
                if (ValueIsClear != null)
                {
                    ValueIsClear(this, new EventArgs());
                }
                if (bNeedMoveNextCtrl)
                    scLookupEdit.ShowPopup();

                return;//增加判断，空则返回
            }

            // Example: after "A01" was accepted, pressing Enter again on "A01" with the same value
            // and return value makes no API call.
            if (str == mOldText && this.mEditValue == mOldValue && mReturnValue == mOldRet) return;

            if (QueryPopUp != null)
            {
                QueryPopUp(this, null);
            }
            // The typed text goes to the API as likeValue, so several rows can match a partial
            // code or name.
            DataTable dt = GetDataFromAPI(str);
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show("没有匹配的数据源。");
                EditValue = mOldValue;
                DisplayText = mOldText;
                ReturnValue = mOldRet;
                // With an empty table the restored values stay and the code below does nothing
                // further, since neither row branch matches zero rows.
                if (dt == null) return;
            }
            if (dt.Rows.Count == 1)
            {
                // A first match before any popup binds this result as the lookup data source so
                // GetDataResult has a schema to clone.
                if (mDataSourceTable == null)
                {
                    this.mDataSourceTable = dt;
                    this.scLookupEdit.Properties.DataSource = this.mDataSourceTable;
                }

              
                GetDataResult(dt.Rows[0]);

                if (bNeedMoveNextCtrl)
                {
                    SendKeys.Send("{TAB}");
                }
            }
            else
            {
                // Several matches open the popup for the user to choose; the lookup's EditValue
                // starts as "" from InitializeComponent, so it is normally non-null.
                if (this.scLookupEdit.EditValue!=null)
                {
                    scLookupEdit.ShowPopup();
                }
            }
        }

        private void TxtText_DoubleClick(object sender, EventArgs e)
        {
            txtText.SelectAll();
        }
        /// <summary>
        /// A click only records the row in ResultData; the displayed values change when the
        /// lookup's EditValue changes and searchLookUpEdit1_EditValueChanged matches that row.
        /// </summary>
        private void View_RowClick(object sender, RowClickEventArgs e)
        {
            DataRow dr = this.scLookupEdit.Properties.View.GetDataRow(e.RowHandle);
            ResultData = null;
            ResultData = mDataSourceTable.Clone();
            ResultData.ImportRow(dr);

        }
        /// <summary>
        /// Seeds the popup's search box with the typed text, or creates a detached TextEdit so
        /// later code can assume txtFind is not null.
        /// </summary>
        private void ScLookupEdit_ButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            if (txtFind != null)
            {
                txtFind.EditValue = txtText.EditValue;
            }
            if (txtFind == null)
            {
                txtFind = new TextEdit();
                txtFind.EditValue = "";
            }
        }

        private void ScLookupEdit_Closed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs e)
        {
        }

        private void ScLookupEdit_CloseUp(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
        {

        }

        /// <summary>
        /// Clears the search box when the popup closes so the next opening starts unfiltered.
        /// </summary>
        private void ScLookupEdit_QueryCloseUp(object sender, CancelEventArgs e)
        {
            if (txtFind != null) txtFind.EditValue = "";
        }

        /// <summary>
        /// Sets display, value and return fields for the current reference. For custom define
        /// fields they are fixed to "name" and "code"; otherwise a DisplayMember or ValueMember set
        /// by the caller wins over the config's displayfield and valuefield attributes, and
        /// returnfield falls back to the value field. A missing config node leaves the fields
        /// unchanged.
        /// </summary>
        private void SetPropByXML()
        {

            if(editFieldName != null&& editFieldName.ToLower().Contains("customitem")&& editFieldName.ToLower().Contains("define"))
            {
                this.scLookupEdit.Properties.DisplayMember = "name";
                this.scLookupEdit.Properties.ValueMember = "code";
                ReturnField = "code";
            }
            else
            {
                if (mConfigXMLNode == null)
                {
                    Common.LoadConfig(ref mConfigXMLNode, this.RefId);
                    if (mConfigXMLNode == null) return;
                }


                this.scLookupEdit.Properties.DisplayMember = string.IsNullOrWhiteSpace(this.DisplayMember) ? mConfigXMLNode.Attributes["displayfield"].Value : this.DisplayMember;
                this.scLookupEdit.Properties.ValueMember = string.IsNullOrWhiteSpace(this.ValueMember) ? mConfigXMLNode.Attributes["valuefield"].Value : this.ValueMember;

                if (mConfigXMLNode.Attributes["returnfield"] == null)
                {
                    this.ReturnField = this.ValueMember;
                }
                else { this.ReturnField = mConfigXMLNode.Attributes["returnfield"].Value; }
            }
        }
        /// <summary>
        /// Lays out popup columns after binding: a column with no matching metadata is hidden, so
        /// only described fields show.
        /// </summary>
        private void SetScLookUpEditView()
        {
            this.searchLookUpEdit1View.IndicatorWidth = 10;
            XmlNode itemNode;
            if (editFieldName != null && editFieldName.ToLower().Contains("customitem") && editFieldName.ToLower().Contains("define"))
            {
                // Matches column metadata rows by cName ignoring case; widths are capped at 260,
                // so iColWidth 300 gives 260 and 120 gives 120. Each matched column gets
                // VisibleIndex 1, so their order follows the order in which they are set.
                DataTable dtCol = this.getColRef();
                foreach (DevExpress.XtraGrid.Columns.GridColumn gridColumn in this.searchLookUpEdit1View.Columns)
                {
                    bool bVisible = false;
                    foreach (DataRow dr in dtCol.Rows)
                    {
                        if (dr["cName"].ToString().ToLower() == gridColumn.FieldName.ToLower())
                        {
                            gridColumn.Caption = dr["cShowCaption"].ToString();
                            if (Convert.ToInt16(dr["iColWidth"]) < 260)
                            {
                                gridColumn.Width = Convert.ToInt16(dr["iColWidth"]);
                            }
                            else { gridColumn.Width = 260; }
                            gridColumn.VisibleIndex = 1;
                            bVisible = true;
                        }
                    }
                    gridColumn.Visible = bVisible;
                }
            }
            else
            {
                foreach (DevExpress.XtraGrid.Columns.GridColumn gridColumn in this.searchLookUpEdit1View.Columns)
                {
                    // Looks up the item for this column under the filter node whose refid equals
                    // RefId; a missing width attribute or an empty one gives 200, and hidden="1"
                    // hides the column.
                    itemNode = mConfigXMLNode.SelectSingleNode("//filter[@refid=\"" + RefId + "\"]/items/item[@fieldname=\"" + gridColumn.FieldName + "\"]");
                    if (itemNode == null)
                    {
                        gridColumn.Visible = false;
                        gridColumn.VisibleIndex = -1;
                    }
                    else
                    {
                        gridColumn.Caption = itemNode.Attributes["caption"].Value;
                        gridColumn.Width = itemNode.Attributes["width"] == null || itemNode.Attributes["width"].Value == "" ? 200 : Convert.ToInt32(itemNode.Attributes["width"].Value);
                        gridColumn.Visible = itemNode.Attributes["hidden"] == null || (itemNode.Attributes["hidden"].Value != "1") ? true : false;
                        // A hidden column keeps index -1. Without a hidden or iOrder attribute the
                        // column gets index 1. Otherwise its iOrder attribute sets the position.
                        gridColumn.VisibleIndex = !gridColumn.Visible ? -1 : (itemNode.Attributes["hidden"] == null || itemNode.Attributes["iOrder"] == null ? 1 : Convert.ToInt32(itemNode.Attributes["iOrder"].Value));
                    }
                }
            }
            
        }
        /// <summary>
        /// Reloads the whole source and rebinds it. Columns are cleared first so the view builds
        /// them from the new table's schema, which SetScLookUpEditView then styles. A null or
        /// column-less table, or any exception, makes the caller cancel the popup.
        /// </summary>
        private bool BindDataToCtrl()
        {
            try
            {
                mDataSourceTable = GetDataSource();

                if (mDataSourceTable == null || mDataSourceTable.Columns.Count == 0)
                    return false;

                this.searchLookUpEdit1View.Columns.Clear();
                this.scLookupEdit.Properties.DataSource = mDataSourceTable;

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        // 在指定的SOURCE下获取数据
        private DataTable GetDataSource()
        {
            if (SourceFrom == DataSourceFrom.API)
            {
                return GetDataFromAPI();
            }
            else
                return GetDataFromDB();
        }
        //从配置文件中加载配置信息
        public DataTable getColRef()
        {
            try
            {
                Dictionary<string, Object> ResultDt = new Dictionary<string, object>();
                ResultDt = RefData.GetSourceData(RefId);
                return (DataTable)ResultDt["refColumnsTB"];
            }
            catch (Exception ex)
            {
                throw new Exception("获取参照源数异常," + ex);
            }


        }
        /// <summary>
        /// Builds the query parameters for RefData.GetData; an empty condition asks for the
        /// unfiltered source. editFieldName and bHeader are copied onto RefData before each call
        /// because GetData receives only the parameter dictionary and the two numbers. Errors are
        /// shown, logged and turned into null.
        /// </summary>
        private DataTable GetDataFromAPI(string condition="")
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("refCode", RefId);
                parameters.Add("key", ValueMember);
                parameters.Add("billnum", "");
                parameters.Add("likeValue", condition);

                RefData.editFieldName = editFieldName;
                RefData.bHeader = bHeader;

                return RefData.GetData(parameters, 1000, 1);
            }
            catch (Exception ex)
            {
                MessageBox.Show("查询数据源出错！");
                LoggerUtils.Logger("错误描述：" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Mirrors the lookup's value into the overlay text, then accepts the values only if
        /// ResultData holds the row with that value, so a value without a recorded row changes the
        /// text alone.
        /// </summary>
        private void searchLookUpEdit1_EditValueChanged(object sender, EventArgs e)
        {
            this.txtText.EditValue = this.scLookupEdit.EditValue == null ? "" : this.scLookupEdit.EditValue.ToString();

            string sEditValue = this.scLookupEdit.EditValue == null ? "" : this.scLookupEdit.EditValue.ToString();

            if (ResultData == null || ResultData.Rows.Count == 0) return;
            DataRow dr = ResultData.Rows[0];
            if (dr[ValueMember].ToString() == sEditValue)
            {
                DisplayText = dr[DisplayMember].ToString();
                EditValue = sEditValue;
                if (string.IsNullOrEmpty(ReturnField))
                {
                    ReturnValue = EditValue;
                }
                else
                {
                    ReturnValue = dr[ReturnField].ToString();
                }
                mOldText = DisplayText;
                mOldValue = EditValue;
                mOldRet = ReturnValue;
            }

            // DataSelected is raised whenever ResultData holds a row, whether or not that row
            // matched the new value.
            if (this.DataSelected != null)
                this.DataSelected(this, e);

        }

        /// <summary>
        /// Runs before the popup opens: raises QueryPopUp so the host can set RefId or other
        /// properties first, then applies field settings, rebinds data and styles the grid. Setting
        /// e.Cancel to true when binding fails keeps an empty popup from opening.
        /// </summary>
        private void searchLookUpEdit1_QueryPopUp(object sender, CancelEventArgs e)
        {
            if (QueryPopUp != null)
                QueryPopUp(this, e);

            if (string.IsNullOrEmpty(RefId))
            {
                MessageBox.Show("参照名为空！");
            }
            else
            {
                // "ref_item" is replaced by "aa_productsku" on the control itself, so later
                // queries and config lookups use the new id.
                if (RefId == "ref_item")
                    RefId = "aa_productsku";

                SetPropByXML();
                if (BindDataToCtrl())
                {
                    SetScLookUpEditView();
                    e.Cancel = false;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void scLookupEdit_AddNewValue(object sender, AddNewValueEventArgs e)
        {
            if (AddNewValue != null)
            {
                AddNewValue(this, e);
            }
        }
        /// <summary>
        /// 大小改变时，控制关联的textbox重建大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EBRefCtrl_SizeChanged(object sender, EventArgs e)
        {
            txtText.Width = scLookupEdit.Width - 16;
            txtValue.Width = txtText.Width;
        }
        /// <summary>
        /// Enter first hooks the popup's search controls, if the popup has been created, then
        /// validates and may move focus on.
        /// </summary>
        private void txtText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                SetPopControls();
                DataValidating(true);
            }
        }
        /// <summary>
        /// Walks the popup form, its SearchEditLookUpPopup and that popup's LayoutControl,
        /// returning the layout item of the named control or null when any level is missing.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlItem GetFindControlLayoutItem(DevExpress.XtraEditors.Popup.PopupBaseForm Form, string strName)
        {
            if (Form != null)
            {
                foreach (Control c in Form.Controls)
                {
                    if (c is DevExpress.XtraGrid.Editors.SearchEditLookUpPopup)
                    {
                        DevExpress.XtraGrid.Editors.SearchEditLookUpPopup p = c as DevExpress.XtraGrid.Editors.SearchEditLookUpPopup;
                        foreach (Control lC in p.Controls)
                        {
                            if (lC is DevExpress.XtraLayout.LayoutControl)
                            {
                                DevExpress.XtraLayout.LayoutControl lCon = lC as DevExpress.XtraLayout.LayoutControl;
                                Control findControl = lCon.GetControlByName(strName);
                                if (findControl != null)
                                {
                                    return lCon.GetItemByControl(findControl);
                                }
                            }
                        }
                    }
                }
            }
            return null;


        }
        /// <summary>
        /// Walks the same control tree to find the popup's search box ("teFind") and button
        /// ("btFind"). The first LayoutControl found ends the search, whether or not these controls
        /// exist in it.
        /// </summary>
        private void SetPopControls()
        {
            DevExpress.Utils.Win.IPopupControl editor = scLookupEdit;
            DevExpress.XtraEditors.Popup.PopupBaseForm Form = editor.PopupWindow as DevExpress.XtraEditors.Popup.PopupBaseForm;
            if (Form != null)
            {
                foreach (Control c in Form.Controls)
                {
                    if (c is DevExpress.XtraGrid.Editors.SearchEditLookUpPopup)
                    {
                        DevExpress.XtraGrid.Editors.SearchEditLookUpPopup p = c as DevExpress.XtraGrid.Editors.SearchEditLookUpPopup;
                        foreach (Control lC in p.Controls)
                        {
                            if (lC is DevExpress.XtraLayout.LayoutControl)
                            {
                                DevExpress.XtraLayout.LayoutControl lCon = lC as DevExpress.XtraLayout.LayoutControl;
                                txtFind = lCon.GetControlByName("teFind") as TextEdit;
                                if (txtFind != null)
                                {
                                    txtFind.KeyDown += TxtFind_KeyDown;
                                    txtFind.KeyPress += TxtFind_KeyPress;
                                    txtFind.EditValueChanged += TxtFind_EditValueChanged;

                                    // The search box starts with the text typed in the overlay so
                                    // the popup filters on it.
                                    txtFind.EditValue = txtText.EditValue;
                                }
                                Control bFind = lCon.GetControlByName("btFind");
                                if (bFind != null)
                                {
                                    // Removing the handler first keeps a single btnFind_Click
                                    // subscription however often this runs.
                                    bFind.Click -= btnFind_Click;
                                    bFind.Click += btnFind_Click;
                                }
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Backspace in an empty search box is passed on to scLookupEdit_KeyDown, which clears the
        /// lookup's value.
        /// </summary>
        private void TxtFind_KeyDown(object sender, KeyEventArgs e)
        {

            if (string.IsNullOrEmpty(this.txtFind.Text) && e.KeyCode == Keys.Back)
            {
                scLookupEdit_KeyDown(null, e);
            }
        }
        private void TxtFind_EditValueChanged(Object sender, EventArgs e)
        {
        }
        private void btnFind_Click(object sender, EventArgs e)
        {
        }

        private void TxtFind_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        private void scLookupEdit_Popup(object sender, EventArgs e)
        {
            SetPopControls();
        }
        /// <summary>
        /// Raises the control's LostFocus only when none of txtText, txtValue or the lookup has
        /// focus, so moving between them is not reported.
        /// </summary>
        private void Ctrl_LostFocus(object sender, EventArgs e)
        {
            if (txtText.Focused)
            {

                return;
            }
            else if (txtValue.Focused)
            {
                return;
            }
            if (scLookupEdit.Focused)
            {
                return;
            }
            else
            {
                InvokeLostFocus(this, null);
            }

        }
        /// <summary>
        /// Keeps the search box and DisplayText in step with the overlay; an empty text clears
        /// every value through DisplayText. An open popup is closed and focus returned to the
        /// overlay so typing continues there.
        /// </summary>
        private void txtText_EditValueChanged(object sender, EventArgs e)
        {
            if (txtFind != null)
            {
                if (txtFind.EditValue != txtText.EditValue)
                { txtFind.EditValue = txtText.EditValue; }
            }
            DisplayText = this.txtText.EditValue == null ? "" : this.txtText.EditValue.ToString();
            if (this.scLookupEdit.IsPopupOpen == true)
            {
                scLookupEdit.ClosePopup();
                txtText.Focus();
            }
        }

        /// <summary>
        /// Backspace clears the lookup's value; while the popup is open a left click at point (0,0)
        /// is also sent to the editor.
        /// </summary>
        private void scLookupEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                this.scLookupEdit.EditValue = null;

                if (scLookupEdit.IsPopupOpen == true)
                {
                    this.scLookupEdit.SendMouse(new Point(0, 0), MouseButtons.Left);
                }
            }
        }
        private void txtValue_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.txtValue.SelectAll();
        }

        private void txtText_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.txtText.SelectAll();
        }
        /// <summary>
        /// 清除绑定数据
        /// </summary>
        public void ClearDataSource()
        {
            //清除绑定数据
            mSourceFrom = DataSourceFrom.API;
            mConfigXMLNode = null;
            mDataSourceTable = null;
            this.scLookupEdit.Properties.DataSource = null;
            ResultData = null;
            this.scLookupEdit.EditValue = null;
            mConfigXMLNode = null;
            this.DisplayMember = "";
            this.ValueMember = "";
            DisplayText = "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the lookup, its grid view and the two text boxes. The lookup fills the control
        /// and txtText is moved over it in RefCtrl_Load; txtValue starts hidden. Popup, QueryPopUp,
        /// EditValueChanged, KeyDown and AddNewValue handlers are wired here, the rest in
        /// RefCtrl_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.scLookupEdit = new DevExpress.XtraEditors.SearchLookUpEdit();
            this.searchLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.txtValue = new DevExpress.XtraEditors.TextEdit();
            this.txtText = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.scLookupEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchLookUpEdit1View)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtText.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // scLookupEdit
            // 
            this.scLookupEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scLookupEdit.EditValue = "";
            this.scLookupEdit.Location = new System.Drawing.Point(0, 0);
            this.scLookupEdit.Name = "scLookupEdit";
            this.scLookupEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.scLookupEdit.Properties.NullText = "";
            this.scLookupEdit.Properties.PopupView = this.searchLookUpEdit1View;
            this.scLookupEdit.Properties.ShowClearButton = false;
            this.scLookupEdit.Size = new System.Drawing.Size(223, 20);
            this.scLookupEdit.TabIndex = 0;
            this.scLookupEdit.AddNewValue += new DevExpress.XtraEditors.Controls.AddNewValueEventHandler(this.scLookupEdit_AddNewValue);
            this.scLookupEdit.Popup += new System.EventHandler(this.scLookupEdit_Popup);
            this.scLookupEdit.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.searchLookUpEdit1_QueryPopUp);
            this.scLookupEdit.EditValueChanged += new System.EventHandler(this.searchLookUpEdit1_EditValueChanged);
            this.scLookupEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.scLookupEdit_KeyDown);
            // 
            // searchLookUpEdit1View
            // 
            this.searchLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.searchLookUpEdit1View.Name = "searchLookUpEdit1View";
            this.searchLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.searchLookUpEdit1View.OptionsView.ColumnAutoWidth = false;
            this.searchLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(4, 27);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(100, 20);
            this.txtValue.TabIndex = 1;
            this.txtValue.Visible = false;
            this.txtValue.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txtValue_MouseDoubleClick);
            // 
            // txtText
            // 
            this.txtText.Location = new System.Drawing.Point(4, 53);
            this.txtText.Name = "txtText";
            this.txtText.Size = new System.Drawing.Size(202, 20);
            this.txtText.TabIndex = 1;
            this.txtText.EditValueChanged += new System.EventHandler(this.txtText_EditValueChanged);
            this.txtText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtText_KeyPress);
            this.txtText.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txtText_MouseDoubleClick);
            // 
            // EBRefCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.scLookupEdit);
            this.Name = "EBRefCtrl";
            this.Size = new System.Drawing.Size(223, 83);
            this.Load += new System.EventHandler(this.RefCtrl_Load);
            this.SizeChanged += new System.EventHandler(this.EBRefCtrl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.scLookupEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchLookUpEdit1View)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtText.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
