/*
 * Loads a page of order records from a web service into a DevExpress master–detail grid and
 * configures its columns. InitColumnFields builds the column-definition tables and InitColumns
 * turns each definition row into a grid column. Definitions are read from XML files under
 * SelectFieldInfo when possible; otherwise they are fetched through ColSetSrv and written back to
 * those files. LoadData queries the list page, splits it into "list" and "base" tables in the
 * shared DataSet ds, and fetches body, log and promotion tables for the first row. It then links
 * these tables to list with DataRelations on autoID and binds the grid through RunMethod. PostData
 * and PostDataDS send requests with helper.post and return results through the shared _postResult
 * and _postErr fields, so callers clear _postResult before posting and read it right after.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using SelsaRo.U8.OrderCenter.HttpHelper;
using SelsaRo.U8.OrderCenter.ReturnJsonResult;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraNavBar;

using Newtonsoft.Json;

using SelsaRo.U8.OrderCenter.VoucherControl;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public partial class FrmDemo : Form
    {
        #region ***获取易订单中销售订单信息***
        /// <summary>
        /// Maps a stored SelCol value to a check state for the editor set up in setGridCheckBox. A
        /// null value is treated as "True". Any text other than false, no or 0 (compared
        /// case-insensitively) also counts as checked, so "2" or "Y" shows as checked.
        /// </summary>
        private void riCheckEdit_QueryCheckStateByValue(object sender, QueryCheckStateByValueEventArgs e)
        {
            string s = "";
            if (e.Value != null)
                s = e.Value.ToString();
            else
                s = "True";

            switch (s.ToLower())
            {
                case "true":
                case "yes":
                case "1":
                    {
                        e.CheckState = CheckState.Checked;
                        break;
                    }
                case "false":
                case "no":
                case "0":
                    {
                        e.CheckState = CheckState.Unchecked;
                        break;
                    }
                default:
                    {
                        e.CheckState = CheckState.Checked;
                        break;
                    }
            }
            // Handled = true makes the editor use the CheckState chosen here instead of comparing
            // the value with ValueChecked and ValueUnchecked itself.
            e.Handled = true;
        }

        /// <summary>
        /// Builds colView's columns from a definition table in which each row gives cFld (field
        /// name), cCaption, bDisp, iColWidth, bNeedSum and cformat. If the view already has columns
        /// and reCreate is false, it returns at once and the existing columns and their layout stay
        /// as they are.
        /// </summary>
        private void InitColumns(ColSetSrv colSetSrv, DataTable dt, ColumnView colView, bool reCreate)
        {
            if (colView.Columns.Count > 0 && !reCreate)
            {
                return;
            }

            colView.Columns.Clear();

            // A hidden autoid column is added ahead of the defined ones, so the view keeps the row
            // key that relations and getSelectedIds read, even though the key is not shown.
            GridColumn gridCol_auto = colView.Columns.AddField("autoid");
            gridCol_auto.Visible = false;
            foreach (DataRow dr in dt.Rows)
            {
                string s_fieldCode = dr["cFld"].ToString();
                string s_fieldName = dr["cCaption"].ToString();
                GridColumn gridCol = colView.Columns.AddField(s_fieldCode);
                gridCol.Name = s_fieldCode;
                gridCol.Caption = s_fieldName; //列标题
                // The selection checkbox column cannot be sorted. The name is compared in lower
                // case, so both SelCol and selcol match.
                if (gridCol.Name.ToLower() == "selcol")
                {
                    gridCol.OptionsColumn.AllowSort = DefaultBoolean.False;
                }
                if (dr["bDisp"].ToString() == "1")
                {
                    //是否显示，0不显示，1为显示。
                    gridCol.Visible = true;
                    // The stored width is divided by 15 with integer division after conversion. A
                    // value that converts to 1000 gives a width of 66, and 2000 gives 133.
                    gridCol.Width = PubFuncVoucher.ConvertToInt32(dr["iColWidth"]) / 15;
                }
                else
                {
                    gridCol.Visible = false;
                }
                // Both the "1" and the "True" spellings switch on a column total. Any other value
                // leaves the column without a summary.
                if (dr["bNeedSum"].ToString() == "1" || dr["bNeedSum"].ToString() == "True")
                {
                    //是否需要汇总
                    gridCol.SummaryItem.SummaryType = SummaryItemType.Sum;
                }
                //DevExpress表格设置(特殊列)
                if (dr["cformat"].ToString().ToLower().IndexOf("yyyy-mm-dd") >= 0
                    || dr["cformat"].ToString().ToLower().IndexOf("hh:mm:ss") >= 0)
                {
                    //5为日期时间类型
                    gridCol.DisplayFormat.FormatString = PubFuncVoucher.GetFormatDataString("5", dr["cformat"].ToString());
                    // A column counts as a date when its lowercased cformat contains yyyy-mm-dd or
                    // hh:mm:ss. Filtering then works on the shown text and offers a checked list
                    // of values.
                    gridCol.FilterMode = ColumnFilterMode.DisplayText;
                    gridCol.OptionsFilter.FilterPopupMode = FilterPopupMode.CheckedList;
                }
                // dtime, which the operation-log definitions in LoadData use, gets a fixed
                // date-time format. This replaces any format set from cformat just above.
                if (s_fieldCode == "dtime")
                {
                    gridCol.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                    gridCol.FilterMode = ColumnFilterMode.DisplayText;
                }

            }
        }

        /// <summary>
        /// Fills the total, list and base column-definition tables and their field-list strings,
        /// then creates the list and base grid columns. Each field string is only rebuilt while it
        /// is empty, so later calls reuse earlier strings. The three DataTables, however, are
        /// replaced with new empty ones on every call.
        /// </summary>
        private void InitColumnFields(bool reCreateColumns)
        {
            _selectDt_total = new DataTable();
            _selectDt_list = new DataTable();
            _selectDt_base = new DataTable();

            LoggerUtils.Logger("******************初始化栏目开始[" + DateTime.Now.ToString() + "]");
            DateTime _begintime = DateTime.Now;

            // A new ColSetSrv is built from the current helper, key, card number, locale and URL.
            // LoadData reuses this same instance for the body and promotion definitions.
            colSetSrv = new ColSetSrv(helper, _cKey, _cardNumber, _localeId, _oriUrl);

            if (string.IsNullOrEmpty(_selectField_total))
            {
                // The boolean from CreateCacheFile decides whether the cached XML is read. A false
                // return, or any exception while reading, falls through to loading from the
                // service.
                bool result = CardFormFunc.CreateCacheFile(_cKey + "_selectDt_total.xml");
                if (result)
                {
                    try
                    {
                        _selectDt_total.ReadXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + cKey + "_selectDt_total.xml");
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
                if (result == false)
                {
                    // Section L definitions for _cKey and _cardNumber are fetched with the SQL
                    // text ColSetSrv builds. They are then saved with their schema, so the next
                    // ReadXml restores the column types.
                    string service_sql = colSetSrv.GetSqlString(_cKey, _cardNumber, SelsaRo.U8.OrderCenter.HttpHelper.CardSection.L, false);
                    _selectDt_total = colSetSrv.getDataTable(service_sql);

                    _selectDt_total.WriteXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + cKey + "_selectDt_total.xml", XmlWriteMode.WriteSchema);
                }
                // The resulting field list is what LoadData sends as the Field parameter of the
                // paged query.
                _selectField_total = colSetSrv.GetSqlField(_selectDt_total, false, false, true, true);
            }

            if (string.IsNullOrEmpty(_selectField_list))
            {
                // The list definitions are the same DataTable object as the total definitions.
                // Renaming it therefore also renames _selectDt_total, and any change to one is
                // seen in the other.
                _selectDt_list = _selectDt_total;
                _selectDt_list.TableName = "selectdt_list";
                _selectField_list = colSetSrv.GetSqlField(_selectDt_list, false, false, false, false);
            }

            if (string.IsNullOrEmpty(_selectField_base))
            {
                // The base field list is fixed here. It picks which definition rows go into
                // _selectDt_base, and later which columns of the loaded page LoadData copies into
                // the base table.
                this._selectField_base = "autoid";
                this._selectField_base += ",cEBPlatform,cShopName,tid,cTradeCode,buyer_nick,created,pay_time,sysStatus,status";
                this._selectField_base += ",buyer_message,seller_memo,trade_memo,type,cShipMode,cFenxiaoType,cSOCode,cShipCode,cAPBillCode";
                this._selectField_base += ",num,total_fee,discount_fee,adjust_fee,post_fee,payment,refund_num,refund_fee,iweight";
                this._selectField_base += ",shipping_type,cExpressCoName,cExpressCode,receiver_name,receiver_mobile,receiver_state,receiver_city,receiver_district,receiver_address";
                this._selectField_base += ",isInvoice,iinvoicetype,invoice_name,cInvoiceCode,cinvoicetaxpayernum,cinvoicecompanyaddr,cinvoicecompanyphone";
                this._selectField_base += ",cinvoicecompanybank,cinvoicecompanyaccount";
                //基本信息
                this._selectDt_base = findSpecifiedRowsTable(_selectDt_total, "selectdt_base", this._selectField_base.Split(','));
            }

            // reCreateColumns is passed to both views: true rebuilds their columns, false keeps
            // columns that already exist.
            InitColumns(colSetSrv, this._selectDt_list, this.gridVch_list, reCreateColumns);
            InitColumns(colSetSrv, this._selectDt_base, this.cdVch_base, reCreateColumns);
            //表头格式化
            if (gridVch_list.Columns.Contains(gridVch_list.Columns.ColumnByFieldName("iweight")))
            {
                // Finding an iweight column in the list view is used as the check that the
                // definitions loaded fully. The format puts a literal $ before the number: 1234.5
                // shows as $1,234.50, -3 as $-3.00 and 0 as $0.
                this.gridVch_list.Columns["iweight"].DisplayFormat.FormatString = "${0:#,##0.00;-#,##0.00;0}";
            }
            else
            {
                // The message tells the user to check that the latest U8 e-commerce patch is
                // installed and to restore the default column settings.
                MessageBox.Show("加载栏目出错，请检查是否已打U8电商最新补丁,并通过【栏目设置】恢复默认设置！");
            }

            TimeSpan _ts = DateTime.Now.Subtract(_begintime);
            LoggerUtils.Logger("******************初始化栏目结束[" + DateTime.Now.ToString() + "],用时[" + _ts.TotalSeconds + "秒]");
        }
        /// <summary>
        /// Drops a table through the service's ExecuteSql endpoint. The name must contain "tempdb"
        /// and consist only of word characters, dots, # and square brackets. For example,
        /// tempdb..#t1 passes, while an empty name or a name with spaces or semicolons is skipped.
        /// Every exception is swallowed, so this cleanup never breaks its caller, the finally block
        /// of LoadData.
        /// </summary>
        private void DropTmpTbl(string tableName)
        {
            #region 删除临时表
            //********删除临时表********
            try
            {
                if (tableName.Contains("tempdb") && Regex.IsMatch(tableName, @"^[\w\.#\[\]]+$"))
                {
                    string _SqlStr = " drop table " + tableName;
                    Dictionary<string, string> Para = new Dictionary<string, string>();
                    Para.Add("SqlStr", _SqlStr);
                    Para.Add("SessionKey", PubFuncYH.SessionId);

                    // This overwrites _postUrl, so any post made after this one has to set its own
                    // endpoint again.
                    _postUrl = this._oriUrl + "/common/ExecuteSql";
                    this.PostData(Para, convertType.toString);
                }
            }
            catch
            {

            }
            //********删除临时表********
            #endregion
        }
        /// <summary>
        /// Loads one page of records into the list, base, body, log and promotion tables of a new
        /// ds and binds them to gridControl1. It restores the previous scroll position, focus and
        /// filter afterwards. All control work is passed to RunMethod with this form. The page size
        /// and number actually sent come from the pageSize and pageCurrent fields that getDataTable
        /// reads.
        /// </summary>
        private void LoadData(int pageSize, int current, bool reCreateColumns, bool needRefresh = false)
        {
            string tableName = "";
            string WhereStr = "";

            try
            {
                //记录当前页面
                int top_row_index = 0;
                int focus_index = 0;
                // The top row and the focused row handle are saved before reloading and set back
                // at the end, so the user keeps their place in the list after a refresh.
                top_row_index = gridVch_list.TopRowIndex;
                focus_index = gridVch_list.FocusedRowHandle;

                //获取条件过滤文本
                string tmpFilter = ebFilterCtrl1.GetSqlWhere();

                LoggerUtils.Logger("******************加载列表数据开始[" + DateTime.Now.ToString() + "]");
                DateTime _begintime = DateTime.Now;

                // A new DataSet is created on every load, so the previous page's tables and
                // relations are not carried over.
                ds = new DataSet();

                _postResult = null;

                string WhereStrTag = "";
                string DurationTag = "";

                // needRefresh chooses ResetPageInfo instead of getTblAndWhere. In both cases only
                // WhereStrTag and DurationTag are used afterwards: they are joined with ";" into
                // the filter, so tags "a" and "b" give "a;b". tableName is then replaced by
                // _listviewName.
                if (needRefresh == true)
                {
                    ResetPageInfo(ref tableName, ref WhereStr, out WhereStrTag, out DurationTag);
                }
                else
                {
                    this.getTblAndWhere(ref tableName, ref WhereStr, out WhereStrTag, out DurationTag, false);
                }
                WhereStr = WhereStrTag + ";" + DurationTag;
                tableName = this._listviewName;
                _postUrl = this._oriUrl + "/common/QuerySQLByPage";

                // Fetches the page with every total field, keyed on autoid. A null result ends the
                // load, and the finally block still closes the wait dialog.
                DataTable total_vchTable = getDataTable(_selectField_total, tableName, "autoid", WhereStr);
                if (total_vchTable == null)
                    return;
                // The rows are put in ascending created order by copying the sorted default view
                // into a new table.
                total_vchTable.DefaultView.Sort = "created asc";
                totalTable = total_vchTable.DefaultView.ToTable();
                // totalWhere joins the filter control's SQL and defaultFilter with " and ". It is
                // stored on the form but is not part of the request made above.
                totalWhere = tmpFilter + " and " + defaultFilter;
                if (this.totalTable == null)
                    return;
                totalTable.TableName = "total";
                // The list and base tables are built from totalTable, using the _selectField_list
                // and _selectField_base names respectively.
                listTable = findSpecifiedColumnsTable(totalTable, "list", _selectField_list.Split(','));
                AddTableToDs(listTable, "list");
                if (this.listTable == null)
                    return;

                vchTable_base = findSpecifiedColumnsTable(totalTable, "base", this._selectField_base.Split(','));
                AddTableToDs(vchTable_base, "base");

                _postResult = null;
                //行数为0
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    // When the page is empty, the empty list table is still bound and the layout
                    // and checkbox column are applied. The grid therefore shows no rows instead of
                    // the previous page. Relations and detail tables are skipped.
                    RunMethod(delegate()
                    {
                        this.bdsInfo.DataSource = ds.Tables["list"];
                        this.bdnInfo.BindingSource = this.bdsInfo;
                        this.gridControl1.DataSource = this.bdsInfo;
                    }, this);

                    LoadLayout(false);

                    RunMethod(delegate() { setGridCheckBox(); }, this);

                    return;
                }

                // Columns["autoID"] finds the autoid column because DataColumnCollection falls
                // back to a case-insensitive match. Passing true creates a unique constraint on
                // the list key and a foreign key on base, so duplicate autoID values in list would
                // throw here.
                ds.Relations.Add(new DataRelation("基本信息", ds.Tables["list"].Columns["autoID"], ds.Tables["base"].Columns["autoid"], true));

                _selectDt_log = new DataTable();
                _selectDt_body = new DataTable();
                _selectDt_promotion = new DataTable();
                vchTable_body = new DataTable();
                vchTable_log = new DataTable();
                vchTable_promotion = new DataTable();
                // The log definitions are built in memory. The list definition schema is cloned
                // and four rows are added: orderid, cuser, dtime and action, with only action
                // flagged as an enum. Their widths of 1000 and 2000 become 66 and 133 in
                // InitColumns.
                if (string.IsNullOrEmpty(_selectField_log))
                {
                    _selectField_log = "cast(orderid as bigint)as orderid,cuser,dtime,action";

                    _selectDt_log = _selectDt_list.Clone();

                    DataRow dr_1 = _selectDt_log.NewRow();
                    dr_1["cKey"] = "EB_TradeDetails";
                    dr_1["cFld"] = "orderid";
                    dr_1["cCaption"] = "订单ID";
                    dr_1["bDisp"] = "1";
                    dr_1["iColWidth"] = "1000";
                    dr_1["isEnum"] = "False";
                    _selectDt_log.Rows.Add(dr_1);

                    DataRow dr_2 = _selectDt_log.NewRow();
                    dr_2["cKey"] = "EB_TradeDetails";
                    dr_2["cFld"] = "cuser";
                    dr_2["cCaption"] = "操作员";
                    dr_2["bDisp"] = "1";
                    dr_2["iColWidth"] = "1000";
                    dr_2["isEnum"] = "False";
                    _selectDt_log.Rows.Add(dr_2);

                    DataRow dr_3 = _selectDt_log.NewRow();
                    dr_3["cKey"] = "EB_TradeDetails";
                    dr_3["cFld"] = "dtime";
                    dr_3["cCaption"] = "操作时间";
                    dr_3["bDisp"] = "1";
                    dr_3["iColWidth"] = "2000";
                    dr_3["isEnum"] = "False";
                    _selectDt_log.Rows.Add(dr_3);

                    DataRow dr_4 = _selectDt_log.NewRow();
                    dr_4["cKey"] = "EB_TradeDetails";
                    dr_4["cFld"] = "action";
                    dr_4["cCaption"] = "操作类型";
                    dr_4["bDisp"] = "1";
                    dr_4["iColWidth"] = "1000";
                    dr_4["isEnum"] = "True";
                    _selectDt_log.Rows.Add(dr_4);
                }
                #region 栏目赋值
                // Body definitions are read the same way as the total definitions: cache file
                // first, otherwise section B of EB_TradeDetails_NewEB for card EB01, which is then
                // saved as cKey_selectDt_body.xml.
                bool result = CardFormFunc.CreateCacheFile(cKey + "_selectDt_body.xml");
                if (result)
                {
                    try
                    {
                        _selectDt_body.ReadXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + cKey + "_selectDt_body.xml");
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
                if (result == false)
                {
                    String service_sql = colSetSrv.GetSqlString("EB_TradeDetails_NewEB", "EB01", SelsaRo.U8.OrderCenter.HttpHelper.CardSection.B, false);
                    _selectDt_body = colSetSrv.getDataTable(service_sql);
                    _selectDt_body.WriteXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + cKey + "_selectDt_body.xml", XmlWriteMode.WriteSchema);
                }
                _selectField_body = colSetSrv.GetSqlField(_selectDt_body, false, false, false, false);
                // parentid is put at the front of the body field list because ResetDSRelations
                // joins body rows to list rows on that column.
                _selectField_body = "parentid," + _selectField_body;

                // Promotion definitions are loaded only while _selectField_promotion is empty.
                // They come from section S of eb_tradelist_promotion for card EB04, using the same
                // cache-or-service pattern.
                if (string.IsNullOrEmpty(_selectField_promotion))
                {
                    bool result_promotion = CardFormFunc.CreateCacheFile(cKey + "_selectDt_promotion.xml");
                    if (result_promotion)
                    {
                        try
                        {
                            _selectDt_promotion.ReadXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + cKey + "_selectDt_promotion.xml");
                        }
                        catch (Exception)
                        {
                            result_promotion = false;
                        }
                    }
                    if (result_promotion == false)
                    {
                        String service_sql = colSetSrv.GetSqlString("eb_tradelist_promotion", "EB04", SelsaRo.U8.OrderCenter.HttpHelper.CardSection.S, false);
                        _selectDt_promotion = colSetSrv.getDataTable(service_sql);
                        _selectDt_promotion.WriteXml(PubFuncYH.StartupPath + "/SelectFieldInfo/" + cKey + "_selectDt_promotion.xml", XmlWriteMode.WriteSchema);
                    }

                    _selectField_promotion = colSetSrv.GetSqlField(_selectDt_promotion, false, false, false, false);
                }
                #endregion

                // The detail view columns are created with reCreate false, so each of these views
                // only gets columns while it has none.
                RunMethod(delegate()
                {
                    InitColumns(colSetSrv, _selectDt_log, this.gridVch_log, false);
                    InitColumns(colSetSrv, _selectDt_body, this.gridVch_body, false);
                    InitColumns(colSetSrv, _selectDt_promotion, this.gridVch_promotion, false);
                }, this);

                //******* 获取默认方式下的表体和表体日志********
                string tmpAutoid = ds.Tables["list"].Rows[0]["autoid"].ToString();
                // Detail data is fetched only for the first row's autoid. autoidList records the
                // ids already seen, so getEnumStr4Body and getEnumStr4Base run only when that id
                // is new.
                if (!autoidList.ContainsKey(tmpAutoid))
                {
                    autoidList.Add(tmpAutoid, null);
                    RunMethod(delegate()
                    {
                        /*加载枚举值*/
                        getEnumStr4Body();

                        /*加载枚举值*/
                        getEnumStr4Base();
                    }, this);

                }

                // The DataSet left in _postResult is read as body (table 0), log (table 1) and
                // promotion (table 2). If a table is missing, body stays as the empty table
                // created above, while log or promotion becomes null.
                GetPostResult(tmpAutoid);
                DataSet dataset = new DataSet();
                if (_postResult != null)
                    dataset = (DataSet)_postResult;
                vchTable_body = dataset.Tables.Count > 0 ? dataset.Tables[0].Copy() : vchTable_body;
                if (vchTable_log != null)
                {
                    vchTable_log = dataset.Tables.Count > 1 ? dataset.Tables[1].Copy() : null;

                }
                if (vchTable_promotion != null)
                {
                    vchTable_promotion = dataset.Tables.Count > 2 ? dataset.Tables[2].Copy() : null;
                }
                // The orderid and itradeid key columns are marked Hidden in column mapping when
                // their tables have rows.
                if (vchTable_log != null && vchTable_log.Rows.Count > 0)
                    vchTable_log.Columns["orderid"].ColumnMapping = MappingType.Hidden;
                if (vchTable_promotion != null && vchTable_promotion.Rows.Count > 0)
                {
                    vchTable_promotion.Columns["itradeid"].ColumnMapping = MappingType.Hidden;
                    vchTable_promotion = dataset.Tables[2].Copy();
                }
                //******* 获取默认方式下的表体和表体日志********

                RemoveDSRelations();
                // Relations and constraints are cleared first because removing a table that a
                // relation or constraint still refers to fails. AddTableToDs ignores null tables,
                // and the log is sorted by dtime before it is added.
                AddTableToDs(vchTable_body, "body");
                AddTableToDs(vchTable_log, "log", "dtime");
                AddTableToDs(vchTable_promotion, "promotion");
                ResetDSRelations();

                //绑定表体数据
                if (vchTable_body != null)
                {
                    // The grid is bound only when a body table exists. The layout and checkbox
                    // column are applied again after binding.
                    RunMethod(delegate()
                    {
                        this.bdsInfo.DataSource = ds.Tables["list"];
                        this.bdnInfo.BindingSource = this.bdsInfo;
                        this.gridControl1.DataSource = this.bdsInfo;

                        //******* 表格设置********
                        LoadLayout(false);
                        setGridCheckBox();

                    }, this);
                }
                // cApproveFlag cells use the text itself as the value and show images 5 to 7 from
                // imageList1 for the three status texts.
                DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxApproveFlag = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
                repositoryItemImageComboBoxApproveFlag.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("可用量不足", "可用量不足", 5),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("信息不完整", "信息不完整", 6),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("买家有未付款订单", "买家有未付款订单", 7)});
                repositoryItemImageComboBoxApproveFlag.Name = "repositoryItemImageComboBoxStatus";
                repositoryItemImageComboBoxApproveFlag.SmallImages = imageList1;
                repositoryItemImageComboBoxApproveFlag.LargeImages = imageList1;

                RunMethod(delegate() { gridVch_list.Columns["cApproveFlag"].ColumnEdit = repositoryItemImageComboBoxApproveFlag; }, this);

                // seller_flag values "1" to "5" map to five coloured flags with images 0 to 4. For
                // example, a cell value "3" shows image 2 with the green-flag caption.
                DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBoxSellerflag = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
                repositoryItemImageComboBoxSellerflag.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("红旗", "1", 0),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("黄旗", "2", 1),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("绿旗", "3", 2),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("蓝旗", "4", 3),
                new DevExpress.XtraEditors.Controls.ImageComboBoxItem("紫旗", "5", 4)});
                repositoryItemImageComboBoxSellerflag.Name = "repositoryItemImageComboBoxStatus";
                repositoryItemImageComboBoxSellerflag.SmallImages = imageList1;
                repositoryItemImageComboBoxSellerflag.LargeImages = imageList1;

                RunMethod(delegate() 
                {
                    gridVch_list.Columns["seller_flag"].ColumnEdit = repositoryItemImageComboBoxSellerflag;
                    // SetListColumnEdit runs after the two fixed editors are assigned. It may
                    // replace them with enum editors when the definitions mark those columns as
                    // enums, and it makes every column except SelCol read-only.
                    SetListColumnEdit();

                    // Adds a per-group sum of num, shown with a group-total caption.
                    gridVch_list.GroupSummary.Add(DevExpress.Data.SummaryItemType.Sum, "num", gridVch_list.Columns["num"], "分组合计：{0}");
                 
                    // The stored filter, scroll position and focus are applied before RefreshData.
                    gridVch_list.ActiveFilterString = SortFilterString;
                    gridVch_list.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                    gridVch_list.OptionsLayout.StoreDataSettings = true;
                    gridVch_list.TopRowIndex = top_row_index;
                    gridVch_list.FocusedRowHandle = focus_index;
                    gridVch_list.RefreshData();

                }, this);

                TimeSpan _ts = DateTime.Now.Subtract(_begintime);
                LoggerUtils.Logger("******************加载列表数据结束[" + DateTime.Now.ToString() + "],用时[" + _ts.TotalSeconds + "秒]");
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // By this point tableName holds _listviewName if the query was set up, so a table
                // is dropped only when that name refers to tempdb. The wait dialog is closed even
                // when the load failed or returned early.
                DropTmpTbl(tableName);
                //关闭等候框
                CloseWaitDailog(true);
            }
        }

        /// <summary>
        /// Clears every relation in ds and then every table constraint. Relations created with
        /// constraints leave unique and foreign-key constraints behind, and these would block
        /// removing or re-adding tables.
        /// </summary>
        private void RemoveDSRelations()
        {
            ds.Relations.Clear();
            //清除表格约束，否则添加重复时会报错
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                ds.Tables[i].Constraints.Clear();
            }
        }
        /// <summary>
        /// Rebuilds the relations from list to its detail tables after AddTableToDs has replaced
        /// them, and does nothing while vchTable_body is null. The base relation is always added.
        /// The body, promotion and log relations are added only when that table exists and has
        /// rows. Each relation creates constraints, so duplicate list keys, or child keys with no
        /// matching list row, throw.
        /// </summary>
        private void ResetDSRelations()
        {
            if (vchTable_body != null)
            {
                ds.Relations.Clear();
                if (ds.Tables["body"] != null && ds.Tables["body"].Rows != null && ds.Tables["body"].Rows.Count > 0)
                {
                    ds.Relations.Add(new DataRelation("单据表体", ds.Tables["list"].Columns["autoID"], ds.Tables["body"].Columns["parentid"], true));
                }
                ds.Relations.Add(new DataRelation("基本信息", ds.Tables["list"].Columns["autoID"], ds.Tables["base"].Columns["autoid"], true));
                if (ds.Tables["promotion"] != null && ds.Tables["promotion"].Rows != null && ds.Tables["promotion"].Rows.Count > 0)
                {
                    ds.Relations.Add(new DataRelation("线上促销详情", ds.Tables["list"].Columns["autoID"], ds.Tables["promotion"].Columns["itradeid"], true));
                }
                if (ds.Tables["log"] != null && ds.Tables["log"].Rows != null && ds.Tables["log"].Rows.Count > 0)
                {
                    ds.Relations.Add(new DataRelation("操作日志", ds.Tables["list"].Columns["autoID"], ds.Tables["log"].Columns["orderid"], true));
                }

            }
        }


        /// <summary>
        /// Waits 30 ms, then closes mWaitDailog through RunMethod and clears the field, so
        /// ShowWaitDialog creates a new dialog next time. In modal mode, setting DialogResult ends
        /// ShowDialog and the form is then disposed; otherwise it is closed. When no dialog exists,
        /// nothing happens.
        /// </summary>
        private void CloseWaitDailog(Boolean isDailog = false)
        {
            Thread.Sleep(30);
            if (mWaitDailog != null)
            {
                RunMethod(delegate()
                {
                    if (isDailog)
                    {
                        mWaitDailog.DialogResult = DialogResult.OK;
                        mWaitDailog.Dispose();
                        mWaitDailog = null;
                    }
                    else
                    {
                        mWaitDailog.Close();
                        mWaitDailog = null;
                    }
                }, this);
            }
        }
        /// <summary>
        /// Reuses the existing wait form or creates one. With isDailog true, ShowDialog blocks the
        /// calling thread until CloseWaitDailog(true) sets DialogResult; otherwise the form is
        /// shown modeless.
        /// </summary>
        private void ShowWaitDialog(Boolean isDailog = false)
        {
            if (mWaitDailog == null)
            {
                mWaitDailog = new FrmWait("请稍候", "正在处理 ...");
            }
            if (isDailog)
            {
                mWaitDailog.ShowDialog();
            }
            else
            {
                mWaitDailog.TopLevel = true;
                mWaitDailog.StartPosition = FormStartPosition.CenterParent;
                mWaitDailog.Show();
            }
        }

        /// <summary>
        /// Makes only SelCol editable in the list view. It also gives enum columns a read-only
        /// image combo box built from the enumtypestring of their definition row.
        /// </summary>
        public void SetListColumnEdit()
        {
            for (int i1 = 0; i1 < this.gridVch_list.Columns.Count; i1++)
            {
                //表体编辑性权限
                this.gridVch_list.Columns[i1].OptionsColumn.ReadOnly = this.gridVch_list.Columns[i1].FieldName.ToString().ToLower() == "selcol" ? false : true;
                this.gridVch_list.Columns[i1].OptionsColumn.AllowEdit = this.gridVch_list.Columns[i1].FieldName.ToString().ToLower() == "selcol" ? true : false;
                string field = this.gridVch_list.Columns[i1].FieldName;
                // Definitions are found with a DataTable.Select filter on cfld, built from the
                // column's field name. A column gets an editor only when the row has isenum "1" or
                // "true", an enumtypestring longer than two characters, and key and value arrays
                // of equal length.
                if (_selectDt_total.Select("cfld='" + field + "'").Length > 0)
                {
                    string isEnum = _selectDt_total.Select("cfld='" + field + "'")[0]["isenum"].ToString();
                    string enumTypeString = _selectDt_total.Select("cfld='" + field + "'")[0]["enumtypestring"].ToString();
                    if ((isEnum == "1" || isEnum.ToLower() == "true") && enumTypeString.Length > 2)
                    {
                        RepositoryItemImageComboBox riImageComboBox = new RepositoryItemImageComboBox();
                        string[] strKey = null;
                        string[] strValue = null;
                        SplitEnumTypeString(enumTypeString, ref strKey, ref strValue);
                        if (strKey != null && strValue != null && strKey.Length == strValue.Length)
                        {
                            for (int j1 = 0; j1 < strKey.Length; j1++)
                            {
                                // Pairs with an empty key or value are skipped. The value part
                                // becomes the shown text and the key part the stored cell value.
                                if (strKey[j1].ToString() != "" && strValue[j1].ToString() != "")
                                    riImageComboBox.Items.Add(new ImageComboBoxItem(strValue[j1], strKey[j1]));
                            }
                            riImageComboBox.ReadOnly = true;
                            this.gridVch_list.Columns[i1].ColumnEdit = riImageComboBox;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a string of the form keys{##}values, where each side is separated by {#}. For
        /// example, "1{#}2{##}Yes{#}No" gives keys 1 and 2 and values Yes and No. If the string
        /// does not split into exactly two parts, both ref arrays are left as the caller passed
        /// them.
        /// </summary>
        public void SplitEnumTypeString(string strEnumTypeString, ref string[] strKey, ref string[] strValue)
        {
            string[] strKeyValueList = Regex.Split(strEnumTypeString, "{##}", RegexOptions.IgnoreCase);
            if (strKeyValueList.Length == 2)
            {
                strKey = Regex.Split(strKeyValueList[0], "{#}", RegexOptions.IgnoreCase);
                strValue = Regex.Split(strKeyValueList[1], "{#}", RegexOptions.IgnoreCase);
            }
        }

        /// <summary>
        /// Gives SelCol a new checkbox editor that stores true or false and shows null cells
        /// greyed. Other stored values are read through riCheckEdit_QueryCheckStateByValue. The
        /// column is pinned left and passed to GridViewSelItemHelper.GridCheckEdit with 33.
        /// </summary>
        private void setGridCheckBox()
        {
            RepositoryItemCheckEdit riCheckEdit = new RepositoryItemCheckEdit();
            riCheckEdit.ValueChecked = true;
            riCheckEdit.ValueUnchecked = false;
            riCheckEdit.NullStyle = StyleIndeterminate.Grayed;
            riCheckEdit.QueryCheckStateByValue += riCheckEdit_QueryCheckStateByValue;
            this.gridVch_list.Columns["SelCol"].ColumnEdit = riCheckEdit;
            this.gridVch_list.Columns["SelCol"].Fixed = FixedStyle.Left;
            GridViewSelItemHelper.GridCheckEdit(this.gridVch_list, "SelCol", 33);
        }

        /// <summary>
        /// Returns the autoID values of the checked rows as a comma-separated string: rows 12 and
        /// 15 give "12,15", and no checked rows give an empty string. Open edits are closed and
        /// committed first, so a box the user has just clicked is counted.
        /// </summary>
        private string getSelectedIds()
        {
            //检查文本是否编辑
            this.gridVch_list.CloseEditor();
            //提交用户输入的数据
            this.gridVch_list.UpdateCurrentRow();

            StringBuilder idStr = new StringBuilder();
            //筛选的行数可能会发生改变，不能记录行数量
            //记录列的名称，不要记录列的索引，索引可能会发生变化
            for (int i = 0; i < this.gridVch_list.RowCount; i++)
            {
                //判断某一行是不是被选择
                //当搜索控件(findpanel)打开时，如果没选择某一条，检索条件某一行被选择的话，gridVch.GetRowCellValue()获取的行数就和数据源的行数就不一样了，不会报错，就错误的取数据。
                if (this.gridVch_list.GetRowCellValue(i, "SelCol").ToString() == "0" ||
                    this.gridVch_list.GetRowCellValue(i, "SelCol").ToString().ToLower() == "false")
                {
                    // Only rows whose SelCol text is "0" or false (any case) are skipped. Any
                    // other text, such as "1", "True" or "yes", counts as selected.
                    continue;
                }
                idStr.Append(this.gridVch_list.GetRowCellValue(i, "autoID").ToString());
                idStr.Append(",");
            }
            // The trailing comma is removed only when at least one id was added.
            if (idStr.Length > 0)
                idStr.Remove(idStr.Length - 1, 1);

            return idStr.ToString();
        }
        /// <summary>
        /// Sends one paged query with the field list, view name, filter, primary key and session.
        /// The page size and number come from the pageSize and pageCurrent fields. _postResult is
        /// cleared before posting, so a failed call returns null rather than an earlier result.
        /// LoadData sets _postUrl to the QuerySQLByPage endpoint before calling this.
        /// </summary>
        private DataTable getDataTable(string selectField, string viewName, string PrimaryKey, string filter)
        {

            Dictionary<string, string> Para = new Dictionary<string, string>();
            Para.Add("Field", selectField);
            Para.Add("TableName", viewName);
            Para.Add("WhereStr", filter);
            Para.Add("PageCount", this.pageSize.ToString());
            Para.Add("PageNo", this.pageCurrent.ToString());
            Para.Add("PrimaryKey", PrimaryKey);
            Para.Add("SessionKey", PubFuncYH.SessionId);

            _postResult = null;
            this.PostData(Para, convertType.toDataTable);
            DataTable dataTable = _postResult != null ? (DataTable)_postResult : null;
            return dataTable;
        }
        /// <summary>
        /// Renames dt and puts it into ds, replacing any table of the same name; a null dt is
        /// ignored. When orderField is given, dt is first swapped for a sorted copy from its
        /// DefaultView, so ds holds that copy and not the caller's table.
        /// </summary>
        private void AddTableToDs(DataTable dt, string tableName, string orderField = "")
        {
            if (dt == null) return;
            if (!string.IsNullOrEmpty(orderField))
            {
                dt.DefaultView.Sort = orderField;
                dt = dt.DefaultView.ToTable();
            }
            dt.TableName = tableName;
            if (ds.Tables.Contains(tableName))
            {
                ds.Tables.Remove(tableName);
            }
            ds.Tables.Add(dt);
        }

        /// <summary>
        /// 访问云端数据交换引擎服务
        /// </summary>
        /// <param name="jsonpara">需要传送的json参数</param>
        /// <param name="ctype">返回数据需要转换的格式</param>
        public void PostData(string jsonpara, convertType ctype)
        {
            // Posts jsonpara to postUrl and parses the reply according to ctype. Results are left
            // in _postResult and errors in _postErr instead of being returned. A reply of exactly
            // "error" leaves both fields unchanged, which is why callers clear _postResult first.
            string result = string.Empty;
            result = helper.post(postUrl, "", jsonpara);
            if (result != "error")//返回成功
            {
                try
                {
                    if (ctype == convertType.toDataTable)
                    {
                        JsonResult<DataTable> json_result;
                        json_result = ParseTools.Parsemsg<DataTable>(result);
                        // For DataTable, DataSet and bool replies, success means code 1 with an
                        // empty msg. Any msg, even with code 1, is treated as failure and clears
                        // _postResult.
                        if (json_result.code == 1 && string.IsNullOrEmpty(json_result.msg))
                        {
                            _postResult = json_result.data;
                        }
                        else
                        {
                            this._postErr = json_result.msg;
                            this._postResult = null;
                        }
                    }
                    else if (ctype == convertType.toDataSet)
                    {
                        JsonResult<DataSet> json_result;
                        json_result = ParseTools.Parsemsg<DataSet>(result);
                        if (json_result.code == 1 && string.IsNullOrEmpty(json_result.msg))
                        {
                            _postResult = json_result.data;
                        }
                        else
                        {
                            this._postErr = json_result.msg;
                            this._postResult = null;
                        }
                    }
                    else if (ctype == convertType.toDictionary)
                    {
                        JsonResult<Dictionary<string, string>> json_result;
                        json_result = ParseTools.Parsemsg<Dictionary<string, string>>(result);

                        // Dictionary replies are accepted on code 1 whatever msg says, and msg is
                        // kept in _postErr next to the data.
                        if (json_result.code == 1)
                        {
                            _postResult = json_result.data;
                            this._postErr = json_result.msg;
                        }
                        else
                        {
                            this._postErr = json_result.msg;
                            this._postResult = null;
                        }
                           

                    }
                    else if (ctype == convertType.toString)
                    {
                        JsonResult<string> json_result;
                        json_result = ParseTools.Parsemsg<string>(result);
                        // String replies with code 1 return data when msg is empty, or msg when
                        // data is empty. For example, code 1 with data "" and msg "done" yields
                        // "done".
                        if (json_result.code == 1 && string.IsNullOrEmpty(json_result.msg))
                        {
                            _postResult = json_result.data;
                        }
                        else if (json_result.code == 1 && string.IsNullOrEmpty(json_result.data))
                        {
                            _postResult = json_result.msg;
                        }
                        else
                        {
                            this._postErr = json_result.msg;
                            this._postResult = null;
                        }
                    }
                    else if (ctype == convertType.toBoolean)
                    {
                        JsonResult<bool> json_result;
                        json_result = ParseTools.Parsemsg<bool>(result);
                        if (json_result.code == 1 && string.IsNullOrEmpty(json_result.msg))
                        {
                            _postResult = json_result.data;
                        }
                        else
                        {
                            this._postErr = json_result.msg;
                            this._postResult = null;
                        }
                    }
                }
                catch (Exception)
                {
                    // A parsing exception sets a generic error text in _postErr but leaves
                    // _postResult as it was.
                    this._postErr = "返回数据转换失败，请检查调用是否出错";
                }
            }
        }
        /// <summary>
        /// Posts jsonpara to postUrl and parses the reply as a DataSet when bReturnDataTable is
        /// true, otherwise as a dictionary of string to object. Success needs code 1 and an empty
        /// msg; otherwise msg goes to _postErr and _postResult becomes null. There is no try/catch
        /// here, so a parsing exception reaches the caller, and an "error" reply leaves both fields
        /// unchanged.
        /// </summary>
        private void PostDataDS(string jsonpara, bool bReturnDataTable)
        {
            string result = string.Empty;
            result = helper.post(postUrl, "", jsonpara);
            if (result != "error")//返回成功
            {
                if (bReturnDataTable)
                {
                    JsonResult<DataSet> json_result;
                    json_result = ParseTools.Parsemsg<DataSet>(result);
                    if (json_result.code == 1 && string.IsNullOrEmpty(json_result.msg))
                    {
                        _postResult = json_result.data;
                    }
                    else
                    {
                        this._postErr = json_result.msg;
                        this._postResult = null;
                    }
                }
                else
                {
                    JsonResult<Dictionary<string, object>> json_result;
                    json_result = ParseTools.Parsemsg<Dictionary<string, object>>(result);
                    if (json_result.code == 1 && string.IsNullOrEmpty(json_result.msg))
                    {
                        _postResult = json_result.data;
                    }
                    else
                    {
                        this._postErr = json_result.msg;
                        this._postResult = null;
                    }
                }
            }
        }
        #endregion
    }
}
