/*
 * Adds a select-all check box to the header of one check column in DevExpress grid views, and
 * builds grid columns from a layout-description DataTable. GridCheckEdit resets a view's
 * select-all state and hooks its Click and CustomDrawColumnHeader events. A header click goes
 * through gv_Click to ClickGridCheckBox, which writes the opposite of the stored state into every
 * row. gv_Click then flips the state and raises EventCheckStateSelAll, while the header painter
 * reads the same per-view state to draw the box. All fields are static, so chkFileName and
 * chkWidth are shared by every configured view, and the last GridCheckEdit call decides them.
 */
namespace SelsaRo.U8.OrderCenter.Portal
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Drawing;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using Newtonsoft.Json;
    using SelsaRo.U8.OrderCenter.CommonCls;
    using SelsaRo.U8.OrderCenter.CommonCls.Enum;
    using SelsaRo.U8.OrderCenter.Portal.CommonMethod;
    using SelsaRo.U8.OrderCenter.VoucherControl;
    public class GridViewSelItemHelper
    {
        /// <summary>
        /// Maps GridView.Name to whether the header box is currently checked; views sharing a Name
        /// share one entry.
        /// </summary>
        private static Dictionary<string, bool> dicSelAllState;
        private static GridView ebGridView;
        /// <summary>
        /// Relayed from every check editor created by SetGridSelColumn whenever a cell's check
        /// state changes.
        /// </summary>
        public static event CheckStateChangedHandle EventCheckStateChanged;
        /// <summary>
        /// Raised after a header-box click with the view's RowCount when the new state is checked,
        /// or 0 when unchecked.
        /// </summary>
        public static event CheckStateSelAllHandle EventCheckStateSelAll;

        public delegate void CheckStateChangedHandle(object sender, EventArgs e);
        public delegate void CheckStateSelAllHandle(int selectCount);

        public static int selectCount { get; set; }

        /// <summary>
        /// Expects the view to have a column whose field name is checkFileName; its caption is
        /// hidden so the drawn check box fills the header.
        /// </summary>
        public static void GridCheckEdit(GridView gv, string checkFileName,int checkWidth)
        {
            if (gv != null)
            {
                // Stored in static fields, so configuring a second view replaces the field name
                // and width used for the first.
                chkFileName = checkFileName;
                chkWidth = checkWidth;
                gv.Columns[chkFileName].OptionsColumn.ShowCaption = false;

                // The view's state is set to unchecked on every call, so re-running this clears an
                // earlier select-all.
                if (dicSelAllState == null) { dicSelAllState = new Dictionary<string, bool>(); }
                if (dicSelAllState.ContainsKey(gv.Name))
                {
                    dicSelAllState[gv.Name] = false;
                }
                else 
                {
                    dicSelAllState.Add(gv.Name, false);
                }
                // Removing before adding keeps exactly one subscription even when this is called
                // repeatedly for the same view.
                gv.Click -= new EventHandler(gv_Click);
                gv.Click += new EventHandler(gv_Click);
                gv.CustomDrawColumnHeader -= new ColumnHeaderCustomDrawEventHandler(gv_CustomDrawColumnHeader);
                gv.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(gv_CustomDrawColumnHeader);
            }
        }


        /// <summary>
        /// Field name of the check column, set by GridCheckEdit and read by the click, paint and
        /// data-source handlers.
        /// </summary>
        private static  string chkFileName = "";
        /// <summary>
        /// Width applied by gv_DataSourceChanged; stays 30 until GridCheckEdit sets another value.
        /// </summary>
        private static int chkWidth = 30;

        /// <summary>
        /// Example: stored state false, 25 rows shown, click on the check header: every row gets
        /// true, the state becomes true and EventCheckStateSelAll(25) fires; the next such click
        /// writes false everywhere and fires with 0. Clicks anywhere else return without raising
        /// anything.
        /// </summary>
        private static void gv_Click(object sender, EventArgs e)
        {
            int x = (e as DevExpress.Utils.DXMouseEventArgs).X;
            int y = (e as DevExpress.Utils.DXMouseEventArgs).Y;
            int cnt = 0;
            if (dicSelAllState == null) { dicSelAllState = new Dictionary<string, bool>(); }
            GridView gv = sender as GridView;
            string gvName = gv.Name;
            // The active filter is saved before ClickGridCheckBox clears sorting, and that method
            // puts this saved string back afterwards.
            PubFuncYH.SortFilterString = gv.ActiveFilterString;
            bool status = false;
            if (dicSelAllState.ContainsKey(gvName)) {
                status = dicSelAllState[gvName]; 
            }
            if (ClickGridCheckBox(sender as GridView, chkFileName,status, x, y))
            {
                if (dicSelAllState.ContainsKey(gvName))
                {
                    dicSelAllState[gvName]=!dicSelAllState[gvName];
                }
                else {
                     // A missing key counts as false, matching the false passed in as status, so
                     // the first hit stores true.
                     dicSelAllState[gvName]=true;
                }
                // The count is the view's RowCount at that moment, not the size of the data
                // source, so an active filter lowers it.
                if (dicSelAllState[gvName]) cnt = gv.RowCount; else cnt = 0;
            }
            else { return; }
            if (EventCheckStateSelAll != null)
            {
                EventCheckStateSelAll(cnt);
            }
        }

        /// <summary>
        /// For the check column only, the inner elements (caption, glyphs) are cleared and the
        /// header background is drawn. The check box is then painted from the stored state, and
        /// Handled stops the default drawing. Other columns are drawn normally.
        /// </summary>
        private static void gv_CustomDrawColumnHeader(
            object sender,
            DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column != null)
            {
                if (e.Column.FieldName == chkFileName)
                {
                    e.Info.InnerElements.Clear();
                    e.Painter.DrawObject(e.Info);

                    // This handler is attached only by GridCheckEdit, which creates the dictionary
                    // first; a missing key draws an unchecked box.
                    string sKey_Gv = (sender as GridView).Name;
                    if (dicSelAllState.ContainsKey(sKey_Gv))
                    {
                        DrawCheckBox(e, dicSelAllState[sKey_Gv]);
                    }
                    else {
                        DrawCheckBox(e, false);
                    }
                    e.Handled = true;
                }
            }
        }



        /// <summary>
        /// Sets the check column's width and hides its caption. It then gives the column a new
        /// plain RepositoryItemCheckEdit, which replaces any editor from SetGridSelColumn together
        /// with its value mapping and change relay.
        /// </summary>
        private static void gv_DataSourceChanged(object sender, EventArgs e)
        {
            GridView gv = sender as GridView;
            GridColumn col = gv.Columns.ColumnByFieldName(chkFileName);
            if (col != null)
            {
                col.Width = chkWidth;
                col.OptionsColumn.ShowCaption = false;
                col.ColumnEdit = new RepositoryItemCheckEdit();
            }
        }

        /// <summary>
        /// Draws only when the column editor is a RepositoryItemCheckEdit; otherwise the header
        /// shows just its background. The view info and painter come from that editor, so the
        /// header box looks like the cell boxes.
        /// </summary>
        private static void DrawCheckBox(ColumnHeaderCustomDrawEventArgs e, bool chk)
        {
            RepositoryItemCheckEdit edit = e.Column.ColumnEdit as RepositoryItemCheckEdit;
            if (edit != null)
            {
                Graphics g = e.Graphics;
                Rectangle r = e.Bounds;
                CheckEditViewInfo info = edit.CreateViewInfo() as CheckEditViewInfo;
                CheckEditPainter painter = edit.CreatePainter() as CheckEditPainter;
                info.EditValue = chk;
                info.Bounds = r;
                // Layout needs EditValue and Bounds already set, so this call must come after them
                // and before painting.
                info.CalcViewInfo(g);
                ControlGraphicsInfoArgs args = new ControlGraphicsInfoArgs(info, new GraphicsCache(g), r);
                painter.Draw(args);
                // The GraphicsCache created for this one paint is disposed here.
                args.Cache.Dispose();
            }
        }

        /// <summary>
        /// Returns true only when the point hits the header of the fieldName column, and only then
        /// are row values changed. PostEditor and turning on MultiSelect happen on every click, hit
        /// or not.
        /// </summary>
        private static bool ClickGridCheckBox(GridView gridView, string fieldName, bool currentStatus, int x, int y)
        {
            bool result = false;
            if (gridView != null)
            {
                // Commits a cell edit in progress first, so it is not left pending while the loop
                // rewrites the column.
                gridView.PostEditor();
                gridView.OptionsSelection.MultiSelect = true;
                GridHitInfo hitInfo = gridView.CalcHitInfo(x, y);
                if (hitInfo.InColumn && hitInfo.Column!=null)
                {
                    if(hitInfo.Column.FieldName == fieldName){
                        // Sorting is cleared so that writing the check value cannot reorder rows
                        // while the loop walks indexes 0 to RowCount-1.
                        gridView.ClearSorting();
                        for (int i = 0; i < gridView.RowCount; i++)
                            gridView.SetRowCellValue(i, fieldName, !currentStatus);
                        gridView.ActiveFilterString = PubFuncYH.SortFilterString;
                        gridView.OptionsBehavior.KeepGroupExpandedOnSorting = true;
                        gridView.OptionsLayout.StoreDataSettings = true;
                        // Each field in PubFuncYH.SortList is sorted ascending again, whatever
                        // direction it had before the click.
                        if (PubFuncYH.SortList != null)
                        {
                            if (PubFuncYH.SortList.Count > 0)
                            {
                                for (int i = 0; i < PubFuncYH.SortList.Count; i++)
                                {
                                    gridView.Columns[PubFuncYH.SortList[i].FieldName].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
                                }
                            } 
                        }
                        return true;
                    }
                }
            }
            // Stays false here; the only true result returns early above.
            return result;
        }

        /// <summary>
        /// 表格增加选择列
        /// </summary>
        /// <param name="gridVch_list"></param>
        internal static void SetGridSelColumn(GridView gridVch_list,string checkFileName)
        {
            // Each call makes a new editor, but both handlers are static, so every editor made
            // here feeds the same EventCheckStateChanged. Checked stores true, unchecked stores
            // false, and a null value is shown unchecked.
            RepositoryItemCheckEdit riCheckEdit = new RepositoryItemCheckEdit();
            riCheckEdit.ValueChecked = true;
            riCheckEdit.ValueUnchecked = false;
            riCheckEdit.NullStyle = StyleIndeterminate.Unchecked;
            // Lets stored values other than true and false, such as 1 or "yes", be shown as a
            // check state; see the mapping below.
            riCheckEdit.QueryCheckStateByValue += new DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventHandler(riCheckEdit_QueryCheckStateByValue);
            riCheckEdit.CheckStateChanged += new EventHandler(RiCheckEditOnCheckStateChanged);
            gridVch_list.Columns[checkFileName].ColumnEdit = riCheckEdit;
            // The selection column is pinned to the left edge so it stays visible during
            // horizontal scrolling.
            gridVch_list.Columns[checkFileName].Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
        }

        private static void RiCheckEditOnCheckStateChanged(object sender, EventArgs eventArgs)
        {
            if (EventCheckStateChanged != null) EventCheckStateChanged(sender, eventArgs);
        }

        /// <summary>
        /// Null and DBNull are read as "False" and shown unchecked. Case-insensitive true, yes and
        /// 1 are checked, and false, no and 0 unchecked. Any other text, for example "2", also
        /// shows checked. Handled makes the editor use this result.
        /// </summary>
        private static void riCheckEdit_QueryCheckStateByValue(object sender, DevExpress.XtraEditors.Controls.QueryCheckStateByValueEventArgs e)
        {
            string sValue = "";
            if (e.Value != null && e.Value != DBNull.Value)
            {
                sValue = e.Value.ToString();
            }
            else
            {
                sValue = "False";
            }
            switch (sValue.ToLower())
            {
                case "true":
                case "yes":
                case "1":
                    e.CheckState = CheckState.Checked;
                    break;
                case "false":
                case "no":
                case "0":
                    e.CheckState = CheckState.Unchecked;
                    break;
                default:
                    e.CheckState = CheckState.Checked;
                    break;
            }

            e.Handled = true;
        }

        internal static  bool IsRowSelected(GridView gridVch_list, int row, string colName="SelCol")
        {
            // True only for the text "1" or case-insensitive "true"; a stored "yes" counts as not
            // selected here, although the editor above shows it checked. The column defaults to
            // "SelCol".
            return gridVch_list.GetRowCellValue(row, colName).ToString() == "1" || gridVch_list.GetRowCellValue(row, colName).ToString().ToLower() == "true";
        }
        /// <summary>
        /// 通过表体格式描述表创建表格
        /// </summary>
        /// <param name="dt"></param>
         internal static void InitColumns(ColSetSrv colSetSrv, DataTable dt, ColumnView colView, bool reCreate)
        {
            // Keeps existing columns unless reCreate is set; otherwise every column is removed and
            // rebuilt from dt. Each row of dt must carry cName, cCaption, cShowCaption, bShowIt,
            // iColWidth and bNeedSum.
            if (colView.Columns.Count > 0 && !reCreate) return;
            colView.Columns.Clear();

            // A hidden "id" column is added before the described columns, whether or not dt lists
            // one.
            GridColumn colTemp = colView.Columns.AddField("id");
            colTemp.Visible = false;

            #region columns
            string cName, cCaption, cShowCaption;
            foreach (DataRow dr in dt.Rows)
            {
                #region columns
                cName = dr["cName"].ToString();
                cCaption = dr["cCaption"].ToString();
                cShowCaption = dr["cShowCaption"].ToString();

                colTemp = colView.Columns.AddField(cName);
                colTemp.Name = cName;
                colTemp.Caption = cCaption;


                //界面格式描述中设置了自定义显示名称时，显示自定义显示名
                if (!string.IsNullOrEmpty(cShowCaption) && cShowCaption != "not set caption by column") colTemp.Caption = cShowCaption;

                
                // The selection column is matched case-insensitively and cannot be sorted, so a
                // header click does not re-sort rows.
                if (colTemp.Name.ToLower() == "selcol")
                {
                    colTemp.OptionsColumn.AllowSort = DefaultBoolean.False;
                }

                // Visible when bShowIt is "1" or case-insensitive "true", with the width taken
                // from iColWidth; any other value hides the column.
                if (dr["bShowIt"].ToString() == "1" || dr["bShowIt"].ToString().ToLower() == "true")
                {
                    colTemp.Visible = true;
                    colTemp.Width = SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToInt32(dr["iColWidth"]);
                }
                else
                {
                    colTemp.Visible = false;
                }

               
                // Unlike bShowIt, this test is case-sensitive, so only "1" or "true" adds a Sum
                // summary and "True" does not.
                if (dr["bNeedSum"].ToString() == "1" || dr["bNeedSum"].ToString() == "true")
                {
                    colTemp.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                }


                // The two receiver fields and the two lot fields keep the default filter popup;
                // every other column gets a checked-list filter.
                if (colTemp.Name.ToLower() != "receiver_address" && colTemp.Name.ToLower() != "receiver_name" && colTemp.Name.ToLower() != "cshiplot" && colTemp.Name.ToLower() != "cpicklot")
                    colTemp.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
                #endregion
            }
            #endregion
        }


        //添加小计
        private static void AddSummaryItem(string fieldName, ColumnView colView, enumCardType _cardType)
        {
            // Adds a Sum summary shown as "{0}" when the field appears in ConstClass.GetSumItem
            // for the card type. Any exception is logged with the field name and stack trace and
            // not rethrown, so building columns continues.
            try
            {
                if (ConstClass.GetSumItem(_cardType).Contains(fieldName))
                {
                    DevExpress.XtraGrid.GridColumnSummaryItem summaryItem = new GridColumnSummaryItem();
                    summaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                    summaryItem.FieldName = fieldName;
                    summaryItem.DisplayFormat = "{0}";
                    colView.Columns[fieldName].Summary.Add(summaryItem);
                }
            }
            catch (Exception e)
            {
                
                WriteLogMsg.Write(fieldName+"添加小计异常："+e.Message + e.StackTrace);
            }
            
        }

        /// <summary>
        /// 通过表体格式描述表创建表格
        /// </summary>
        /// <param name="dt"></param>
        internal static void InitColumns(enumCardType _enumcardtype, DataTable dt, ColumnView colView, bool reCreate, ref Dictionary<string, string> enumKV)
        {
            // Works like the other overloads, but summaries come from the card type through
            // AddSummaryItem, not from bNeedSum, and enum columns get a combo editor.
            if (colView.Columns.Count > 0 && !reCreate) return;
            colView.Columns.Clear();

            GridColumn colTemp = colView.Columns.AddField("id");
            colTemp.Visible = false;

            #region columns
            string cName, cCaption, cShowCaption;
            foreach (DataRow dr in dt.Rows)
            {
                #region columns
                cName = dr["cName"].ToString();
                colTemp.AppearanceCell.TextOptions.HAlignment =DevExpress.Utils.HorzAlignment.Near ;
                cCaption = dr["cCaption"].ToString();
                cShowCaption = dr["cShowCaption"].ToString();

                colTemp = colView.Columns.AddField(cName);
                colTemp.Name = cName;
                colTemp.Caption = cCaption;
                
                //界面格式描述中设置了自定义显示名称时，显示自定义显示名
                if (!string.IsNullOrEmpty(cShowCaption) && cShowCaption != "not set caption by column") colTemp.Caption = cShowCaption;

                if (colTemp.Name.ToLower() == "selcol")
                {
                    colTemp.OptionsColumn.AllowSort = DefaultBoolean.False;
                }

                if (dr["bShowIt"].ToString() == "1" || dr["bShowIt"].ToString().ToLower() == "true")
                {
                    colTemp.Visible = true;
                    colTemp.Width = SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToInt32(dr["iColWidth"]);
                }
                else
                {
                    colTemp.Visible = false;
                }

                AddSummaryItem(cName, colView, _enumcardtype);
           


                if (colTemp.Name.ToLower() != "receiver_address" && colTemp.Name.ToLower() != "receiver_name" && colTemp.Name.ToLower() != "cshiplot" && colTemp.Name.ToLower() != "cpicklot")
                    colTemp.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;

                //初始化单据句柄的枚举项
                if (dr["bEnum"].ToString() == "1" || dr["bEnum"].ToString().ToLower() == "true")
                {
                        #region  初始化各个枚举字段
                        try
                        {
                            
                            // Only the first row for a cName is recorded; later duplicates leave
                            // enumKV unchanged.
                            if (!enumKV.ContainsKey(cName))
                            {
                                enumKV.Add(cName,
                                    dr["cEnumString"].ToString());
                            }

                            

                            string strEnum = dr["cEnumString"].ToString();
                            if (!string.IsNullOrEmpty(strEnum))
                            {
                                // When cEnumString is empty, no combo editor is attached, although
                                // enumKV has already been filled.
                                RepositoryItemImageComboBox ricbo = new RepositoryItemImageComboBox();
                                Dictionary<string, string> dicEnums = new Dictionary<string, string>();
                                dicEnums = JsonConvert.DeserializeObject<Dictionary<string, string>>(strEnum);

                                foreach (string key in dicEnums.Keys)
                                {
                                    ricbo.Items.Add(new ImageComboBoxItem(dicEnums[key], key));
                                }
                                colTemp.ColumnEdit = ricbo;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        #endregion
                    
                }


                #endregion
            }
            #endregion
        }


        /// <summary>
        /// 通过表体格式描述表创建表格
        /// </summary>
        /// <param name="dt"></param>
        internal static void InitColumns(DataTable dt, ColumnView colView, bool reCreate,ref Dictionary<string,string> enumKV)
        {
            // Like the first overload, with bNeedSum summaries, plus enum editors whose raw
            // strings go into enumKV.
            if (colView.Columns.Count > 0 && !reCreate) return;
            colView.Columns.Clear();

            GridColumn colTemp = colView.Columns.AddField("id");
            colTemp.Visible = false;

            #region columns
            string cName, cCaption, cShowCaption;
            foreach (DataRow dr in dt.Rows)
            {
                #region columns
                cName = dr["cName"].ToString();
                cCaption = dr["cCaption"].ToString();
                cShowCaption = dr["cShowCaption"].ToString();

                colTemp = colView.Columns.AddField(cName);
                colTemp.Name = cName;
                colTemp.Caption = cCaption;


                //界面格式描述中设置了自定义显示名称时，显示自定义显示名
                if (!string.IsNullOrEmpty(cShowCaption) && cShowCaption != "not set caption by column") colTemp.Caption = cShowCaption;

                if (colTemp.Name.ToLower() == "selcol")
                {
                    colTemp.OptionsColumn.AllowSort = DefaultBoolean.False;
                }
                if (dr["bShowIt"].ToString() == "1" || dr["bShowIt"].ToString().ToLower() == "true")
                {
                    colTemp.Visible = true;
                    colTemp.Width = SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToInt32(dr["iColWidth"]);
                }
                else
                {
                    colTemp.Visible = false;
                }

               
                if (dr["bNeedSum"].ToString() == "1" || dr["bNeedSum"].ToString() == "true")
                {
                    colTemp.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                }

           


                if (colTemp.Name.ToLower() != "receiver_address" && colTemp.Name.ToLower() != "receiver_name" && colTemp.Name.ToLower() != "cshiplot" && colTemp.Name.ToLower() != "cpicklot")
                    colTemp.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;
                //初始化单据句柄的枚举项
                if (dr["bEnum"].ToString() == "1" || dr["bEnum"].ToString().ToLower() == "true")
                {
                    #region  初始化各个枚举字段
                    try
                    {
                        string strEnum = dr["cEnumString"].ToString();
                        // Added without a key check, so a cName already in enumKV throws here.
                        // That column then gets no combo editor, and the message is shown as
                        // information.
                        enumKV.Add(cName,
                            dr["cEnumString"].ToString());
                        if (!string.IsNullOrEmpty(strEnum))
                        {
                            RepositoryItemImageComboBox ricbo = new RepositoryItemImageComboBox();
                            Dictionary<string, string> dicEnums = new Dictionary<string, string>();
                            dicEnums = JsonConvert.DeserializeObject<Dictionary<string, string>>(strEnum);

                            foreach (string key in dicEnums.Keys)
                            {
                                ricbo.Items.Add(new ImageComboBoxItem(dicEnums[key], key));
                            }
                            colTemp.ColumnEdit = ricbo;
                        }
                    }
                    catch (Exception ee)
                    {
                        DevTips.ShowMsg(ee.Message,DevTips.MsgType.Information);
                    }

                    #endregion
                }
                #endregion
            }
            #endregion
        }
        /// <summary>
        /// 通过表体格式描述表创建表格
        /// </summary>
        /// <param name="dt"></param>
        internal static void InitColumns(DataTable dt, ColumnView colView, bool reCreate)
        {
            // Same steps as the ColSetSrv overload: hidden id column, captions, visibility and
            // width, bNeedSum summaries and filter mode, with no enum handling.
            if (colView.Columns.Count > 0 && !reCreate) return;
            colView.Columns.Clear();

            GridColumn colTemp = colView.Columns.AddField("id");
            colTemp.Visible = false;

            #region columns
            string cName, cCaption, cShowCaption;
            foreach (DataRow dr in dt.Rows)
            {
                #region columns
                cName = dr["cName"].ToString();
                cCaption = dr["cCaption"].ToString();
                cShowCaption = dr["cShowCaption"].ToString();

                colTemp = colView.Columns.AddField(cName);
                colTemp.Name = cName;
                colTemp.Caption = cCaption;


                //界面格式描述中设置了自定义显示名称时，显示自定义显示名
                if (!string.IsNullOrEmpty(cShowCaption) && cShowCaption != "not set caption by column") colTemp.Caption = cShowCaption;

                if (colTemp.Name.ToLower() == "selcol")
                {
                    colTemp.OptionsColumn.AllowSort = DefaultBoolean.False;
                }

                if (dr["bShowIt"].ToString() == "1" || dr["bShowIt"].ToString().ToLower() == "true")
                {
                    colTemp.Visible = true;
                    colTemp.Width = SelsaRo.U8.OrderCenter.VoucherControl.PubFuncVoucher.ConvertToInt32(dr["iColWidth"]);
                }
                else
                {
                    colTemp.Visible = false;
                }


                if (dr["bNeedSum"].ToString() == "1" || dr["bNeedSum"].ToString() == "true")
                {
                    colTemp.SummaryItem.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                }


                if (colTemp.Name.ToLower() != "receiver_address" && colTemp.Name.ToLower() != "receiver_name" && colTemp.Name.ToLower() != "cshiplot" && colTemp.Name.ToLower() != "cpicklot")
                    colTemp.OptionsFilter.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.CheckedList;

                #endregion
            }
            #endregion
        }


        /// <summary>
        /// Sets up cell-range selection and clipboard copying without column headers, and makes
        /// editors open on mouse down. BeginUpdate and EndUpdate group these changes into one
        /// update of the grid.
        /// </summary>
        public static void setCopy(GridControl gridControl1, GridView gridView1)
        {
            gridControl1.BeginUpdate();
            gridView1.OptionsSelection.MultiSelect = true;        //设置是否可以多选
            gridView1.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;     //设置多行时候选择模式
            gridView1.OptionsClipboard.AllowCopy = DefaultBoolean.True;
            gridView1.OptionsClipboard.CopyColumnHeaders = DefaultBoolean.False;
            gridView1.OptionsBehavior.EditorShowMode = EditorShowMode.MouseDown;
            gridControl1.AllowDrop = true;      //设置gridControl1可以接受拖放 
            gridControl1.EndUpdate();
        }
    }

}
