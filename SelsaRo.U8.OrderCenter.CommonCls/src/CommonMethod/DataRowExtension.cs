/*
 * Copies an array of selected rows into a new table with the same columns, leaving the source
 * table untouched.
 */
using System.Data;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// DataRow 扩展方法
    /// </summary>
    public static class DataRowExtension
    {
        /// <summary>
        /// 选中的行转为表（表结构取第一行所在的表），无行时为null
        /// </summary>
        public static DataTable ToDataTable(this DataRow[] rows)
        {
            if (rows == null || rows.Length == 0)
                return null;
            // Clone copies the columns and constraints but no rows. ImportRow then adds a copy of
            // each selected row to the new table.
            DataTable tmp = rows[0].Table.Clone();
            foreach (DataRow row in rows)
                tmp.ImportRow(row);
            return tmp;
        }
    }
}
