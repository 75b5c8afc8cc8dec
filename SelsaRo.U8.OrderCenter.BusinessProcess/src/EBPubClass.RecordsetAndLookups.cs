/*
 * Turns ADO Recordset rows into ADO.NET DataTables, runs single-value lookups against U8 tables
 * (AccInformation, Inventory, aa_enum, EB_Switch_MutiStatusMap), builds tempdb table names and
 * drops those tables, and narrows lists of EB_Trade autoIDs by shipping mode or by whether a sales
 * order is linked. The three ConvertRecordsetToDataTable overloads share one pattern: a first pass
 * over the fields maps each ADO DataTypeEnum to a CLR column type, then a second pass copies every
 * record into a new DataRow. The SQL helpers build their statements by concatenation, doubling
 * single quotes in literals, and run them through SqlDB. When a connection or transaction is
 * passed they use it, otherwise they use SqlDB's parameterless overloads. No state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using U8Login;
using ADODB;
using SelsaRo.U8.EB.BusinessDB;
using System.Data;
using System.Runtime.InteropServices;
using System.Transactions;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    public static partial class EBPubClass
    {
        /// <summary>
        /// 列表转换
        /// </summary>
        /// <param name="recordSet"></param>
        /// <returns></returns>
        private static DataTable ConvertRecordsetToDataTable(Recordset recordSet)
        {
            // The table is created before the emptiness check, so a recordset with no rows yields
            // an empty DataTable with no columns at all.
            DataTable t = new DataTable();
            // BOF and EOF are both true only when the recordset has no records; any row at all
            // lets the conversion proceed.
            if (!recordSet.BOF && !recordSet.EOF)
            {
                DataColumn c;
                DataRow r = null;
                string n = string.Empty;
                Field f;
                Type vType = null;
                // Positions the cursor on the first record so the field pass reads from a valid
                // row, whatever position the caller left the recordset in.
                recordSet.MoveFirst();
                // 字段生成
                object v;
                // One DataColumn per recordset field, in field order and named exactly as the
                // field; two fields with the same name make Columns.Add throw
                // DuplicateNameException.
                for (int i = 0; i < recordSet.Fields.Count; i++)
                {
                    f = recordSet.Fields[i];

                    n = f.Name;

                    // Maps the ADO field type to the CLR column type; each listed type with no
                    // mapping throws an Exception with the message "未知类型", which aborts the whole
                    // conversion and leaves the caller without a table.
                    switch (f.Type)
                    {
                        case DataTypeEnum.adArray:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBSTR:
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adChapter:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adEmpty: // 未知类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBinary: // 二进制类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVarBinary: // 二进制类型
                            vType = typeof(System.Byte[]);
                            break;
                        case DataTypeEnum.adBoolean: // 逻辑类型
                            vType = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adNumeric: // 数值（十进制）类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDate: // 日期类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBDate: // 日期类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTime: // 时间类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTimeStamp: // 时间戳类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDecimal: // 小数类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adCurrency: // 货币类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDouble: // 双精度浮点类型
                            vType = typeof(System.Double);
                            break;
                        case DataTypeEnum.adError: // 错误状态码类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adFileTime: // 文件时间戳类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adGUID: // 全局唯一标识类型
                            vType = typeof(System.Guid);
                            break;
                        case DataTypeEnum.adIDispatch: // COM/OLE对象类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adIUnknown:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adInteger://long 32 int 
                            vType = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adLongVarBinary: // 长二进制类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adLongVarChar: // 长字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adLongVarWChar: // 长字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVarNumeric: // 数值类型
                            vType = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adPropVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adSingle: // 浮点类型
                            vType = typeof(System.Single);
                            break;
                        case DataTypeEnum.adSmallInt://Int short
                            vType = typeof(System.Int16);
                            break;
                        case DataTypeEnum.adTinyInt: // 整数类型
                            vType = typeof(System.SByte);
                            break;
                        case DataTypeEnum.adUnsignedBigInt: // 整数类型
                            vType = typeof(System.UInt64);
                            break;
                        case DataTypeEnum.adUnsignedInt:
                            vType = typeof(System.UInt32); //uint32
                            break;
                        case DataTypeEnum.adUnsignedSmallInt: // 整数类型
                            vType = typeof(System.UInt16);
                            break;
                        case DataTypeEnum.adUnsignedTinyInt: // 整数类型
                            vType = typeof(System.Byte);
                            break;
                        case DataTypeEnum.adUserDefined:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adVarChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adBigInt: // 整数类型
                            vType = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adVarWChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVariant: // 变体类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adWChar: // 字符串类型
                            vType = typeof(string);
                            break;
                    }

                    v = f.Value;
                    // The column takes the CLR type chosen by the switch above, so DataRow
                    // assignments later are converted to that type or fail.
                    c = new DataColumn(n, vType);
                    t.Columns.Add(c);

                }

                // Rewinds once more so the copy loop starts at record one; the loop below relies
                // on MoveNext reaching EOF to end.
                recordSet.MoveFirst();
                while (!recordSet.EOF)
                {
                    // Each record becomes one new DataRow, filled by matching the field name to
                    // the column of the same name created above.
                    r = t.NewRow();
                    for (int i = 0; i < recordSet.Fields.Count; i++)
                    {
                        // The name test lowercases first, so "opseq", "OpSeq" and "OPSEQ" all
                        // match; for such a field the database value is ignored and the string "0"
                        // is written instead.
                        if (recordSet.Fields[i].Name.ToLower() == "opseq")
                        {
                            v = "0";
                            r[recordSet.Fields[i].Name] = v;
                        }
                        else
                        {
                            // A SQL NULL comes through as DBNull.Value, which a DataColumn accepts
                            // by default, so null fields stay null in the row.
                            v = recordSet.Fields[i].Value;
                            r[recordSet.Fields[i].Name] = v;
                        }

 
                    }

                    // The row is added before MoveNext; after the loop the recordset sits at EOF,
                    // so a caller that wants to read it again must call MoveFirst.
                    t.Rows.Add(r);
                    recordSet.MoveNext();
                }
            }

            // Columns and rows are built in one call, so the returned table mirrors the recordset
            // except for forced opseq values.
            return t;
        }
        /// <summary>
        /// 列表转换带bomID
        /// </summary>
        /// <param name="recordSet"></param>
        /// <returns></returns>
        private static void ConvertRecordsetToDataTable(Recordset recordSet,DataTable t, int bomId)
        {
            if (t == null) t = new DataTable();
            //新表的事先加入bomID列，然后所有的列表的新记录均要加入bomid值
            if (!recordSet.BOF && !recordSet.EOF)
            {
                DataColumn c;
                DataRow r = null;
                string n = string.Empty;
                Field f;
                Type vType = null;
                recordSet.MoveFirst();
                // BomId is added only once and only when this recordset has rows; repeated calls
                // into the same table reuse the existing Int32 column.
                if(!t.Columns.Contains("BomId"))
                {
                    c = new DataColumn("BomId", typeof(System.Int32));
              
                    t.Columns.Add(c);
                }
                

                // 字段生成
                object v;
                // Same field-to-column pass as the single-argument overload, except that a field
                // name already present in the table is skipped below.
                for (int i = 0; i < recordSet.Fields.Count; i++)
                {
                    f = recordSet.Fields[i];

                    n = f.Name;

                    // Same ADO-to-CLR mapping as the first overload; the listed unmapped types
                    // throw "未知类型" and stop the append midway, leaving any rows already added in
                    // the table.
                    switch (f.Type)
                    {
                        case DataTypeEnum.adArray:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBSTR:
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adChapter:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adEmpty: // 未知类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBinary: // 二进制类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVarBinary: // 二进制类型
                            vType = typeof(System.Byte[]);
                            break;
                        case DataTypeEnum.adBoolean: // 逻辑类型
                            vType = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adNumeric: // 数值（十进制）类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDate: // 日期类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBDate: // 日期类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTime: // 时间类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTimeStamp: // 时间戳类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDecimal: // 小数类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adCurrency: // 货币类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDouble: // 双精度浮点类型
                            vType = typeof(System.Double);
                            break;
                        case DataTypeEnum.adError: // 错误状态码类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adFileTime: // 文件时间戳类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adGUID: // 全局唯一标识类型
                            vType = typeof(System.Guid);
                            break;
                        case DataTypeEnum.adIDispatch: // COM/OLE对象类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adIUnknown:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adInteger://long 32 int 
                            vType = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adLongVarBinary: // 长二进制类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adLongVarChar: // 长字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adLongVarWChar: // 长字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVarNumeric: // 数值类型
                            vType = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adPropVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adSingle: // 浮点类型
                            vType = typeof(System.Single);
                            break;
                        case DataTypeEnum.adSmallInt://Int short
                            vType = typeof(System.Int16);
                            break;
                        case DataTypeEnum.adTinyInt: // 整数类型
                            vType = typeof(System.SByte);
                            break;
                        case DataTypeEnum.adUnsignedBigInt: // 整数类型
                            vType = typeof(System.UInt64);
                            break;
                        case DataTypeEnum.adUnsignedInt:
                            vType = typeof(System.UInt32); //uint32
                            break;
                        case DataTypeEnum.adUnsignedSmallInt: // 整数类型
                            vType = typeof(System.UInt16);
                            break;
                        case DataTypeEnum.adUnsignedTinyInt: // 整数类型
                            vType = typeof(System.Byte);
                            break;
                        case DataTypeEnum.adUserDefined:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adVarChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adBigInt: // 整数类型
                            vType = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adVarWChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVariant: // 变体类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adWChar: // 字符串类型
                            vType = typeof(string);
                            break;
                    }

                    v = f.Value;
                    // An existing column keeps the type given by whichever recordset created it,
                    // so a later recordset's values are converted into that earlier type; columns
                    // missing from a later recordset stay DBNull in its rows.
                    if(!t.Columns.Contains(n))
                    {
                        c = new DataColumn(n, vType);
                        t.Columns.Add(c);
                    }

                }

                // Rewinds before copying so every record from the first one is appended, after any
                // rows earlier calls already placed in the table.
                recordSet.MoveFirst();
                while (!recordSet.EOF)
                {
                    r = t.NewRow();
                    // Every appended row is stamped with the caller's bomId; appending a two-row
                    // recordset with bomId 5 and then a one-row recordset with bomId 7 gives three
                    // rows tagged 5, 5, 7.
                    r["BomId"] = bomId;
                    for (int i = 0; i < recordSet.Fields.Count; i++)
                    {
                        // Any field named opseq, in any letter case, gets the string "0" rather
                        // than its database value, as in the other overloads.
                        if (recordSet.Fields[i].Name.ToLower() == "opseq")
                        {
                            v = "0";
                            r[recordSet.Fields[i].Name] = v;
                        }
                        else
                        {
                            v = recordSet.Fields[i].Value;
                            r[recordSet.Fields[i].Name] = v;
                        }


                    }

                    // Rows are appended, never replaced, so calling this repeatedly on one table
                    // accumulates records from several recordsets.
                    t.Rows.Add(r);
                    recordSet.MoveNext();
                }
            }
        }
        /// <summary>
        /// Appends the recordset's rows to an existing table, adding only the columns it lacks; it
        /// behaves like the bomId overload without the BomId column or stamp.
        /// </summary>
        private static void ConvertRecordsetToDataTable(Recordset recordSet, DataTable t)
        {
            if (t == null) t = new DataTable();
            if (!recordSet.BOF && !recordSet.EOF)
            {
                DataColumn c;
                DataRow r = null;
                string n = string.Empty;
                Field f;
                Type vType = null;
                recordSet.MoveFirst();


                // 字段生成
                object v;
                for (int i = 0; i < recordSet.Fields.Count; i++)
                {
                    f = recordSet.Fields[i];

                    n = f.Name;

                    // Same ADO-to-CLR type mapping and same "未知类型" exceptions as the overloads
                    // above.
                    switch (f.Type)
                    {
                        case DataTypeEnum.adArray:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBSTR:
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adChapter:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adEmpty: // 未知类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBinary: // 二进制类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVarBinary: // 二进制类型
                            vType = typeof(System.Byte[]);
                            break;
                        case DataTypeEnum.adBoolean: // 逻辑类型
                            vType = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adNumeric: // 数值（十进制）类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDate: // 日期类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBDate: // 日期类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTime: // 时间类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDBTimeStamp: // 时间戳类型
                            vType = typeof(System.DateTime);
                            break;
                        case DataTypeEnum.adDecimal: // 小数类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adCurrency: // 货币类型
                            vType = typeof(System.Decimal);
                            break;
                        case DataTypeEnum.adDouble: // 双精度浮点类型
                            vType = typeof(System.Double);
                            break;
                        case DataTypeEnum.adError: // 错误状态码类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adFileTime: // 文件时间戳类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adGUID: // 全局唯一标识类型
                            vType = typeof(System.Guid);
                            break;
                        case DataTypeEnum.adIDispatch: // COM/OLE对象类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adIUnknown:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adInteger://long 32 int 
                            vType = typeof(System.Int32);
                            break;
                        case DataTypeEnum.adLongVarBinary: // 长二进制类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adLongVarChar: // 长字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adLongVarWChar: // 长字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVarNumeric: // 数值类型
                            vType = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adPropVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adSingle: // 浮点类型
                            vType = typeof(System.Single);
                            break;
                        case DataTypeEnum.adSmallInt://Int short
                            vType = typeof(System.Int16);
                            break;
                        case DataTypeEnum.adTinyInt: // 整数类型
                            vType = typeof(System.SByte);
                            break;
                        case DataTypeEnum.adUnsignedBigInt: // 整数类型
                            vType = typeof(System.UInt64);
                            break;
                        case DataTypeEnum.adUnsignedInt:
                            vType = typeof(System.UInt32); //uint32
                            break;
                        case DataTypeEnum.adUnsignedSmallInt: // 整数类型
                            vType = typeof(System.UInt16);
                            break;
                        case DataTypeEnum.adUnsignedTinyInt: // 整数类型
                            vType = typeof(System.Byte);
                            break;
                        case DataTypeEnum.adUserDefined:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adVarChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adBigInt: // 整数类型
                            vType = typeof(System.Int64);
                            break;
                        case DataTypeEnum.adVarWChar: // 字符串类型
                            vType = typeof(string);
                            break;
                        case DataTypeEnum.adVariant: // 变体类型
                            throw new Exception("未知类型");
                        case DataTypeEnum.adWChar: // 字符串类型
                            vType = typeof(string);
                            break;
                    }

                    v = f.Value;
                    // A column already in the table is reused by name, so its type and position
                    // come from whatever first defined it.
                    if (!t.Columns.Contains(n))
                    {
                        c = new DataColumn(n, vType);

                        t.Columns.Add(c);
                    }

                }

                recordSet.MoveFirst();
                while (!recordSet.EOF)
                {
                    r = t.NewRow();
                    for (int i = 0; i < recordSet.Fields.Count; i++)
                    {
                        // The opseq override applies here too, case-insensitively, writing the
                        // string "0" for that field in every row.
                        if (recordSet.Fields[i].Name.ToLower() == "opseq")
                        {
                            v = "0";
                            r[recordSet.Fields[i].Name] = v;
                        }
                        else
                        {
                            v = recordSet.Fields[i].Value;
                            r[recordSet.Fields[i].Name] = v;
                        }


                    }

                    // Adds the row and advances; when the loop ends the recordset is at EOF.
                    t.Rows.Add(r);
                    recordSet.MoveNext();
                }
            }
        }
        /// <summary>
        /// 根据系统id得到账户信息
        /// </summary>
        /// <param name="accName"></param>
        /// <param name="sysId"></param>
        /// <returns></returns>
        public static string GetAccInfoStrBySysID(String accName, string sysId, SqlConnection sqlconn = null)
        {
            // Both literals have single quotes doubled, and a null sysId or accName is treated as
            // an empty string, so the WHERE clause always compares two N'' literals.
            String strSql = "select cValue from AccInformation where cSysID = N'" + (sysId ?? "").Replace("'", "''") + "' and cName = N'" + (accName ?? "").Replace("'", "''") + "'";
            object acc;
            // A supplied connection is used for the lookup; without one SqlDB's default connection
            // is used.
            if(sqlconn!=null)
                acc = SqlDB.ExecuteScalar(sqlconn,strSql);
            else
                acc = SqlDB.ExecuteScalar(strSql);
            // When the scalar call returns null the caller gets an empty string; otherwise the
            // value's ToString result is returned.
            if (acc == null)
            {
                return "";
            }
            else
            {
                return acc.ToString();
            }
        }
        /// <summary>
        /// 根据商品id获得自定义项
        /// </summary>
        /// <param name="cinvCode"></param>
        /// <param name="cfldName"></param>
        /// <returns></returns>
        public static string GetInvValue(string cinvCode, string cfldName, SqlConnection sqlconn = null)
        {
            // The column name is wrapped in square brackets with any ']' doubled, and the code
            // literal has single quotes doubled; for example cfldName "cInvDefine1" and cinvCode
            // "A'1" give select [cInvDefine1] from inventory where cinvcode='A''1'.
            String strSql = "select [" + (cfldName ?? "").Replace("]", "]]") + "] from inventory where cinvcode='" + (cinvCode ?? "").Replace("'", "''") + "'";
            object val;
            // Uses the caller's connection when given, otherwise SqlDB's default one.
            if(sqlconn!=null)
                val = SqlDB.ExecuteScalar(sqlconn, strSql);
            else
                val = SqlDB.ExecuteScalar(strSql);
            // A null result becomes an empty string, so the method returns a string in every case
            // where the query itself succeeds.
            val = val == null ? "" : val.ToString();
            return val.ToString();
        }

        /// <summary>
        /// 根据序号得到单号
        /// </summary>
        /// <param name="oldCode"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        private static string GetSplitNo(string oldCode, int sn)
        {
            // A zero or negative offset returns the code unchanged, with no parsing.
            if (sn <= 0)
                return oldCode;
            
            // Splits at the last underscore only, so "A_B_3" keeps "A_B" as its prefix; a code
            // with no underscore gives index -1, the whole code is parsed as the number, and
            // Substring(0, -1) then throws ArgumentOutOfRangeException.
            int index = oldCode.LastIndexOf("_");
            string number = oldCode.Substring(index + 1);
            // The suffix must parse as an Int32 or FormatException is thrown; the result is not
            // padded, so "SO_007" with sn 1 becomes "SO_8", and "SO001_3" with sn 2 becomes
            // "SO001_5".
            string newNumber= (Int32.Parse(number) + sn).ToString();
            return oldCode.Substring(0, index) + "_" + newNumber;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="oLogin"></param>
        /// <returns></returns>
        public static string CreateTempTableName(clsLogin oLogin)
        {
            Random r = new Random();
            // The name is tempdb..[tmpEBAutoSaleOut_<TaskId>_<cUserId><random>], with the random
            // number appended straight after the user id without a separator, all inside one
            // bracketed identifier.
            return "tempdb..[tmpEBAutoSaleOut_" + oLogin.TaskId + "_" + oLogin.cUserId + r.Next() + "]";
        }

        /// <summary>
        /// 随机长度的临时表名
        /// </summary>
        /// <param name="prexi"></param>
        /// <param name="login"></param>
        /// <returns></returns>
        public static string CreateRanTableName(string prexi, LoginInfo login)
        {
            // A GUID without dashes is 32 hex characters; the first 20 are appended after "tmpEB"
            // and the prefix, and the whole name is bracketed in tempdb.
            string temp = "tempdb..[tmpEB" + prexi + System.Guid.NewGuid().ToString().Replace("-", "").Substring(0, 20) + "]";
            return temp;
        }

        /// <summary>
        /// 创建临时表全名
        /// </summary>
        /// <param name="prexi"></param>
        /// <param name="login"></param>
        /// <returns></returns>
        public static string CreateWellTableName(string prexi, LoginInfo login)
        {
            Random r = new Random();
            // The '#' prefix gives a session-local temporary table name built from the task id,
            // user id and a random number; the ?? applies to the finished concatenation, which is
            // never null.
            return "tempdb..#tmpEB" + prexi + login.Context.TaskID + "_" + login.UserInfo.UserId + r.Next() ?? "";
        }

        /// <summary>
        /// 删除指定临时表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="sqlTrans"></param>
        /// <param name="sqlconn"></param>
        public static void DropTable(string tableName, SqlTransaction sqlTrans = null, SqlConnection sqlconn = null)
        {
            try
            {
                // An empty name does nothing; a null name throws inside the try and is swallowed
                // by the catch below, so the method never throws to its caller.
                if (tableName.Length > 0)
                {
                    // The drop runs only if object_id finds the name in tempdb..sysobjects; with a
                    // transaction it runs inside that transaction on the given connection.
                    if(sqlTrans!=null)
                        SqlDB.ExecuteNonQuery(sqlTrans, sqlconn, "if exists(select * from tempdb..sysobjects where id=object_id('" + tableName.Replace("'", "''") + "')) drop table " + tableName);
                    else
                    {
                        // Without a transaction, a supplied connection is used, otherwise SqlDB's
                        // default connection.
                        if (sqlconn != null)
                            SqlDB.ExecuteNonQuery(sqlconn, "if exists(select * from tempdb..sysobjects where id=object_id('" + tableName.Replace("'", "''") + "')) drop table " + tableName);
                        else
                            SqlDB.ExecuteNonQuery("if exists(select * from tempdb..sysobjects where id=object_id('" + tableName.Replace("'", "''") + "')) drop table " + tableName);
                    }
                   
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// ADO variant of DropTable: runs the same existence check and drop on the given ADODB
        /// Connection, and likewise ignores any failure.
        /// </summary>
        public static void DropTable(string tableName,Connection conn)
        {
            try
            {
                if (tableName.Length > 0)
                {
                    object recordsAffected;
                    // The recordsAffected output is required by Connection.Execute but is not read
                    // afterwards.
                    conn.Execute("if exists(select * from tempdb..sysobjects where id=object_id('" + tableName.Replace("'", "''") + "')) drop table " + tableName, out recordsAffected, -1);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// 移除使用配送的订单转商城电子面单
        /// </summary>
        /// <param name="autoIDList"></param>
        /// <returns></returns>
        public static List<string> RemoveEntDeliverOrder(List<string> autoIDList, ref int cannotUnShipCount, ref List<string> cannotUnShipList)
        {
            // Selects trades among the given autoIDs that have at least one order line whose item
            // is not virtual and whose shipping mode is not ECDeliver; these are the trades to
            // take out of the list.
            String strSql = "select autoID,cTradeCode from EB_Trade where cShipMode <> N'ECDeliver' and autoID in (" +
                            "select distinct parentID from EB_Order o inner join EB_Item i on i.OID = o.cItemID where i.bVirtual = 0 and o.ParentID in (" + ToSqlInList(autoIDList) + "))";

            var dt = SqlDB.ExecuteDataSet(strSql);

            // When nothing matches, the count is reset to 0, cannotUnShipList is left as the
            // caller passed it, and the same list instance comes back.
            if (dt.Tables[0] == null || dt.Tables[0].Rows.Count == 0)
            {
                cannotUnShipCount = 0;
                return autoIDList;
            }
            // Holds the caller's list so that it is returned as is if no IDs end up being removed.
            var orginalList = autoIDList;
            //获得剔除ID集合
            var removeID = AsEnumerable(dt.Tables[0]).Select(p => p["autoID"].ToString()).ToList();

            //记录被移除的订单ID
            cannotUnShipList = AsEnumerable(dt.Tables[0]).Select(p => p["cTradeCode"].ToString()).ToList();
            // The count equals the number of trade codes found, one per matched trade row.
            cannotUnShipCount = cannotUnShipList.Count;
            //有需要剔除的执行
            if (removeID != null && removeID.Count > 0)
            {
                // Except works on sets, so besides removing the matched IDs it also collapses
                // duplicates in the remaining list; for example ["1","2","2","3"] minus ["3"]
                // gives ["1","2"].
                var tempList = autoIDList.Except(removeID);
                orginalList = tempList.ToList();
            }
            // Either the caller's original list or a new filtered list is returned, depending on
            // whether any IDs matched.
            return orginalList;
        }
        /// <summary>
        /// 获得枚举信息
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="enumCode"></param>
        /// <returns></returns>
        public static string GetEnumName(string enumType, string enumCode)
        {
            // Uses the zh-CN locale for the enum lookup.
            return GetEnumName(enumType, enumCode, "zh-CN");
        }
        /// <summary>
        /// 获得枚举信息
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="enumCode"></param>
        /// <param name="localID"></param>
        /// <returns></returns>
        public static string GetEnumName(string enumType, string enumCode, string localID)
        {
            // An empty type or code skips the query and returns the code unchanged.
            if (enumType.Length == 0 || enumCode.Length == 0) return enumCode;
            // All three values are embedded as N'' literals with single quotes doubled; a null
            // localID compares against an empty string.
            string sqlStr = "select EnumName from aa_enum where enumtype = N'" + enumType.Replace("'", "''") +
                            "' and enumcode = N'" + enumCode.Replace("'", "''") + "' and localeId = N'" + (localID ?? "").Replace("'", "''") +"'";
            object objValue = SqlDB.ExecuteScalar(sqlStr);
            // When aa_enum has no row for that type, code and locale, the raw code is returned so
            // callers always get something to display.
            if (objValue == null)
                return enumCode;
            return objValue.ToString();
        }
        /// <summary>
        /// 获得未关联订单的电商订单ID
        /// </summary>
        /// <param name="idList"></param>
        /// <param name="cnStr"></param>
        /// <returns></returns>
        public static List<string> GetHasNotSOTradeIDs(List<string> idList,string cnStr,ref List<string> tidList)
        {
            // Starts with an empty list so that a null or empty input returns an empty list
            // without querying.
            List<string> autoIDList = new List<string>();
            if (idList == null || idList.Count == 0) return autoIDList;
            // Keeps only trades whose cSOID finds no SO_SOMain row through the left join, either
            // because cSOID is null or because it points at a missing order; cnStr selects the
            // database.
            var dt = SqlDB.ExecuteDataSet(cnStr,"select autoID,tid from EB_Trade t left join SO_SOMain so on so.ID = t.cSOID where autoID in ("+ToSqlInList(idList)+") and so.ID is null ");
            // tidList is assigned only when rows come back; with no matches the caller's tidList
            // keeps its previous contents.
            if (dt != null && dt.Tables[0].Rows.Count > 0)
            {
                autoIDList = AsEnumerable(dt.Tables[0]).Select(p => p["autoID"].ToString()).ToList();
                // autoIDList and tidList are built from the same rows in the same order, so index
                // i in one matches index i in the other.
                tidList = AsEnumerable(dt.Tables[0]).Select(p => p["tid"].ToString()).ToList();
            }
            return autoIDList;
        }

        private static string ToSqlInList(IEnumerable<string> ids)
        {
            // Each ID becomes an N'' literal with single quotes doubled and null treated as empty;
            // ["a","O'B",null] gives N'a',N'O''B',N'', and an empty input gives an empty string.
            return string.Join(",", ids.Select(id => "N'" + (id ?? "").Replace("'", "''") + "'").ToArray());
        }


        /// <summary>
        /// 获得平台流向发货平台的状态
        /// </summary>
        /// <param name="ebPlat"></param>
        /// <param name="ebStatus"></param>
        /// <returns></returns>
        public static string GetDownStatus(string ebPlat, string ebStatus, SqlConnection sqlconn)
        {
            // Looks up the status that a platform status maps to in EB_Switch_MutiStatusMap; both
            // values are quote-doubled and null is treated as empty.
            String strSql = "select cPlatStatus from EB_Switch_MutiStatusMap where cEBPlat = N'" + (ebPlat ?? "").Replace("'", "''") + "' and cEBStatus = N'" + (ebStatus ?? "").Replace("'", "''") + "'";
            // Unlike the other lookups here there is no fallback to the default connection, so a
            // connection must be passed.
            object acc = SqlDB.ExecuteScalar(sqlconn, strSql);
            // No mapping row yields an empty string; otherwise the mapped value's ToString result
            // is returned.
            if (acc == null)
            {
                return "";
            }
            else
            {
                return acc.ToString();
            }
        }

    }
}
