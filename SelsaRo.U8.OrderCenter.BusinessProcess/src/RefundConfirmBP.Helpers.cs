/*
 * Helpers for the refund confirmation process, each used on its own: one turns an inventory and
 * customer pair into a yes or no quality-check answer, one copies an ADODB recordset into a
 * DataTable, and one makes sure a requirement class code exists, creating it through the U8 common
 * archive component if it does not. The only shared piece is EscapeSqlLiteral, which the
 * requirement class lookup uses to quote values in its SQL text. None of the helpers keeps state
 * between calls; the login object is passed in by the caller each time.
 */
namespace SelsaRo.U8.OrderCenter.BusinessProcess{
    using System.Linq;
    using ADODB;
    using System;
    using U8SrvTrans;
    using SelsaRo.U8.EB.BusinessDB;
    using System.Data;

    /// <summary>
    /// 退单确认
    /// </summary>
    public partial class RefundConfirmBP
    {

        /// <summary>
        /// Returns the Chinese word for yes ("是") or no ("否") as a string. Because the answer is a
        /// display string, callers compare text rather than a bool.
        /// </summary>
        private string bInvNeedQMCheck(U8Login.clsLogin login, string cinvcode, string ccuscode)
        {
            string answer = "否";
            bool needsCheck = false;
            // The external quality check is asked only when the account option bFHQACheck is on.
            // With the option off, the result is always no, whatever the inventory or customer.
            if (EBPubClass.getSAAccInfomation("bFHQACheck") == true)
            {
                Interop.UFArcCO.clsIsCheckClass checkClass = new Interop.UFArcCO.clsIsCheckClass();
                // The ref parameters of IsCheck need variables, so the arguments are copied into
                // locals. Any value IsCheck writes back stays in these locals and does not reach
                // the caller. The check type is passed as its default value.
                string invCode = cinvcode;
                string cusCode = ccuscode;
                Interop.UFArcCO.QMCheckType checkType = default(Interop.UFArcCO.QMCheckType);
                U8Login.clsLogin loginRef = login;
                needsCheck = checkClass.IsCheck(ref invCode, ref cusCode, ref checkType, ref loginRef);
            }
            if (needsCheck)
            {
                return "是";
            }
            return answer;
        }

        /// <summary>
        /// Builds one column per field, then one row per record. A recordset that is empty (BOF or
        /// EOF on entry) yields a table with no columns and no rows.
        /// </summary>
        private DataTable ConvertRecordsetToDataTable(Recordset recordSet)
        {
            DataTable table = new DataTable();
            if ((!recordSet.BOF) && (!recordSet.EOF))
            {
                string fieldName = string.Empty;
                Field field;
                Type columnType = null;
                // The cursor moves to the first record and stays there while the columns are
                // defined; only field metadata is read in this loop.
                recordSet.MoveFirst();
                object value;
                for (int i = 0; i < recordSet.Fields.Count; i++)
                {
                    field = recordSet.Fields[i];
                    fieldName = field.Name;
                    switch (field.Type)
                    {
                        // Field types with no .NET counterpart here (array, chapter, variant,
                        // IDispatch and similar) stop the whole conversion with an "unknown type"
                        // exception.
                        case DataTypeEnum.adArray:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBSTR:
                            columnType = typeof(string);
                            break;
                        case DataTypeEnum.adBigInt:
                            columnType = typeof(long);
                            break;
                        case DataTypeEnum.adBinary:
                            columnType = typeof(byte[]);
                            break;
                        case DataTypeEnum.adBoolean:
                            // Boolean fields become int columns, so a true value is stored as its
                            // integer form rather than as bool. Code reading this column must
                            // expect numbers.
                            columnType = typeof(int);
                            break;
                        case DataTypeEnum.adChapter:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adChar:
                            columnType = typeof(string);
                            break;
                        case DataTypeEnum.adCurrency:
                            columnType = typeof(decimal);
                            break;
                        case DataTypeEnum.adDBDate:
                            columnType = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDBTime:
                            columnType = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDBTimeStamp:
                            columnType = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDate:
                            columnType = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDecimal:
                            columnType = typeof(decimal);
                            break;
                        case DataTypeEnum.adDouble:
                            columnType = typeof(double);
                            break;
                        case DataTypeEnum.adEmpty:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adError:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adFileTime:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adGUID:
                            columnType = typeof(Guid);
                            break;
                        case DataTypeEnum.adIDispatch:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adIUnknown:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adInteger:
                            columnType = typeof(int);
                            break;
                        case DataTypeEnum.adLongVarBinary:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adLongVarChar:
                            columnType = typeof(string);
                            break;
                        case DataTypeEnum.adLongVarWChar:
                            columnType = typeof(string);
                            break;
                        case DataTypeEnum.adNumeric:
                            columnType = typeof(decimal);
                            break;
                        case DataTypeEnum.adPropVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adSingle:
                            columnType = typeof(float);
                            break;
                        case DataTypeEnum.adSmallInt:
                            columnType = typeof(short);
                            break;
                        case DataTypeEnum.adTinyInt:
                            columnType = typeof(sbyte);
                            break;
                        case DataTypeEnum.adUnsignedBigInt:
                            columnType = typeof(ulong);
                            break;
                        case DataTypeEnum.adUnsignedInt:
                            columnType = typeof(uint);
                            break;
                        case DataTypeEnum.adUnsignedSmallInt:
                            columnType = typeof(ushort);
                            break;
                        case DataTypeEnum.adUnsignedTinyInt:
                            columnType = typeof(byte);
                            break;
                        case DataTypeEnum.adUserDefined:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adVarBinary:
                            columnType = typeof(byte[]);
                            break;
                        case DataTypeEnum.adVarChar:
                            columnType = typeof(string);
                            break;
                        case DataTypeEnum.adVarNumeric:
                            // Variable numeric fields are typed as long here, while fixed numeric
                            // and decimal fields map to decimal.
                            columnType = typeof(long);
                            break;
                        case DataTypeEnum.adVarWChar:
                            columnType = typeof(string);
                            break;
                        case DataTypeEnum.adVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adWChar:
                            columnType = typeof(string);
                            break;
                        default:
                            break;
                    }
                    value = field.Value;
                    DataColumn column = new DataColumn(fieldName, columnType);
                    table.Columns.Add(column);
                }
                // The cursor is rewound so that the row loop starts from the first record. When
                // the method returns, the recordset is left at EOF, so the caller's position is
                // not restored.
                recordSet.MoveFirst();
                DataRow row = null;
                while (!recordSet.EOF)
                {
                    row = table.NewRow();
                    for (int i = 0; i < recordSet.Fields.Count; i++)
                    {
                        value = recordSet.Fields[i].Value;
                        // Values are matched to columns by field name. Database NULLs arrive as
                        // DBNull and are stored unchanged.
                        row[recordSet.Fields[i].Name] = value;
                    }
                    table.Rows.Add(row);
                    recordSet.MoveNext();
                }
            }
            return table;
        }

        /// <summary>
        /// Returns an empty string when the code already exists or was added, and an error message
        /// otherwise. Exceptions are also turned into their message, so callers must test for a
        /// non-empty result instead of catching.
        /// </summary>
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, U8Login.clsLogin login)
        {
            // 方法说明： 校验需求分类号是否存在，不存在则新增
            try
            {
                // A code counts as existing only if it is not stopped by sDate. A NULL stop date
                // is read as 9999-12-31, so a class with no stop date always matches. A class
                // stopped on or before sDate is treated as missing and the method tries to add it
                // again.
                string strSQL = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + EscapeSqlLiteral(keyCode) + "' and isnull(dstopdate,'9999-12-31') > '" + EscapeSqlLiteral(sDate) + "'";
                object save = SqlDB.ExecuteScalar(strSQL);
                if (save != null && save != DBNull.Value) return "";
                IClsCommon aaRequClass = new IClsCommonClass();
                string saveString = "", strTableNames = "", strError = "";
                object loginObject = login;
                if (!aaRequClass.InitNew(ref loginObject))
                {
                    return "初始化需求分类号保存失败！";
                }
                else
                {
                    // Code and name are XML-escaped, so characters such as & or < in a name do not
                    // break the record. The stop date is sent empty, which means the new class is
                    // never stopped.
                    saveString = "<aa_requirementclass><crclasscode>" + System.Security.SecurityElement.Escape(keyCode) + "</crclasscode><crclassname>" + System.Security.SecurityElement.Escape(keyName) + "</crclassname><dstopdate></dstopdate></aa_requirementclass>";
                    strTableNames = "aa_requirementclass";
                    // strError is passed by reference so that Add can fill it with the failure
                    // reason returned in the message.
                    if (!aaRequClass.Add(ref saveString, ref strTableNames, ref strError))
                    {
                        return ("需求分类号增加失败，错误原因:" + strError);
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// A'B becomes A''B. A null input returns null, which string concatenation then treats as
        /// empty.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
