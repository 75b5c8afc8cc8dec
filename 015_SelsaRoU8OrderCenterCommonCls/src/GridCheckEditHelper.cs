using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace SelsaRo.U8.OrderCenter.CommonCls
{
    /// <summary>
    /// 表格勾选列
    /// </summary>
    public static class GridCheckEditHelper
    {
        /// <summary>
        /// 把fieldName列设为可编辑的勾选框，列宽为width
        /// </summary>
        public static void GridCheckEdit(GridView view, string fieldName, int width)
        {
            RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
            GridColumn column = view.Columns[fieldName];
            column.ColumnEdit = checkEdit;
            column.Caption = "";
            column.Width = width;
            column.OptionsColumn.AllowEdit = true;
        }
    }
}
