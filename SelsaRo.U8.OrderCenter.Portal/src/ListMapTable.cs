/*
 * Converts between object lists and DataTables by reflection, matching public property names to
 * column names. ListToTable builds columns from the first item's properties and copies each item
 * into one row. TableToList creates one T per row and fills each property that has a column of the
 * same name, converting the cell to the property's type. Both methods are static and keep no state
 * between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace SelsaRo.U8.OrderCenter.Portal
{
    class ListMapTable
    {
        /// <summary>
        /// IList 转化为 DataTable
        /// </summary>
        /// <param name="list">需要转化为 DataTable 对象的IList</param>
        /// <returns></returns>
        public static DataTable ListToTable(IList list)
        {
            // A null or empty list yields a table with no columns and no rows.
            DataTable result = new DataTable();
            if (list != null && list.Count > 0)
            {
                // Columns come from the first item's runtime type alone, and every later item is
                // read through these same PropertyInfo objects, so each item must be of that type
                // or derived from it.
                PropertyInfo[] propertyInfos = list[0].GetType().GetProperties();
                foreach (PropertyInfo propertyInfo in propertyInfos)
                {
                    Type type = propertyInfo.PropertyType;
                    /**
                     * 增加对可空类型字段的支持
                     * 这里遍历类型从可空类型拿真实类型
                     */
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        // DataColumn does not accept Nullable<T> as its type, so an int? property
                        // becomes an int column.
                        type = type.GetGenericArguments()[0];
                    }
                    result.Columns.Add(propertyInfo.Name, type);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    IList tempList = new ArrayList();
                    foreach (PropertyInfo propertyInfo in propertyInfos)
                    {
                        object obj = propertyInfo.GetValue(list[i], null);
                        tempList.Add(obj);
                    }
                    object[] array = new object[propertyInfos.Length];
                    for (int j = 0; j < tempList.Count; j++)
                    {
                        array.SetValue(tempList[j], j);
                    }
                    // With no primary key on the table, LoadDataRow adds a new row, and true
                    // accepts it so its state is Unchanged.
                    result.LoadDataRow(array, true);
                }
            }
            return result;
        }
        /// <summary>
        /// 将Table装换为List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static List<T> TableToList<T>(DataTable dt,bool isStoreDB=true)
        {
            // Properties without a matching column, and DBNull cells, keep the default value of a
            // new T; T needs a public parameterless constructor for Activator.CreateInstance.
            List<T> list = new List<T>();
            Type type = typeof(T);
            List<string> propertyNames = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                PropertyInfo[] propertys = type.GetProperties();
                T t = Activator.CreateInstance<T>();
                foreach (PropertyInfo pi in propertys)
                {
                    if (dt.Columns.Contains(pi.Name) && row[pi.Name] != null)
                    {
                        if (row[pi.Name] == DBNull.Value)
                            continue;
                        if (isStoreDB)
                        {
                            // With isStoreDB true, a DateTime before 1753-01-01, the lowest value
                            // SQL Server's datetime type holds, is left unset; only properties
                            // typed exactly DateTime are checked.
                            if (pi.PropertyType == typeof(DateTime) && Convert.ToDateTime(row[pi.Name]) < Convert.ToDateTime("1753-01-01"))
                                continue;
                        } 
                        try
                        {
                            //ADO.NET对不同类型返回的df均是不同的，归一处理，类型按照实体属性类型来
                            object o=Convert.ChangeType(row[pi.Name], Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                            pi.SetValue(t, o, null);
                        }
                        catch (Exception)
                        { 
                        }
                    }
                }
                list.Add(t);
            }
            return list;
        }
    }

}
