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
        /// Returns the strings "是" or "否", not a bool. The inspection component is asked only when
        /// the account option bFHQACheck is on; otherwise the answer is always "否".
        /// </summary>
        private string bInvNeedQMCheck(U8Login.clsLogin login, string cinvcode, string ccuscode)
        {
            string text1 = "否";
            bool flag1 = false;
            if (EBPubClass.getSAAccInfomation("bFHQACheck") == true)
            {
                Interop.UFArcCO.clsIsCheckClass checkClass1 = new Interop.UFArcCO.clsIsCheckClass();
                // IsCheck takes every argument by ref, so the inputs are copied into locals and
                // the caller's values are never touched.
                Interop.UFArcCO.clsIsCheck check1 = checkClass1;
                string text2 = cinvcode;
                string text3 = ccuscode;
                // Passes the check type as its default value; the value the component writes back
                // is not used.
                Interop.UFArcCO.QMCheckType type1 = default(Interop.UFArcCO.QMCheckType);
                U8Login.clsLogin login1 = login;
                flag1 = check1.IsCheck(ref text2, ref text3, ref type1, ref login1);
            }
            if (flag1)
            {
                return "是";
            }
            return text1;
        }

        private DataTable ConvertRecordsetToDataTable(Recordset recordSet)
        {
            DataTable table1 = new DataTable();
            // With no rows, the result is a table with no columns at all, not an empty table with
            // the recordset's schema.
            if ((!recordSet.BOF) && (!recordSet.EOF))
            {
                string name1 = string.Empty;
                Field field1;
                Type type1 = null;
                // Columns are built from the field list before any rows are copied, so the row
                // loop can assign each value by field name.
                recordSet.MoveFirst();
                object obj1;
                for (int num1 = 0; num1 < recordSet.Fields.Count; num1++)
                {
                    field1 = recordSet.Fields[num1];
                    name1 = field1.Name;
                    // Types listed with a throw make the whole conversion fail. No row is returned
                    // for such a recordset.
                    switch (field1.Type)
                    {
                        case DataTypeEnum.adArray:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adBSTR:
                            type1 = typeof(string);
                            break;
                        case DataTypeEnum.adBigInt:
                            type1 = typeof(long);
                            break;
                        case DataTypeEnum.adBinary:
                            type1 = typeof(byte[]);
                            break;
                        case DataTypeEnum.adBoolean:
                            type1 = typeof(int);
                            break;
                        case DataTypeEnum.adChapter:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adChar:
                            type1 = typeof(string);
                            break;
                        case DataTypeEnum.adCurrency:
                            type1 = typeof(decimal);
                            break;
                        case DataTypeEnum.adDBDate:
                            type1 = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDBTime:
                            type1 = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDBTimeStamp:
                            type1 = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDate:
                            type1 = typeof(DateTime);
                            break;
                        case DataTypeEnum.adDecimal:
                            type1 = typeof(decimal);
                            break;
                        case DataTypeEnum.adDouble:
                            type1 = typeof(double);
                            break;
                        case DataTypeEnum.adEmpty:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adError:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adFileTime:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adGUID:
                            type1 = typeof(Guid);
                            break;
                        case DataTypeEnum.adIDispatch:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adIUnknown:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adInteger:
                            type1 = typeof(int);
                            break;
                        case DataTypeEnum.adLongVarBinary:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adLongVarChar:
                            type1 = typeof(string);
                            break;
                        case DataTypeEnum.adLongVarWChar:
                            type1 = typeof(string);
                            break;
                        case DataTypeEnum.adNumeric:
                            type1 = typeof(decimal);
                            break;
                        case DataTypeEnum.adPropVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adSingle:
                            type1 = typeof(float);
                            break;
                        case DataTypeEnum.adSmallInt:
                            type1 = typeof(short);
                            break;
                        case DataTypeEnum.adTinyInt:
                            type1 = typeof(sbyte);
                            break;
                        case DataTypeEnum.adUnsignedBigInt:
                            type1 = typeof(ulong);
                            break;
                        case DataTypeEnum.adUnsignedInt:
                            type1 = typeof(uint);
                            break;
                        case DataTypeEnum.adUnsignedSmallInt:
                            type1 = typeof(ushort);
                            break;
                        case DataTypeEnum.adUnsignedTinyInt:
                            type1 = typeof(byte);
                            break;
                        case DataTypeEnum.adUserDefined:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adVarBinary:
                            type1 = typeof(byte[]);
                            break;
                        case DataTypeEnum.adVarChar:
                            type1 = typeof(string);
                            break;
                        case DataTypeEnum.adVarNumeric:
                            type1 = typeof(long);
                            break;
                        case DataTypeEnum.adVarWChar:
                            type1 = typeof(string);
                            break;
                        case DataTypeEnum.adVariant:
                            throw new Exception("未知类型");
                        case DataTypeEnum.adWChar:
                            type1 = typeof(string);
                            break;
                        default:
                            break;
                    }
                    obj1 = field1.Value;
                    DataColumn column1 = new DataColumn(name1, type1);
                    table1.Columns.Add(column1);
                }
                // Rewinds to the first record before copying rows, so every record from the start
                // is copied.
                recordSet.MoveFirst();
                DataRow row1 = null;
                while (!recordSet.EOF)
                {
                    row1 = table1.NewRow();
                    for (int num2 = 0; num2 < recordSet.Fields.Count; num2++)
                    {
                        obj1 = recordSet.Fields[num2].Value;
                        // Values are assigned by field name into the column created above;
                        // database nulls arrive as DBNull and are stored as such.
                        row1[recordSet.Fields[num2].Name] = obj1;
                    }
                    table1.Rows.Add(row1);
                    recordSet.MoveNext();
                }
            }
            return table1;
        }

        /// <summary>
        /// Checks that a demand classification code exists and adds it through the ERP component if
        /// it does not.
        /// </summary>
        private string CheckAddDemandArc(string keyCode, string keyName, string sDate, U8Login.clsLogin login)
        {
            // 方法说明： 校验需求分类号是否存在，不存在则新增
            try
            {
                // A class counts as present only if it is not stopped as of sDate; a null stop
                // date is read as 9999-12-31, so it never expires. Both literals have single
                // quotes doubled before they go into the SQL text.
                string strSQL = "SELECT cRClassCode from AA_RequirementClass where cRClassCode=N'" + EscapeSqlLiteral(keyCode) + "' and isnull(dstopdate,'9999-12-31') > '" + EscapeSqlLiteral(sDate) + "'";
                object save = SqlDB.ExecuteScalar(strSQL);
                // An empty string means the code already exists or was created; any non-empty
                // return is an error message for the caller to show, never a code.
                if (save != null && save != DBNull.Value) return "";
                IClsCommon aaRequClass = new IClsCommonClass();
                string saveString = "", strTableNames = "", strError = "";
                object loginObject = login;
                // The COM object must be initialised with the login before Add can be called; if
                // that fails, nothing is written.
                if (!aaRequClass.InitNew(ref loginObject))
                {
                    return "初始化需求分类号保存失败！";
                }
                else
                {
                    // Stop date is left empty, so the new class has no stop date and passes the
                    // existence check above on any later date.
                    saveString = "<aa_requirementclass><crclasscode>" + System.Security.SecurityElement.Escape(keyCode) + "</crclasscode><crclassname>" + System.Security.SecurityElement.Escape(keyName) + "</crclassname><dstopdate></dstopdate></aa_requirementclass>";
                    strTableNames = "aa_requirementclass";
                    if (!aaRequClass.Add(ref saveString, ref strTableNames, ref strError))
                    {
                        return ("需求分类号增加失败，错误原因:" + strError);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; their message comes back as the error string, so
                // callers only need to test for an empty result.
                return ex.Message;
            }
            return "";
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so a value stays inside one SQL string literal; null passes
            // through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
