/*
 * Sets up DevExpress grid columns for a demo form and handles a few of its form and grid events.
 * GetEnum reads column metadata rows and gives each column with an enum type string a read-only
 * image combo box editor. It stores each editor in mDicComboBox under the view name joined to the
 * column name, so later calls for the same column reuse it. SetColEdit leaves only the "selcol"
 * column editable. RunMethod runs an action on the UI thread, the sort handler records the sort
 * field in SortFildKey, and Dispose releases the designer components.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using log4net;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 演示程序窗体
    /// </summary>
    public partial class FrmDemo : Form
    {

        #region 事件方法
        #region 设置Grid列的属性
        /// <summary>
        /// 启用枚举
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="gv"></param>
        private void GetEnum(DataRow[] rows, DevExpress.XtraGrid.Views.Base.ColumnView gv)
        {
            for (int i = 0; i < rows.Length; i++)
            {
                // The column is looked up by the field name held in the row's cFld value.
                DevExpress.XtraGrid.Columns.GridColumn col = gv.Columns[rows[i]["cFld"].ToString()];
                string EnumTypeString = rows[i]["enumtypestring"].ToString();
                if (!string.IsNullOrWhiteSpace(EnumTypeString))
                {
                    // The cache key is the view name followed by the column name, so view "gv1"
                    // and column "colA" give "gv1colA".
                    if (mDicComboBox.ContainsKey(gv.Name + col.Name))
                    {
                        col.ColumnEdit = mDicComboBox[gv.Name + col.Name];
                        continue;
                    }
                    DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ricbColdisposestatus = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();

                    string[] Vals = null;
                    string[] Texts = null;
                    // SplitEnumTypeString fills both arrays through ref, and the code below treats
                    // them as parallel value and text lists.
                    SplitEnumTypeString(EnumTypeString, ref Vals, ref Texts);
                    //特殊处理当为"是"或者"True"时转换为是和否
                    if (Texts.Contains("是") && Vals.Contains("True"))
                    {
                        // In this yes/True case the column keeps whatever editor it already had,
                        // and nothing is cached, so the check runs again on every call.
                        continue;
                    }
                    // If the counts differ, no editor is assigned and nothing is cached.
                    if (Vals.Length == Texts.Length)
                    {
                        for (int j = 0; j < Vals.Length; j++)
                        {
                            // Pairs whose value or text is empty are skipped, so the combo box can
                            // end up with fewer items than the arrays hold.
                            if (Vals[j].ToString() != "" && Texts[j].ToString() != "")
                                ricbColdisposestatus.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(Texts[j], Vals[j]));
                        }
                        ricbColdisposestatus.ReadOnly = true;
                        col.ColumnEdit = ricbColdisposestatus;
                        mDicComboBox[gv.Name + col.Name] = ricbColdisposestatus;
                    }
                }
            }
        }
        /// <summary>
        /// 设置Grid列编辑性
        /// </summary>
        /// <param name="gv"></param>
        private void SetColEdit(DevExpress.XtraGrid.Views.Base.ColumnView gv)
        {
            for (int i = 0; i < gv.Columns.Count; i++)
            {
                DevExpress.XtraGrid.Columns.GridColumn col = gv.Columns[i];
                // The name is lower-cased first, so "SelCol" or "SELCOL" also count as the
                // selection column.
                bool b = col.FieldName.ToString().ToLower() == "selcol";

                // Every column other than the selection column becomes read-only and cannot be
                // edited.
                col.OptionsColumn.ReadOnly = b ? false : true;
                col.OptionsColumn.AllowEdit = b ? true : false;
            }
        }
        #endregion

        #region  窗体及控件事件

        /// <summary>
        /// This runs on every resize and copies the filter control's current height into row 1 of
        /// the table layout.
        /// </summary>
        private void FrmDemo_Resize(object sender, EventArgs e)
        {
            //由于table的原因，无法实现折叠，故写死高度
            this.tableLayoutPanel1.RowStyles[1].Height = this.ebFilterCtrl1.Height;

        }
        #endregion



        /// <summary>
        /// 安全运行控件的方法
        /// </summary> 
        private void RunMethod(Action action, Control contol)
        {
            // Invoke blocks until the action has finished, so callers see its effects right after
            // RunMethod returns.
            try
            {
                // 强制同步执行
                if (this.InvokeRequired)
                {
                    // An InvalidOperationException, for example from Invoke on a control whose
                    // handle does not exist yet, is caught and ignored.
                    contol.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }
        //排序
        private void gridVch_list_StartSorting(object sender, EventArgs e)
        {
            // The sort field comes from the first sorted column, keeping the order the user chose.
            if (gridVch_list.SortInfo.Count > 0)
                SortFildKey = gridVch_list.SortInfo[0].Column.FieldName;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
