/*
 * Helpers that build, reshape, group and merge DataTables. GetTables and GroupDataRows split rows
 * into one table per distinct key. GetTables keeps its table and column list in the static GroupDt
 * fields, and GroupDt.GroupData builds each row's key from them. EnumerableDataRowList turns the
 * non-generic DataRowCollection into IEnumerable<DataRow> so that LINQ GroupBy can run over it.
 * The other helpers add missing string columns, merge two tables by id and turn every column into
 * a string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using SelsaRo.U8.OrderCenter.CommonCls;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// datatable 辅助方法
    /// </summary>
    public class DataTableHelper
    {
        /// <summary>
        /// 增加列
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fileds"></param>
        public static DataTable AddColums(DataTable dt, List<string> fileds)
        {
            // Each name becomes a string column on the table that was passed in. A name that
            // already exists makes Columns.Add throw.
            foreach (string filed in fileds)
            {
                DataColumn column = new DataColumn(filed, typeof(string));
                dt.Columns.Add(column);
            }
            return dt;
        }

        public static DataTable ToDataTable(DataRow[] rows)
        {
            // Null or empty input returns null rather than an empty table, so callers such as
            // MergeDataTable must check for null.
            if (rows == null || rows.Length == 0)
                return null;
            // Clone copies only the schema of the first row's table. The rows are then imported
            // with their values and row state, so every row must fit that schema.
            DataTable tmp = rows[0].Table.Clone();  // 复制DataRow的表结构
            foreach (DataRow row in rows)
                tmp.ImportRow(row);  // 将DataRow添加到DataTable中
            return tmp;
        }
        /// <summary>
        /// Splits source recursively, one group-by field per level. When fieldIndex runs past the
        /// end, the rows of that branch go into one new table. E.g. fields {"shop","status"} and
        /// rows (A,1),(A,2),(B,1) give three tables, in the order in which the keys first appear. A
        /// negative fieldIndex puts all rows in a single table.
        /// </summary>
        public static void GroupDataRows(
            System.Collections.Generic.IEnumerable<DataRow> source,
            System.Collections.Generic.List<DataTable> destination,
            string[] groupByFields,
            int fieldIndex,
            DataTable schema)
        {
            if (fieldIndex >= groupByFields.Length || fieldIndex < 0)
            {
                DataTable rowGroup = schema.Clone();
                foreach (DataRow row in source)
                {
                    DataRow newRow = rowGroup.NewRow();
                    // ItemArray is copied by position, so schema must have the same columns, in
                    // the same order, as the source rows.
                    newRow.ItemArray = row.ItemArray;
                    rowGroup.Rows.Add(newRow);
                }
                destination.Add(rowGroup);
            }
            else
            {
                // Values are grouped by object equality, so DBNull values fall into one group
                // together.
                var groups = source.GroupBy(o => o[groupByFields[fieldIndex]]);
                foreach (var g in groups)
                    GroupDataRows(g, destination, groupByFields, fieldIndex + 1, schema);
                fieldIndex++;
            }
        }

        #region 将模板的数据补充到dataTable没有的字段

        /// <summary>
        /// 将模板的数据补充到dataTable没有的字段
        /// </summary>
        /// <param name="templateTable"></param>
        /// <param name="dataTable"></param>
        public static void AddColumnFromTemplate(DataTable templateTable, DataTable dataTable)
        {
            if (dataTable == null)
            {
                dataTable = new DataTable();
            }

            if (!IsNullTable(templateTable))
            {
                DataRowCollection rows = templateTable.Rows;
                DataColumnCollection columns = dataTable.Columns;

                ///如果后面字段已存在，则继续循环下一个字段
                string itemName = "";

                // Template rows are walked from last to first. Each cItemName not yet in dataTable
                // becomes a string column defaulting to "", and the Contains check stops a
                // repeated name from being added twice.
                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    itemName = rows[i]["cItemName"].ToString();
                    if (!columns.Contains(itemName))
                    {
                        DataColumn column = new DataColumn(itemName, typeof(string));
                        column.DefaultValue = "";
                        dataTable.Columns.Add(column);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 判断DataTable是否为空
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static bool IsNullTable(DataTable table)
        {
            // A table with columns but zero rows still counts as empty here.
            if ((table != null) && (table.Rows != null) && (table.Rows.Count > 0))
                return false;
            return true;
        }

        /// <summary> 
        /// 把DataTable根据某列分组，列表数据转 List[DataTable] 
        /// </summary> 
        /// <param name="dt"></param>
        /// <param name="columnNames"></param> 
        /// <returns></returns> 

        public static List<DataTable> GetTables(System.Data.DataTable dt, string[] columnNames)
        {
            // The static GroupDt fields must be set before GroupBy enumerates, because GroupData
            // reads them for every row. A later call replaces them for all users of GroupDt.
            GroupDt.Table = dt;
            GroupDt._columnNames = columnNames;

            List<DataTable> recordGroup = new List<DataTable>();

            EnumerableDataRowList<DataRow> query = new EnumerableDataRowList<DataRow>(GroupDt.Table.Rows);
            Func<DataRow, String> func = new Func<DataRow, String>(GroupDt.GroupData);
            // The key is the chosen column values joined with no separator, e.g. columns
            // {"shop","status"} with values "A" and "1" give "A1".
            IEnumerable<IGrouping<String, DataRow>> listGroup = query.GroupBy(func);

            foreach (IGrouping<String, DataRow> group in listGroup)
            {
                DataTable groupTable = new DataTable();
                // Each group gets dt's schema, so every output table has all of the source
                // columns, not just the grouping ones.
                groupTable = dt.Clone();
                foreach (DataRow row in group)
                {
                    groupTable.ImportRow(row);
                }
                recordGroup.Add(groupTable);
            }
            return recordGroup;
        }

        #region 组合DataTable
        /// <summary>
        /// dataTableOne与dataTableOne1合并起来(前提是dataTableOne和dataTableTwo表结构相同，
        /// 且dataTableOne记录中含有dataTableTwo的记录)
        /// </summary>
        /// <param name="dtOne"></param>
        /// <param name="dtTwo"></param>
        /// <returns></returns>
        public static DataTable MergeDataTable(DataTable dtOne, DataTable dtTwo)
        {
            // Rows of dtTwo come first, then the rows of dtOne whose id string is not in dtTwo.
            // E.g. dtOne ids 1,2,3 and dtTwo ids 2,4 give 2,4,1,3. Both tables need an id column.
            List<DataRow> arr = new List<DataRow>();
            List<string> listTwo = new List<string>();//存储第二个datatable的id
            foreach (DataRow itemTwo in dtTwo.Rows)
            {
                listTwo.Add(itemTwo["id"].ToString());
                arr.Add(itemTwo);
            }
            foreach (DataRow itemOne in dtOne.Rows)//循环dtOne的记录，判断如果 二表 里没有就插入，相反就不插入
            {
                if (!listTwo.Contains(itemOne["id"].ToString()))
                {
                    arr.Add(itemOne);
                }
            }
            // The schema comes from the table of the first row in arr, which is dtTwo when it has
            // rows. The result is null when both tables are empty.
            return ToDataTable(arr.ToArray());
        }
        #endregion
        #region 更新DataTable的类型
        /// <summary>
        /// 更新传入table的字段类型为string
        /// </summary>
        /// <param name="argDataTable"></param>
        /// <returns></returns>
        public static DataTable UpdateDataTable(DataTable argDataTable)
        {
            // Returns a copy in which every column is a string and every value has a tab appended,
            // e.g. 12.5 becomes "12.5\t" and DBNull becomes "\t". Any exception is logged and the
            // original table comes back unchanged.
            try
            {
                //克隆table的数据
                DataTable newTable = new DataTable();
                newTable = argDataTable.Clone();
                foreach (DataColumn column in newTable.Columns)
                {
                    // Column types can be changed here only because the cloned table has no rows
                    // yet.
                    column.DataType = typeof(string);
                }

                //循环赋值给目标表
                foreach (DataRow row in argDataTable.Rows)
                {
                    DataRow newRow = newTable.NewRow();
                    foreach (DataColumn column in argDataTable.Columns)
                    {
                        newRow[column.ColumnName] = row[column.ColumnName] + "\t";
                    }
                    newTable.Rows.Add(newRow);
                }
                return newTable;
            }
            catch (Exception exp)
            {
                CommonMethod.WriteLogMsg.Write("更新datatable数据类型异常：" + exp.Message);
                return argDataTable;
            }

        }
        #endregion
    }

    /// <summary>
    /// Static state and key builder for GetTables. The fields are set by the caller and then read
    /// by GroupData while GroupBy enumerates.
    /// </summary>
    public class GroupDt
    {
        public static string[] _columnNames;

        /// <summary>
        /// Appends each listed column's value in _columnNames order. A null _columnNames throws, so
        /// it must be set first.
        /// </summary>
        public static string GroupData(DataRow dataRow)
        {
            System.Text.StringBuilder _strRetVal = new System.Text.StringBuilder();

            _strRetVal.Remove(0, _strRetVal.Length);

            foreach (string c in _columnNames)
            {
                _strRetVal.Append(dataRow[c]);
            }
            return _strRetVal.ToString();
        }

        public static DataTable Table
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Wraps a non-generic collection as IEnumerable&lt;T&gt;. Items are cast to T lazily at each
    /// enumeration, so a non-T item throws only when it is reached.
    /// </summary>
    internal class EnumerableDataRowList<T> : System.Collections.Generic.IEnumerable<T>
    {
        private System.Collections.IEnumerable dataRows;

        internal EnumerableDataRowList(System.Collections.IEnumerable items)
        {
            dataRows = items;
        }

        System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            foreach (T dataRow in dataRows)
                yield return dataRow;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator goes through the generic one, so both behave the same
            // way.
            System.Collections.Generic.IEnumerable<T> se = this;
            return se.GetEnumerator();
        }
    }
}
