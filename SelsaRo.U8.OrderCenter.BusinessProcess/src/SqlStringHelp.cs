/*
 * Turns the records of an ADODB recordset into SQL Server insert or update text, one statement per
 * record, all concatenated into a single string. Both builders first read the target table's
 * column names from sysColumns. They then walk RecordCount records from the cursor's current
 * position, keeping only fields that the table has and that are not named utfs, pubufts, ufts,
 * oid, divid or autoid. Each kept field is written as a literal chosen by its ADO type, and fields
 * of other types are left out. The cursor ends past the last record read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using SelsaRo.U8.EB.BusinessDB;
using ADODB;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static class SqlStringHelp
    {
        /// <summary>
        /// 生成Insert语句
        /// </summary>
        /// <param name="strTableName">物理数据库表名</param>
        /// <returns>Insert语句</returns>
        public static string GetInsertString( ADODB.Recordset rectemp,string strTableName, string cnStr)
        {
            if (strTableName == "" || cnStr == "") return ("");

            // strSql collects every record's statement, while strFldNamesccn and strBuqian hold
            // the current record's column list and value list, each item followed by a comma.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string strValue = "";
            string strBuqian = "";
            string strFldName = "";
            string strFldNamesccn = "";
            List<string> strcndt = new List<string>();
            // Lower-cased names of the target table's columns, so the field match below ignores
            // case. A table name that object_id cannot resolve matches no rows, and then every
            // field is skipped.
            SqlDataReader dr = SqlDB.ExecuteReader(cnStr, "select name from sysColumns where id = object_id('" + strTableName.Replace("'", "''") + "')");
            while (dr.Read())
            {
                strcndt.Add(dr["name"].ToString().ToLower());
            }
            dr.Close();
         
            int rstReckord = 0;
            // Counts RecordCount steps instead of testing EOF, so records before the current
            // cursor position are not visited.
            while (rstReckord < ((_Recordset)rectemp).RecordCount)
            {
                // Both lists are reset for each record, so each statement names only the fields
                // that produced a value for that record.
                strFldNamesccn = "";
                strBuqian = "";
                for (int i = 0; i < ((_Recordset)rectemp).Fields.Count; i++)
                {
                    strFldName = ((_Recordset)rectemp).Fields[i].Name;

                    // Fields without a matching table column are dropped; for example, a recordset
                    // field cTotal is left out when the table has no such column.
                    if (!strcndt.Contains(strFldName.ToLower())) continue;
                    // These six names are never written, even when the table has such a column;
                    // the comparison uses the lower-cased name.
                    if (strFldName.ToLower() == "utfs" ||
                                strFldName.ToLower() == "pubufts" ||
                                strFldName.ToLower() == "ufts" ||
                                strFldName.ToLower() == "oid" ||
                                strFldName.ToLower() == "divid" ||
                                strFldName.ToLower() == "autoid")
                    {
                        continue;
                    }
                    // The column is listed before its type is checked and is taken off again
                    // below when no value is added for it.
                    int lenBefore = strBuqian.Length;
                    strFldNamesccn += strFldName + ",";
                    switch (((_Recordset)rectemp).Fields[i].Type)
                    {
                        case DataTypeEnum.adChar:
                        case DataTypeEnum.adLongVarChar:
                        case DataTypeEnum.adVarChar:
                        case DataTypeEnum.adVarWChar:
                        case DataTypeEnum.adWChar:
                        case DataTypeEnum.adLongVarWChar:
                            {
                                // Text becomes an N'' Unicode literal with single quotes doubled,
                                // so O'Neil is written as N'O''Neil'. A DBNull value, whose text
                                // is empty, is written as N'' rather than NULL.
                                strValue = ((_Recordset)rectemp).Fields[i].Value.ToString().Replace("'", "''");
                                strBuqian += "N'" + strValue + "',";
                                break;
                            }
                        // An empty value, such as DBNull, is written as 0. Other values pass
                        // through double, so a decimal 12.50 is written as 12.5.
                        case DataTypeEnum.adDecimal:
                        case DataTypeEnum.adDouble:
                        case DataTypeEnum.adNumeric:
                        case DataTypeEnum.adUnsignedTinyInt:
                        case DataTypeEnum.adCurrency:
                           {  if (((_Recordset)rectemp).Fields[i].Value.ToString() == "") strValue = "0";
                                else strValue = Convert.ToDouble(((_Recordset)rectemp).Fields[i].Value).ToString(); 
                                strBuqian += strValue + ",";
                                break;
                            }
                        case DataTypeEnum.adDate:
                        case DataTypeEnum.adDBTimeStamp:
                        case DataTypeEnum.adDBTime:
                            {
                                // Every T is turned into a space before parsing, which lets an
                                // ISO-style value with a T separator parse. An empty value is
                                // written as the keyword Null instead of a quoted literal.
                                strValue = ((_Recordset)rectemp).Fields[i].Value.ToString().Replace("T", " "); 
                                strBuqian += (strValue == "" ? "Null," : "'" + Convert.ToDateTime(strValue).ToString("yyyy-MM-dd HH:mm:ss") + "',");
                                break;
                            }
                        case DataTypeEnum.adSmallInt:
                        case DataTypeEnum.adInteger:
                        case DataTypeEnum.adSingle:
                        case DataTypeEnum.adTinyInt:
                            {
                                // adSingle values keep their fraction; Convert.ToInt32 throws on
                                // values outside the int range.
                                if (((_Recordset)rectemp).Fields[i].Value.ToString() == "") strValue = "0";
                                else strValue = ((_Recordset)rectemp).Fields[i].Type == DataTypeEnum.adSingle ? Convert.ToDouble(((_Recordset)rectemp).Fields[i].Value).ToString() : Convert.ToInt32(((_Recordset)rectemp).Fields[i].Value).ToString(); 
                                strBuqian += strValue + ",";
                                break;
                            }
                        case DataTypeEnum.adBoolean:
                            {
                                // An empty value becomes 0, true becomes 1 and false becomes 0,
                                // the form a SQL bit column takes.
                                if (((_Recordset)rectemp).Fields[i].Value.ToString() == "") strValue = "0";
                                else strValue = Convert.ToBoolean(((_Recordset)rectemp).Fields[i].Value) == true ? "1" : "0"; 
                                strBuqian += strValue + ",";
                                break;
                            }

                        // These ADO types append no value, so the check after the switch removes
                        // their column name again. Types not named in the switch are dropped the
                        // same way.
                        case DataTypeEnum.adBSTR:
                            {
                                break;
                            }
                        case DataTypeEnum.adError:
                            {
                                break;
                            }
                        case DataTypeEnum.adIDispatch:
                            {
                                break;
                            }
                        case DataTypeEnum.adIUnknown:
                            {
                                break;
                            }
                        case DataTypeEnum.adDBDate:
                            {
                                break;
                            }
                        case DataTypeEnum.adUserDefined:
                            {
                                break;
                            }
                        case DataTypeEnum.adVariant:
                            {
                                break;
                            }
                    }
                    // Removes the name plus its comma. For example, if cCode,dDate, was built and
                    // dDate is an adDBDate that added nothing, cutting dDate's length plus one
                    // leaves cCode,.
                    if (strBuqian.Length == lenBefore) strFldNamesccn = strFldNamesccn.Remove(strFldNamesccn.Length - strFldName.Length - 1);
                }              
                // Each record yields insert into T (a,b) values (x,y); appended straight after the
                // previous statement. The trailing comma of each list is cut first.
                strSql.Append("insert into " + strTableName + " (");
                strSql.Append(strFldNamesccn.Remove(strFldNamesccn.Length - 1, 1));
                strSql.Append(") values (");
                strSql.Append(strBuqian.Remove(strBuqian.Length - 1, 1));
                strSql.Append(");");

                ((_Recordset)rectemp).MoveNext();
                // The counter, not EOF, ends the loop, so RecordCount statements are produced.
                rstReckord++;
            }
            return strSql.ToString();
        }
        /// <summary>
        /// 生成Update语句
        /// </summary>
        /// <param name="strTableName">物理数据库表名</param>
        /// <returns>Update语句</returns>
        public static string GetUpdateString(ADODB.Recordset rectemp,string strTableName,string keyName, string cnStr)
        {
            // Overload that treats the key as numeric, so keyIsString is false.
            return GetUpdateString(rectemp, strTableName, keyName, false, cnStr);
            
        }
        /// <summary>
        /// 生成Update语句
        /// </summary>
        /// <param name="strTableName">数据库表名</param>
        /// <param name="keyName">主键字段名</param>
        /// <returns>Update语句</returns>
        public static string GetUpdateString(ADODB.Recordset rectemp,string strTableName, string keyName, bool keyIsString, string cnStr)
        {
            if (strTableName == "" || cnStr == "") return ("");

            System.Text.StringBuilder strUpadteSql = new System.Text.StringBuilder();
            string strKeyValue = "";
            string strValue = "";
            string strFldName = "";
            List<string> strcndt = new List<string>();
            // Same column lookup as GetInsertString; only names found here can appear in a set
            // clause.
            SqlDataReader dr = SqlDB.ExecuteReader(cnStr, "select name from syscolumns where id = object_id('" + strTableName.Replace("'", "''") + "')");
            while (dr.Read())
            {
                strcndt.Add(dr["name"].ToString().ToLower());
            }
            dr.Close();
            int rstReckord = 0;
            // The key check runs per record. One record with a null or empty key makes the whole
            // call return an empty string, discarding statements already built for earlier
            // records.
            while (rstReckord < ((_Recordset)rectemp).RecordCount)
            {
                if (((_Recordset)rectemp).Fields[keyName] == null ||
                         ((_Recordset)rectemp).Fields[keyName].Value == null ||
                         ((_Recordset)rectemp).Fields[keyName].Value.ToString() == "")//若没有设置主键值
                {
                    return "";
                }
                else//否则使用主键设置的值
                {
                    // A string key is quoted as N'' with quotes doubled. Otherwise the key is
                    // converted to decimal and printed in invariant culture, so 1001 prints as
                    // 1001 under any thread culture, and a non-numeric value makes
                    // Convert.ToDecimal throw.
                    if (keyIsString) strKeyValue = "N'" + ((_Recordset)rectemp).Fields[keyName].Value.ToString().Replace("'", "''") + "'";
                    else
                        strKeyValue = Convert.ToDecimal(((_Recordset)rectemp).Fields[keyName].Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                strUpadteSql.Append("update " + strTableName + " set ");
                // The key field is not excluded here, so when it is a table column it also appears
                // in the set list, assigned its own value.
                for (int i = 0; i < ((_Recordset)rectemp).Fields.Count; i++)
                {
                    strFldName = ((_Recordset)rectemp).Fields[i].Name;

                    if (!strcndt.Contains(strFldName.ToLower())) continue;
                    if (strFldName.ToLower() == "utfs" ||
                                strFldName.ToLower() == "pubufts" ||
                                strFldName.ToLower() == "ufts" ||
                                strFldName.ToLower() == "oid" ||
                                strFldName.ToLower() == "divid" ||
                                strFldName.ToLower() == "autoid")
                    {
                        continue;
                    }
                    // lenBefore and lenAfterName let the assignment be undone when the type case
                    // below appends nothing.
                    int lenBefore = strUpadteSql.Length;
                    strUpadteSql.Append(strFldName + " = ");
                    int lenAfterName = strUpadteSql.Length;
                    switch (((_Recordset)rectemp).Fields[i].Type)
                    {
                        // Same literal rendering as GetInsertString, appended directly into the
                        // set list.
                        case DataTypeEnum.adChar:
                        case DataTypeEnum.adLongVarChar:
                        case DataTypeEnum.adVarChar:
                        case DataTypeEnum.adVarWChar:
                        case DataTypeEnum.adWChar:
                        case DataTypeEnum.adLongVarWChar:
                            {
                                strValue = ((_Recordset)rectemp).Fields[i].Value.ToString().Replace("'", "''");
                                strUpadteSql.Append("N'" + strValue + "',");
                                break;
                            }
                        case DataTypeEnum.adDecimal:
                        case DataTypeEnum.adDouble:
                        case DataTypeEnum.adNumeric:
                        case DataTypeEnum.adUnsignedTinyInt:
                        case DataTypeEnum.adCurrency:
                            {
                                if (((_Recordset)rectemp).Fields[i].Value.ToString() == "") strValue = "0";
                                else strValue = Convert.ToDouble(((_Recordset)rectemp).Fields[i].Value).ToString(); 
                                strUpadteSql.Append(strValue + ",");
                                break;
                            }
                        case DataTypeEnum.adDate:
                        case DataTypeEnum.adDBTimeStamp:
                        case DataTypeEnum.adDBTime:
                            {
                                strValue = ((_Recordset)rectemp).Fields[i].Value.ToString().Replace("T", " ");
                                strUpadteSql.Append(strValue == "" ? "Null," : "'" + Convert.ToDateTime(strValue).ToString("yyyy-MM-dd HH:mm:ss") + "',");
                                break;
                            }
                        case DataTypeEnum.adSmallInt:
                        case DataTypeEnum.adInteger:
                        case DataTypeEnum.adSingle:
                        case DataTypeEnum.adTinyInt:
                            {
                                if (((_Recordset)rectemp).Fields[i].Value.ToString() == "") strValue = "0";
                                else strValue = ((_Recordset)rectemp).Fields[i].Type == DataTypeEnum.adSingle ? Convert.ToDouble(((_Recordset)rectemp).Fields[i].Value).ToString() : Convert.ToInt32(((_Recordset)rectemp).Fields[i].Value).ToString(); 
                                strUpadteSql.Append(strValue + ",");
                                break;
                            }
                        case DataTypeEnum.adBoolean:
                            {
                                if (((_Recordset)rectemp).Fields[i].Value.ToString() == "") strValue = "0";
                                else strValue = Convert.ToBoolean(((_Recordset)rectemp).Fields[i].Value) == true ? "1" : "0"; 
                                strUpadteSql.Append(strValue + ",");
                                break;
                            }

                        case DataTypeEnum.adBSTR:
                            {
                                break;
                            }
                        case DataTypeEnum.adError:
                            {
                                break;
                            }
                        case DataTypeEnum.adIDispatch:
                            {
                                break;
                            }
                        case DataTypeEnum.adIUnknown:
                            {
                                break;
                            }
                        case DataTypeEnum.adDBDate:
                            {
                                break;
                            }
                        case DataTypeEnum.adUserDefined:
                            {
                                break;
                            }
                        case DataTypeEnum.adVariant:
                            {
                                break;
                            }
                    }
                    // Truncating to lenBefore removes the dangling "name = " text, so an adDBDate
                    // field, for example, leaves no trace in the set list.
                    if (strUpadteSql.Length == lenAfterName) strUpadteSql.Length = lenBefore;
                }
                // Drops the comma after the last assignment, giving for example update T set a =
                // 1,b = N'x' where id = 5; once the where clause is added.
                strUpadteSql = strUpadteSql.Remove(strUpadteSql.Length - 1, 1);
                strUpadteSql.Append(" where "+keyName+" = " + strKeyValue + ";");

                ((_Recordset)rectemp).MoveNext();
                rstReckord++;
            }
            return strUpadteSql.ToString();
        }
    }
}
