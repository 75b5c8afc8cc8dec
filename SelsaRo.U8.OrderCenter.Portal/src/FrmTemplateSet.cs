/*
 * Lets the user view and edit the column settings of one bill template, with head columns in the
 * left grid and body columns in the right. The constructor builds dtHead and dtBody from server
 * data and hooks validation onto both tables. Loading the form fills the single-entry combo box,
 * and that selection binds the tables to the grids and sets up their columns. The Modify button
 * opens the grids for editing. Save posts the changed tables to the server and, on success,
 * rewrites the local head and body template XML files and raises EventSaveRefreshCol.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.Portal.OmsVoucher;
using SelsaRo.U8.OrderCenter.CommonCls;
using SelsaRo.U8.OrderCenter.VoucherControl;
namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmTemplateSet : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Head column settings built in Init; the grid edits this table in place, and SaveSetting
        /// reads it back through gridHead.DataSource.
        /// </summary>
        private DataTable dtHead = null;
        /// <summary>
        /// Body column settings, handled the same way as dtHead.
        /// </summary>
        private DataTable dtBody = null;
        private string _jsonTemplate = null;
        /// <summary>
        /// The only entry placed in the combo box, set by Init according to the branch it takes.
        /// </summary>
        private string cTemplateName = null;
        /// <summary>
        /// Bill number from the constructor; it is the key for every server call and part of the
        /// XML file names written on save.
        /// </summary>
        private string _billnum = null;
        public delegate void SaveRefreshCol();
        /// <summary>
        /// Raised only after a successful save, and only when a handler is attached; the form is
        /// hidden before the call and closed after it.
        /// </summary>
        public event SaveRefreshCol EventSaveRefreshCol;
        /// <summary>
        /// Init must run before GetDataSource, because GetDataSource subscribes to events on dtHead
        /// and dtBody and would fail on null tables. Grid columns exist only after the combo
        /// selection in the Load event binds the data.
        /// </summary>
        public FrmTemplateSet(string billnum)
        {
            InitializeComponent();
            SetControlProperty();
            this.viewHead.BestFitColumns();
            this.viewBody.BestFitColumns();
            this.viewHead.OptionsView.ColumnAutoWidth = true;
            this.viewBody.OptionsView.ColumnAutoWidth = true;
            this.Width = 1002;
            _billnum = billnum;
            Init();
            GetDataSource();
        }

        /// <summary>
        /// Chooses which setting sections to request from the server by the shared flag
        /// ConstClass.IsRefundCol. Each section's text is turned into a DataTable through
        /// SetColData.GetHeadColSet.
        /// </summary>
        private void Init()
        {
            if (ConstClass.IsRefundCol)
            {
                string retadata = "";
                string boddata = "";
                // The JD bill number reads its own head and body sections; every other bill number
                // in this branch reads the generic refund sections.
                if (_billnum == "ec_refundorderJD")
                {
                     retadata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_refundorderJD_head_page_basr_data");
                     boddata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_refundorderJD_body_page_base_data");
                    cTemplateName = "京东售后单";
                }
                else
                {
                    retadata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_refundorder_head_page_basr_data");
                    boddata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_refundorder_body_page_base_data");
                    cTemplateName = "退换货单";
                }
               
                SetColData data = new SetColData(retadata);
                dtHead = data.GetHeadColSet();

                SetColData data1 = new SetColData(boddata);
                dtBody = data1.GetHeadColSet();
                
            }
            else
            {
                // Trade orders keep their head settings in four sections: base info, address, memo
                // and invoice. They are merged below so that one grid shows them all.
                string pgdata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_tradeorder_head_page_base_info");
                string adddata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_tradeorder_head_page_base_address");
                string memodata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_tradeorder_head_page_base_memo");
                string pipdata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_tradeorder_head_page_base_invoice");

                string boddata = PubFuncYH.OmsGetSetCol(this._billnum, "ec_tradeorder_body_page_base_data");

                // The instance built from pgdata also parses the other three sections through the
                // GetHeadColSet overload that takes text.
                SetColData data = new SetColData(pgdata);
                dtHead = data.GetHeadColSet();
                DataTable dtadd = data.GetHeadColSet(adddata);
                DataTable dtmemo = data.GetHeadColSet(memodata);
                DataTable dtpip = data.GetHeadColSet(pipdata);

                // Each table is mapped to a list of Col and the lists are appended in order: base
                // info, address, memo, invoice. The combined list is then turned back into one
                // table, so the merged dtHead holds rows from all four sections.
                var aa = ListMapTable.TableToList<Col>(dtHead, true);
                aa.AddRange(ListMapTable.TableToList<Col>(dtadd, true));
                aa.AddRange(ListMapTable.TableToList<Col>(dtmemo, true));
                aa.AddRange(ListMapTable.TableToList<Col>(dtpip, true));

                dtHead = ListMapTable.ListToTable(aa);


                SetColData data1 = new SetColData(boddata);
                dtBody = data1.GetHeadColSet();
                cTemplateName = "电商订单";
            }
          
        }

        /// <summary>
        /// Save stays disabled until Modify is pressed, so the grids open read-only.
        /// </summary>
        private void FrmTemplateSet_Load(object sender, EventArgs e)
        {
            this.FillComboBox();
            this.ResizeControl();
            this.btnModify.Enabled = true;
            this.btnSave.Enabled = false;          
        }

        /// <summary>
        /// Setting SelectedIndex from its initial -1 to 0 raises comboBox1_SelectedIndexChanged.
        /// That event is the path that first binds the tables to the grids. The combo box is then
        /// locked, because it has only one entry.
        /// </summary>
        private void FillComboBox()
        {
           
            this.comboBox1.Items.Add(cTemplateName);
            this.comboBox1.SelectedIndex = 0;
            this.comboBox1.Enabled = false;
        }

        /// <summary>
        /// Maps card numbers to template names and back. Codes EB07, EB08 and EB30 are matched
        /// ignoring case, while names must match exactly. Any other input, such as "电商订单", returns
        /// "Error".
        /// </summary>
        private string TurnTemplateNameAndCardNum(string str)
        {
            if (string.Compare(str, "EB07", true) == 0)
                return "订单模板";
            else if (string.Compare(str, "EB08", true) == 0)
                return "订单模板B";
            else if (str == "订单模板")
                return "EB07";
            else if (str == "订单模板B")
                return "EB08";
            else if (str == "退款单模板")
            {
                return "EB30";
            }
            else if (string.Compare(str, "EB30", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return "退款单模板";
            }
            else return "Error";       

        }

        /// <summary>
        /// Binds data and applies column settings, then puts the form back into read-only mode with
        /// Modify enabled and Save disabled.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.comboBox1.Text == "") return;
            FillTemplate(TurnTemplateNameAndCardNum(this.comboBox1.Text));
            
            this.btnModify.Enabled = true;
            this.btnSave.Enabled = false;
            this.viewHead.OptionsBehavior.Editable = false;
            this.viewBody.OptionsBehavior.Editable = false;  
        }

        /// <summary>
        /// Sets the caption, width and edit rights of each known field. Any field not named here is
        /// hidden. With count fixed at 1, widths come out as 100, 75 or 50 pixels. Only
        /// cShowCaption, iColWidth and bShowIt are made explicitly writable. iOrder keeps whatever
        /// visibility and read-only state it already had.
        /// </summary>
        private void SetColumnInfo(DevExpress.XtraGrid.Views.Grid.GridView view)
        {
            int count = 1;//控制宽度倍数
            foreach (DevExpress.XtraGrid.Columns.GridColumn col in view.Columns)
            {
                #region 控制列

                if (col.FieldName == "cFieldName")
                {
                    col.Caption = "数据库字段名";
                    col.Visible = false;
                    col.Width = 100 * count;
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    col.OptionsColumn.ReadOnly = true;
                }
                else if (col.FieldName == "cCaption")
                {
                    col.Caption = "字段名";
                    col.Visible = true;
                    col.Width = 100 * count;
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    col.OptionsColumn.ReadOnly = true;
                }
                else if (col.FieldName == "cShowCaption")
                {
                    col.Caption = "显示字段名";
                    col.Visible = true;
                    col.Width = 100 * count;
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    col.OptionsColumn.ReadOnly = false; 
                }
                else if (col.FieldName == "iOrder")
                {
                    col.Caption = "顺序";
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    col.Width = 50 * count;
                }
                else if (col.FieldName == "iBillTplGroupId")
                {
                    // The same field is handled for both grids. It is hidden in both, and only the
                    // caption depends on whether the view is the head view.
                    if (view.Name == "viewHead")
                    {
                        col.Caption = "分组";
                        col.OptionsColumn.AllowSize = true;
                        col.OptionsColumn.AllowMove = true;
                        col.Visible = false;
                    }
                    else
                    {
                        col.Caption = "无用";
                        col.Visible = false;
                    }
                    col.OptionsColumn.ReadOnly = true;
                    col.Width = 100 * count;
                    
                }
                else if (col.FieldName == "iColWidth")
                {
                    col.Caption = "宽度";
                    col.Visible = true;
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    col.OptionsColumn.ReadOnly = false;
                    col.Width=50*count;
                }
                else if (col.FieldName == "bMustSelect")
                {
                    col.Caption = "系统控制显示";
                    col.Visible = false;
                    col.Width = 100 * count;
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    col.OptionsColumn.ReadOnly = true;
                }
                else if (col.FieldName == "bShowIt")
                {
                    col.Caption = "是否显示";
                    col.Visible = true;
                    col.Width = 75 * count;
                    col.OptionsColumn.AllowSize = true;
                    col.OptionsColumn.AllowMove = true;
                    //复选框
                    DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit checkedit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                    checkedit.QueryCheckStateByValue += new DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventHandler(checkedit_QueryCheckStateByValue);                    checkedit.CheckStateChanged += new EventHandler(Checkedit_CheckStateChanged);

                    col.ColumnEdit = checkedit;
                    col.OptionsColumn.ReadOnly = false;
                    
                   
                }
               
                else
                {
                    col.Visible = false;
                }
                #endregion 
            }
        }

        /// <summary>
        /// Closes the editor and updates the current row in both views. A click on the check box
        /// then reaches the DataTable at once, where ColumnChanging validation can accept or reject
        /// it. The new-item row is skipped because it has no data row yet.
        /// </summary>
        private void Checkedit_CheckStateChanged(object sender, EventArgs e)
        {
            if (!viewHead.IsNewItemRow(viewHead.FocusedRowHandle))
            {
                viewHead.CloseEditor();
                viewHead.UpdateCurrentRow();
            }
            if (!viewBody.IsNewItemRow(viewBody.FocusedRowHandle))
            {
                viewBody.CloseEditor();
                viewBody.UpdateCurrentRow();
            }
        }
        /// <summary>
        /// Yes为选中；No为未选中
        /// </summary>       
        private void checkedit_QueryCheckStateByValue(object sender, DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventArgs e)
        {
            // A null value is treated as "True", so it shows as checked. The match is
            // case-sensitive: "0" and "No" show unchecked, while "true" in lower case falls to the
            // default and shows checked.
            string valuestr = "";
            if (e.Value != null)
            {
                valuestr = e.Value.ToString();
            }
            else
            {
                valuestr = "True";
            }
            switch (valuestr)
            {
                case "True":
                    e.CheckState = System.Windows.Forms.CheckState.Checked;
                    break;
                case "False":
                    e.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    break;
                case "Yes":
                    e.CheckState = CheckState.Checked;
                    break;
                case "No":
                    e.CheckState = CheckState.Unchecked;
                    break;
                case "1":
                    e.CheckState = CheckState.Checked;
                    break;
                case "0":
                    e.CheckState = CheckState.Unchecked;
                    break;
                default:
                    e.CheckState = CheckState.Checked;
                    break;
            }
            // Handled tells the editor to use this CheckState instead of its own value mapping.
            e.Handled = true;
        }
        
        /// <summary>
        /// The grids must be bound first, because SetColumnInfo walks the columns that binding
        /// creates.
        /// </summary>
        private void FillTemplate(string cardNum)
        {
            SetDataSource();
            SetColumnInfo(viewHead);
            SetColumnInfo(viewBody);
        }

        /// <summary>
        /// Both grids start read-only with fixed column order and fixed widths. Their scroll bars
        /// appear only when needed.
        /// </summary>
        private void SetControlProperty()
        {
            this.panel1.AutoScroll = true;
            this.viewHead.OptionsBehavior.Editable = false;
            this.viewHead.OptionsCustomization.AllowColumnMoving = false;
            this.viewHead.OptionsCustomization.AllowColumnResizing = false;
            this.viewHead.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.viewHead.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.viewHead.OptionsView.ColumnAutoWidth = false;
            this.viewHead.OptionsCustomization.AllowSort = true;
            this.viewHead.OptionsView.ShowGroupPanel = false;

            this.viewBody.OptionsBehavior.Editable = false;
            this.viewBody.OptionsCustomization.AllowColumnMoving = false;
            this.viewBody.OptionsCustomization.AllowColumnResizing = false;
            this.viewBody.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.viewBody.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.viewBody.OptionsView.ColumnAutoWidth = false;
            this.viewBody.OptionsCustomization.AllowSort = true;
            this.viewBody.OptionsView.ShowGroupPanel = false;
        }

        /// <summary>
        /// Head and body share the panel width, with the head getting 75 pixels more than half.
        /// With a panel 1000 wide, the head is (1000 + 150) / 2 = 575 and the body is 425, starting
        /// at x = 575. Both fill the height below the button box.
        /// </summary>
        private void ResizeControl()
        {
            this.groupBox1.Width = this.panel1.Width;
            this.groupBox1.Left = 0;
            this.groupBox1.Top = 0;
            this.groupHead.Width = (this.panel1.Width + 150) / 2;
            this.groupHead.Height = this.panel1.Height - this.groupBox1.Height;
            this.groupHead.Left = 0;
            this.groupHead.Top = this.groupBox1.Top + this.groupBox1.Height;
            this.groupBody.Top = this.groupHead.Top;
            this.groupBody.Width = this.panel1.Width - this.groupHead.Width;
            this.groupBody.Height = this.groupHead.Height;
            this.groupBody.Left = this.groupHead.Left + this.groupHead.Width;
        }

        /// <summary>
        /// Reapplies the row filter and rebinds; SetDataSource reads the check box state. The
        /// designer creates this check box hidden.
        /// </summary>
        private void bOnlyShowIt_CheckedChanged(object sender, EventArgs e)
        {
            SetDataSource();
        }

        /// <summary>
        /// Removing each handler before adding it keeps a single subscription if this method runs
        /// more than once.
        /// </summary>
        private void GetDataSource()
        {
            dtHead.ColumnChanging -= DtHead_ColumnChanging;
            dtHead.ColumnChanging += DtHead_ColumnChanging;
            dtBody.ColumnChanging -= DtBody_ColumnChanging;
            dtBody.ColumnChanging += DtBody_ColumnChanging;

        }

        private void DtBody_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            CheckValid(e);
        }

        private void DtHead_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            CheckValid(e);
        }


        /// <summary>
        /// Runs before a cell value is stored, so setting e.ProposedValue back to the row's current
        /// value cancels the edit without an exception. Length limits count characters: a caption
        /// over 30, a group id over 1, or a width over 5 is refused. For example, a width of
        /// "123456" is refused.
        /// </summary>
        private void CheckValid(DataColumnChangeEventArgs e)
        {
            string columnName = e.Column.ColumnName;
            string proposedValue = "";
            if (e.ProposedValue != null) proposedValue = e.ProposedValue.ToString();
            string orignValue = e.Row[columnName].ToString();
            bool invalidValue = false;
            if (e.Column.ColumnName == "cShowCaption" && proposedValue.Length > 30) invalidValue = true;
            if (e.Column.ColumnName == "iBillTplGroupId" && proposedValue.Length > 1) invalidValue = true;
            if (e.Column.ColumnName == "iColWidth" && proposedValue.Length > 5) invalidValue = true;
            if (invalidValue)
            {
                DevTips.ShowMsg("长度超长。", DevTips.MsgType.mtMessageBox);
                e.ProposedValue = orignValue;
                return;
            }
            // A row whose bMustSelect converts to true keeps its current show flag, so a
            // system-controlled column can't be switched. The change is reverted.
            if (e.Column.ColumnName == "bShowIt")
            {
                if (e.Row.Table.Columns.Contains("bMustSelect") && PubFuncVoucher.ConvertToBoolean(e.Row["bMustSelect"].ToString()))
                {
                    DevTips.ShowMsg("系统控制不可修改。", DevTips.MsgType.mtMessageBox);
                    e.ProposedValue = orignValue;
                    return;
                }
            }
        }
        /// <summary>
        /// 给表头表体赋值
        /// </summary>
        private void SetDataSource()
        {
            // The filter goes on each table's DefaultView, which is what the grid shows when bound
            // to the table. Rows whose bShowIt is stored as anything other than '1' or 'true' are
            // hidden while the box is checked.
            bool bOnlyIt = this.bOnlyShowIt.Checked;
            if (bOnlyIt)
            {
                dtHead.DefaultView.RowFilter = "bShowIt in ('1','true')";
                dtBody.DefaultView.RowFilter = "bShowIt in ('1','true')";
            }
            else
            {
                dtHead.DefaultView.RowFilter = "";
                dtBody.DefaultView.RowFilter = "";
            }
            this.gridHead.DataSource = dtHead;
            this.gridBody.DataSource = dtBody;
           
        }

        /// <summary>
        /// Opens both grids for editing; per-column ReadOnly flags from SetColumnInfo still apply.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            this.viewHead.OptionsBehavior.Editable = true;
            this.viewBody.OptionsBehavior.Editable = true;
            this.btnModify.Enabled = false;
            this.btnSave.Enabled = true;
            
        }

        private void FrmTemplateSet_Resize(object sender, EventArgs e)
        {
            ResizeControl();
        }



        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // SaveSetting returns 0 when nothing changed, 1 after a successful post and 2 when
                // the server answer is refused. Its validation failures arrive as exceptions and
                // are shown by the catch below.
                switch (SaveSetting())
                {
                    case 0: DevTips.ShowMsg("您没有做任何更改!", DevTips.MsgType.mtHint);
                        break;

                    case 1: DevTips.ShowMsg("保存成功，加载最新模板需要一些时间，请耐心等待!", DevTips.MsgType.mtHint);
                        if (EventSaveRefreshCol != null)
                        {
                            // Hiding first keeps the window out of view while the handler reloads
                            // templates, which the hint says can take time.
                            this.Hide();
                            EventSaveRefreshCol();
                        }
                        break;
                    case 2: DevTips.ShowMsg("保存出错！", DevTips.MsgType.mtHint);
                        return;
                }
                // OK is returned for "no changes" and a saved template. A refused save returns
                // above and an exception skips the close, so the window stays open for another try.
                this.DialogResult = DialogResult.OK;
                this.Close();
              
                
            }
            catch (Exception ex)
            {
                DevTips.ShowMsg(ex.Message, DevTips.MsgType.mtError);
            }
            
        }

        /// <summary>
        /// Save steps in order: normalize show flags, require at least one shown row in each grid,
        /// post the changed tables, then rebuild the local template files from a fresh server view.
        /// </summary>
        private int SaveSetting()
        {
            try
            {



                #region 判断至少选择一个栏目
                bool exceptionHead = true;
                bool exceptionBody = true;
                // The tables are read back from the grids, which were bound to dtHead and dtBody.
                // These are the same tables that carry the pending edits.
                DataTable head = gridHead.DataSource as DataTable;
                DataTable body = gridBody.DataSource as DataTable;
                foreach (DataRow rowhead in head.Rows)
                {
                   
                    // Show flags stored as "true" or "false" in any case are rewritten to 1 or 0.
                    // For example, "True" becomes 1, and a row stays counted as shown only if that
                    // value converts to true.
                    if (rowhead["bShowIt"].ToString().ToLower() == "true")
                    {
                        rowhead["bShowIt"] = 1;
                    }
                    if (rowhead["bShowIt"].ToString().ToLower() == "false")
                    {
                        rowhead["bShowIt"] = 0;
                    }

                    if (PubFuncVoucher.ConvertToBoolean(rowhead["bShowit"]))
                    {
                        exceptionHead = false;
                    }
                }

                foreach (DataRow rowbody in body.Rows)
                {
                   
                    if (rowbody["bShowIt"].ToString().ToLower() == "true")
                    {
                        rowbody["bShowIt"] = 1;
                    }
                    if (rowbody["bShowIt"].ToString().ToLower() == "false")
                    {
                        rowbody["bShowIt"] = 0;
                    }
                        if (PubFuncVoucher.ConvertToBoolean(rowbody["bShowit"]))
                    {
                        exceptionBody = false;
                    }
                }

                if (exceptionHead)
                {
                    // These throws pass the catch in this method on to btnSave_Click, which
                    // shows their message.
                    throw new Exception("请至少选择一条表头栏目");
                }
                if (exceptionBody)
                {
                    throw new Exception("请至少选择一条表体栏目");
                }
                #endregion

                List<Col> newColList = new List<Col>();
                // GetChanges is null only when a table has no added, modified or deleted rows
                // since the last AcceptChanges. If both tables are unchanged, 0 is returned and
                // nothing is posted.
                if (head.GetChanges() == null && body.GetChanges() == null) return 0;

                if (head.GetChanges() != null)
                {
                    // AcceptChanges waits for the server's answer, because it clears the change
                    // state these checks rely on, and a refused save is tried again. Whole tables
                    // are posted, not just the changed rows, and an unchanged table is left out.
                    newColList.AddRange(ListMapTable.TableToList<Col>(head, true));

                }
                if (body.GetChanges() != null)
                {
                    newColList.AddRange(ListMapTable.TableToList<Col>(body, true));
                }

                // The server reply is accepted only if its text contains "200". Anything else
                // returns 2 and leaves the pending changes in place.
                string _s = PubFuncYH.OmsPostSetCol(newColList);

                if (_s.Contains("200"))
                {
                    head.AcceptChanges();
                    body.AcceptChanges();
                    DataTable _dv = new DataTable();
                    DataTable _dt = new DataTable();
                    // After a save, the whole view definition for this bill number is fetched
                    // again. Both template files are rebuilt from it, not from the edited tables.
                    string json = PubFuncYH.OmsGetViewRetrunJson(this._billnum);
                    VoucherMapData map = new VoucherMapData(json);
                    // In refund mode the DataTable names carry the bill number as a suffix. The
                    // flag is then reset, so a form opened later builds the trade-order sections
                    // unless the flag is set again.
                    if(ConstClass.IsRefundCol)
                    {
                        _dv = map.GetRefundVoucherEntity();
                        _dv.TableName = "voucherHeadTemplate_"+_billnum;
                        _dt = map.GetRefundVoucherBodyEntity();
                        _dt.TableName = "voucherBodyTemplate_" + _billnum;
                        CardFormFunc.WriteXml("voucherHeadTemplate_" + _billnum, @"\SelectFieldInfo\", _dv);
                        CardFormFunc.WriteXml("voucherBodyTemplate_"+_billnum, @"\SelectFieldInfo\", _dt);
                        ConstClass.IsRefundCol = false;
                        return 1;
                    }
                    // In trade-order mode the table names have no suffix, but the files written
                    // under SelectFieldInfo still carry the bill number.
                    _dv = map.GetVoucherEntity();
                    _dv.TableName = "voucherHeadTemplate";
                    _dt = map.GetVoucherBody();
                    _dt.TableName = "voucherBodyTemplate";
                    CardFormFunc.WriteXml("voucherHeadTemplate_" + _billnum, @"\SelectFieldInfo\", _dv);
                    CardFormFunc.WriteXml("voucherBodyTemplate_" + _billnum, @"\SelectFieldInfo\", _dt);
                    return 1;
                }
                else
                {
                    return 2;
                }

            }
            catch (Exception)
            {
                throw;
            }


        }

        private void FrmTemplateSet_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void FrmTemplateSet_FormClosing(object sender, FormClosingEventArgs e)
        {
        }




    }
}
