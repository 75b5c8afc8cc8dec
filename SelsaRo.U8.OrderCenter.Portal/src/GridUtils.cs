/*
 * Builds DevExpress grid columns and SQL text from column-setting rows. GetColSetSql produces a
 * query that merges the column dictionary with shared column settings. InitColumns and GetSqlField
 * read rows with the same column names that this query selects, such as cFld, cCaption, bDisp,
 * iColWidth, cOrder and cQryField. InitColumns turns each row into a grid column, and GetSqlField
 * turns the rows into either a select list or an order-by list. The public key handler copies the
 * focused cell value to the clipboard on Ctrl+C.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using SelsaRo.U8.OrderCenter.VoucherControl;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace SelsaRo.U8.OrderCenter.Portal
{
    class GridUtils
    {
        /// <summary>
        /// Prefix joined with HttpHelper.HttpHelper.AccId to name the metadata database that
        /// GetColSetSql queries.
        /// </summary>
        static string MetaDBName = "UFMeta_";
        /// <summary>
        /// Only dictionary rows with this LocaleID are selected by GetColSetSql.
        /// </summary>
        static string LocaleId = "zh-cn";

        /// <summary>
        /// 初始化表格的列信息
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="colView"></param>
        /// <param name="reCreate"></param>
        public void InitColumns(DataTable dt, ColumnView colView, bool reCreate)
        {
            // A null table leaves the view's existing columns untouched.
            if (dt == null)
                return;

            // When columns already exist and reCreate is false, the current layout is kept.
            // Otherwise every column is rebuilt from scratch.
            if (colView.Columns.Count > 0 && (!reCreate)) return;
            colView.Columns.Clear();

            // A hidden autoid column is always added first, even when the table has no rows.
            GridColumn col = colView.Columns.AddField("autoid");
            col.Visible = false;
            string col_fld;
            string col_caption;
            foreach (DataRow dr in dt.Rows)
            {
                col_fld = dr["cFld"].ToString();
                col_caption = dr["cCaption"].ToString();

                col = colView.Columns.AddField(col_fld);
                col.Name = col_fld;
                col.Caption = col_caption;
                // The column is editable only when CanModify is non-null and its text parses as a
                // true boolean.
                col.OptionsColumn.AllowEdit = !Convert.IsDBNull(dr["CanModify"]) && bool.Parse(dr["CanModify"].ToString());
                if (dr["bDisp"].ToString() == "1")
                {
                    col.Visible = true;
                    // The stored width is divided by 15 for the grid. For example, an iColWidth of
                    // 1500 gives a width of 100.
                    col.Width = PubFuncVoucher.ConvertToInt32(dr["iColWidth"]) / 15;
                }
                else
                {
                    col.Visible = false;
                }
                // Any field whose name contains "time" gets a date format and filters on its
                // displayed text. "HH" is the 24-hour clock.
                if (col_fld.ToLower().Contains("time"))
                {
                    col.DisplayFormat.FormatString = "yyyy-MM-dd HH:mm:ss";
                    col.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
                }
            }
        }

        /// <summary>
        /// 获取表格的查询SQL语句
        /// </summary>
        /// <param name="dtColSet"></param>
        /// <param name="flag"></param>
        /// <param name="isAsCaption"></param>
        /// <param name="bwithAs"></param>
        /// <param name="bdisp"></param>
        /// <returns></returns>
        public string GetSqlField(DataTable dtColSet, Boolean flag, Boolean isAsCaption, Boolean bwithAs = true, Boolean bdisp = false)
        {
            if (dtColSet == null) return string.Empty;

            // When flag is true, the method returns an order-by list. When it is false, it returns
            // a select list.
            if (flag)
            {
                StringBuilder strField = new StringBuilder();
                string strOrder;
                string strcQryField;
                string strcFld;
                foreach (DataRow item in dtColSet.Rows)
                {
                    strOrder = item["cOrder"].ToString();
                    // Rows without a sort direction do not take part in ordering.
                    if (strOrder.Length == 0) continue;

                    strcQryField = item["cQryField"].ToString();
                    strcFld = item["cFld"].ToString();

                    // The query expression takes precedence over the plain field name. For
                    // example, cFld "dDate", empty cQryField and cOrder "desc" give "dDate desc".
                    if (strcQryField.Length == 0)
                    {
                        strField.Append(strcFld + " " + strOrder + ",");
                    }
                    else
                    {
                        strField.Append(strcQryField + " " + strOrder + ",");
                    }
                }
                // Each entry ends with a comma, so the last one is removed. If no rows qualify,
                // the result is an empty string.
                if (strField.Length > 0)
                    strField.Remove(strField.Length - 1, 1);//去掉最后一个逗号
                return strField.ToString();
            }
            else
            {
                StringBuilder sqlField = new StringBuilder();
                string strcFld;
                string strQryField;
                string strbDisp;
                string strCaption;
                foreach (DataRow item in dtColSet.Rows)
                {
                    strcFld = item["cFld"].ToString();
                    strQryField = item["cQryField"].ToString();
                    strbDisp = item["bDisp"].ToString();
                    strCaption = item["cCaption"].ToString();
                    // '@' and '.' are stripped from the caption so it can stand as a column alias.
                    strCaption = strCaption.Replace("@", "");
                    strCaption = strCaption.Replace(".", "");
                    // A row is dropped only if it is not must-select, bdisp is false, and bDisp
                    // reads "0" or "false". An empty bDisp value keeps the row.
                    if (item["bMustSel"].ToString() != "1" && item["bMustSel"].ToString().ToLower() != "true" && (!bdisp))
                    {
                        if (strbDisp == "0" || strbDisp.ToLower() == "false")
                        {
                            continue;
                        }
                    }

                    // The selcol field is emitted as the constant '0' rather than read from a
                    // table column.
                    if (strcFld.ToLower() == "selcol")
                        if (bwithAs)
                            sqlField.Append(string.Format("'0' as {0},", strcFld));
                        else
                            sqlField.Append(strcFld + ",");
                    else
                    {
                        if (strQryField.Length == 0)
                        {
                            if (bwithAs)
                                sqlField.Append(strcFld + " as " + (isAsCaption ? strCaption : strcFld) + ",");
                            else
                                sqlField.Append((isAsCaption ? strCaption : strcFld) + ",");
                        }
                        else
                        {
                            // The expression is wrapped in parentheses before aliasing. For
                            // example, cQryField "a.cCode" with cFld "cCode" and isAsCaption false
                            // gives "(a.cCode) as cCode".
                            if (bwithAs)
                                sqlField.Append("(" + strQryField + ") as " + (isAsCaption ? strCaption : strcFld) + ",");
                            else
                                sqlField.Append((isAsCaption ? strCaption : strQryField) + ",");
                        }
                    }

                }
                // Removes the trailing comma, as in the order branch.
                if (sqlField.Length > 0)
                    sqlField.Remove(sqlField.Length - 1, 1);//去掉最后一个逗号
                return sqlField.ToString();
            }
        }

        /// <summary>
        /// 获取表格的columnset中的字段信息
        /// </summary>
        /// <param name="ColKey"></param>
        /// <returns></returns>
        public string GetColSetSql(string ColKey)
        {
            // Single quotes are doubled so the key can be placed inside the SQL string literals
            // below. A null key becomes an empty string.
            string safeColKey = (ColKey ?? string.Empty).Replace("'", "''");
            StringBuilder strWhere = new StringBuilder();
            strWhere.AppendLine("Select D.cKey,D.cFld,D.cQryField,");
            // Gives selcol a sort position of -10000 and serialnum -10001, so serialnum sorts
            // first and selcol second. A column with no setting row sorts after the set ones at
            // 1000 plus its dictionary position; for example, dictionary position 5 becomes 1005.
            strWhere.AppendLine("(Case When S.cFld='selcol' or D.cFld='selcol' then -10000 when S.cFld='serialnum' or D.cFld='serialnum' then -10001  Else (Case when S.iColPos is null  then 1000 + D.iColPos else S.iColPos end) end) As iColPos, ");
            // The dictionary caption is used when no setting row exists or when the caption starts
            // with '@'.
            strWhere.AppendLine("(Case When S.cKey is null or SubString(D.cCaption,1,1)='@' then D.cCaption  else S.cCaption end) As cCaption, ");
            strWhere.AppendLine("(Case When S.cKey is null Then 'not set caption by column' Else S.cCaption End) As cSCaption, ");
            strWhere.AppendLine("(Case When S.cKey is null then D.cCaptionPar else S.cCaptionPar end) As cCaptionPar, ");
            strWhere.AppendLine("(Case When S.cKey is null then D.bFixed else S.bFixed end) As bFixed, ");
            // When the setting leaves bDisp null, the column is shown if either the inherit row's
            // bStart or the dictionary's bDisp is nonzero.
            strWhere.AppendLine("(Case When S.bDisp is null and (isNull(i.bStart,0)<>0 or isNull(D.bDisp,0)<>0) then 1 else S.bDisp  end) As bDisp, ");
            strWhere.AppendLine("(Case When S.bDisp=1 then 1 When S.bDisp=0 and isnull(i.bStart,0)=0 then 0  When isNull(i.bStart,0) =0 and isNull(S.bDisp,0)<>1 then D.bDisp else i.bStart end) As bStart, ");
            strWhere.AppendLine("(Case When S.cKey is null then D.iColWidth else S.iColWidth end) As iColWidth, ");
            strWhere.AppendLine("(Case When S.cKey is null then D.iAlign else S.iAlign end) As iAlign, ");
            strWhere.AppendLine("(Case When S.cKey is null then D.cOrder else S.cOrder end) As cOrder, ");
            strWhere.AppendLine("(Case When S.cKey is null then D.bLock else S.bLock end) As bLock, ");
            strWhere.AppendLine("D.bMustSel,");
            strWhere.AppendLine("(Case When S.cKey is null then D.bNeedSum else S.bNeedSum end) As bNeedSum , ");
            strWhere.AppendLine("Null As pubufts,D.LocaleID,D.IsEnum,D.EnumType,D.EnumTypeString,D.bFilter, ");
            strWhere.AppendLine("(Case When S.bMerge is null then D.bMerge else S.bMerge end) As bMerge , D.CanModify, D.ReferType, D.bHideInColSet,  ");
            strWhere.AppendLine("(Case When S.cSumType is null then D.cSumType else S.cSumType end) As cSumType, ");
            strWhere.AppendLine("D.iMergeCols,D.cPointBit,D.cFormat,D.cProjectNO,D.cSubID,NULL,NULL As FormatString,NULL As StartProjectNO,D.cEditStyle,D.iFieldType,D.bExtended,D.EnumShowType,D.cCaption as cOriginalCaption,");
            // bMustInput is forced to 0 unless the dictionary marks the column as CanModify=1.
            strWhere.AppendLine("(Case When D.CanModify=1 Then  (Case When S.bMustInput is null then D.bMustInput else S.bMustInput end) Else 0 End) As bMustInput,D.iLinkType,isnull(D.bCanModifyMustInput,1) as bCanModifyMustInput,");
            strWhere.AppendLine(string.Format("isnull(D.bCanModifyOrder,1) as bCanModifyOrder from {0}..AA_ColumnDic_base D ", MetaDBName + HttpHelper.HttpHelper.AccId));
            // Settings are matched per key, field and locale, and only for the shared user id
            // 'U8.Pub.Col'.
            strWhere.AppendLine("left outer join AA_Columnset_base S on D.ckey=s.ckey and D.cfld=s.cfld and D.LocaleID=S.LocaleID and S.cUserID='U8.Pub.Col' ");
            // The inherit table is joined on cAppID equal to the same key used for cKey.
            strWhere.AppendLine(string.Format("left outer join {0}..AA_ColumnDic_inherit i on D.ckey=i.ckey and i.cAppID='{1}' and D.cFld=i.cFld ", MetaDBName + HttpHelper.HttpHelper.AccId, safeColKey));
            // Extended columns are excluded, and rows are limited to the requested key and the
            // configured locale.
            strWhere.AppendLine(string.Format("Where D.cKey='{0}' and D.LocaleID='{1}' and isnull(D.bExtended,0)=0 ", safeColKey, LocaleId));
            strWhere.AppendLine(" order by iColPos;");
            return strWhere.ToString();
        }

        /// <summary>
        /// 复制当前的cell值到粘贴板
        /// </summary>
        /// <param name="view"></param>
        private void CopyCurrentCellValue(ColumnView view)
        {
            // Reads the value at the focused row and focused column. A null value copies nothing.
            object cellValue = view.GetFocusedRowCellValue(view.FocusedColumn);
            if (cellValue != null)
            {
                try
                {
                    // The data is kept on the clipboard after the application exits. The call
                    // retries twice, 100 ms apart, if the clipboard is busy.
                    Clipboard.SetDataObject(cellValue, true, 2, 100);
                }
                catch (Exception ex)
                {
                    string s = ex.Message;
                }
            }
        }

        /// <summary>
        /// 复制当前的cell值到粘贴板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CopyCurrentCellValue(object sender, KeyEventArgs e)
        {
            // Uses the non-short-circuit & operator, so both conditions are evaluated. The branch
            // runs only for Ctrl+C.
            if (e.Control & e.KeyCode == Keys.C)
            {
                CopyCurrentCellValue(sender as DevExpress.XtraGrid.Views.Base.ColumnView);
                // Marks the key as handled so the control does not process Ctrl+C again.
                e.Handled = true;
            }
        }
    }
}
