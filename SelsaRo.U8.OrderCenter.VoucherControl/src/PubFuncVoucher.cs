/*
 * Static helpers shared by the voucher control. They convert loosely typed cell values into
 * numbers, booleans and strings, and serialise a DataTable to JSON or XML. They also build date,
 * time and number format strings for DevExpress editors, decide whether a field gets a reference
 * control, show message boxes with a common caption, and post a region query to the order service.
 * The conversion helpers catch their own exceptions and fall back to 0, false or an empty string,
 * so a failed conversion looks the same as a real zero. GetFormatDataString is the one place that
 * normalises a configured date pattern, and both date-editor setters and the date formatters rely
 * on it.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using SelsaRo.U8.OrderCenter.CommonCls.Config;
using SelsaRo.U8.OrderCenter.HttpHelper;
using Newtonsoft.Json;

namespace SelsaRo.U8.OrderCenter.VoucherControl
{
    public static class PubFuncVoucher
    {
        #region 变量
        public static bool IsTest = true;
        /// <summary>
        /// Caption used by every MsgBox overload that does not take one.
        /// </summary>
        public static string MsgCaption = "电商管理"; //对话框标题
        #endregion
        #region 类型转换
        /// <summary>
        /// Returns null, not an empty JSON array, when the table is null or has no rows; otherwise
        /// Json.NET writes an array of row objects keyed by column name.
        /// </summary>
        public static string ConvertDataTableToJson(DataTable dt)
        {
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                return JsonConvert.SerializeObject(dt);
            else
                return null;
        }

        /// <summary>
        /// 转换为16位整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int16 ConvertToInt16(this object value)
        {
            // Extension method on object. A null value makes ToString throw, and the catch turns
            // that into 0, as it does for text that cannot be parsed or is out of range: "12"
            // gives 12, "abc" gives 0, 40000 gives 0. "0" and "" return early because
            // Convert.ToInt16 would throw on an empty string.
            try
            {
                if (value.ToString() == "0" || value.ToString() == "")
                    return 0;
                return Convert.ToInt16(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static int ConvertBoolToInt(bool bvalue)
        {
            // bool.ToString gives "True" or "False", so true maps to 1 and false to 0.
            if (bvalue.ToString().ToLower() == "true" || bvalue.ToString() == "1")
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// 转换为32位整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int32 ConvertToInt32(object value)
        {
            try
            {
                // Same pattern as ConvertToInt16: null, empty, unparsable or out-of-range input
                // all give 0.
                if (value.ToString() == "0" || value.ToString() == "")
                    return 0;
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// 转换为64位整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Int64 ConvertToInt64(object value)
        {
            try
            {
                // Same fallbacks for 64-bit values; a value beyond Int64's range gives 0, not an
                // overflow.
                if (value.ToString() == "0" || value.ToString() == "")
                    return 0;
                return Convert.ToInt64(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 转换为布尔值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Boolean ConvertToBoolean(this object value)
        {
            try
            {
                // Only "1", "true" in any letter case, or "是" give true; "0", "false", "yes" and
                // everything else give false.
                if (value == null)
                    return false;
                if (value.ToString() == "1" || value.ToString().ToLower() == "true" || value.ToString().ToLower() == "是")
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 转换为十进制数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Decimal ConvertToDecimal(object value)
        {
            try
            {
                // Strings are parsed with the current culture's number format, so the decimal
                // separator depends on the machine's settings.
                if (value.ToString() == "0" || value.ToString() == "")
                    return 0;
                return Convert.ToDecimal(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        ///  转换为64位浮点数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Double ConvertToDouble(object value)
        {
            try
            {
                // Also tests null explicitly, though the catch would give the same 0.
                if (value == null || value.ToString() == "0" || value.ToString() == "")
                    return 0;
                return Convert.ToDouble(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// 确保返回为字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static String ConvertToString(this object value)
        {
            try
            {
                // Extension method; Convert.ToString gives an empty string for null and for
                // DBNull, so callers always get a string.
                return Convert.ToString(value);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 从界面录入的数据，转化为数据库存储的数据
        /// </summary>
        /// <param name="strInput">输入的数据</param>
        /// <param name="numpoint">输出的小数位</param>
        /// <returns></returns>
        public static object ConvertFromInputToDB_Decimal(string strInput, int numpoint)
        {
            object strReturn = null;
            // An empty input becomes DBNull so the column is stored as NULL rather than 0.
            if (String.IsNullOrEmpty(strInput)) //如果为空
            {
                strReturn = System.DBNull.Value;
            }
            else
            {
                // The result is formatted text, not a number. "3.14159" with numpoint 2 gives
                // "3.14" through the "f2" format, and unparsable text becomes 0, which gives
                // "0.00".
                strReturn = PubFuncVoucher.ConvertToDouble(strInput).ToString("f" + numpoint);
            }
            return strReturn;
        }

        #endregion

        /// <summary>
        /// 判断数据是否为空
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool HasValue(object value)
        {
            // DBNull.Value.ToString() is empty, so DBNull also counts as having no value.
            if (value != null && value.ToString() != "")
                return true;
            return false;
        }

        /// <summary>
        /// 判断字符串是否为空
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool StringIsNullOrEmpty(string value)
        {
            return String.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 根据DataTable的数据，返回XML格式的数据
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string GetDataTableXML(DataTable dt)
        {
            string result = "";
            if (dt != null)
            {
                // A DataTable can belong to only one DataSet, and adding it to a second one
                // throws. A standalone table is therefore attached to a temporary set, while a
                // table that already has a set is copied first. GetXml wraps each row in an
                // element named after the table.
                if (dt.DataSet == null)
                {
                    DataSet ds = new DataSet();
                    ds.Tables.Add(dt);
                    result = ds.GetXml();
                    // Detaching sets dt.DataSet back to null, so the caller's table leaves as
                    // unowned as it came in.
                    ds.Tables.Remove(dt);
                }
                else
                {
                    DataSet newds = new DataSet();
                    newds.Tables.Add(dt.Copy());
                    result = newds.GetXml();
                }
            }
            return result;
        }

        /// <summary>
        /// 设置日期格式
        /// </summary>
        /// <param name="fieldname">字段名称</param>
        /// <param name="dateEdit">控件</param>
        /// <param name="fieldtype">字段类型</param>
        /// <param name="formatdata">格式化字符串</param>
        public static void SetDateTimeFormatInfo(string fieldname, DateEdit dateEdit, string fieldtype, string formatdata)
        {
            string format = "";
            // Only the exact text "yyyy-mm-dd", in any letter case, gives a date-only editor. Any
            // other pattern gets the full date and time editor below, whatever formatdata holds.
            if (formatdata.ToUpper() == "YYYY-MM-DD") //如果是日期类型
            {
                format = "yyyy-MM-dd";

                dateEdit.Properties.DisplayFormat.FormatString = format;
                dateEdit.Properties.EditFormat.FormatString = format;
            }
            else
            {
                format = "yyyy-MM-dd HH:mm:ss";

                dateEdit.Properties.DisplayFormat.FormatString = format;
                dateEdit.Properties.DisplayFormat.FormatType = FormatType.DateTime;

                dateEdit.Properties.EditFormat.FormatString = format;
                dateEdit.Properties.EditFormat.FormatType = FormatType.DateTime;

                // The edit mask uses the same pattern as the display, so typing is held to the
                // shown layout.
                dateEdit.Properties.Mask.EditMask = format;

                //定制Vista编辑器
                dateEdit.Properties.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
                dateEdit.Properties.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;

                // The Vista time section gets its own 24-hour pattern, separate from the date
                // part's format.
                dateEdit.Properties.VistaTimeProperties.DisplayFormat.FormatString = "HH:mm:ss";
                dateEdit.Properties.VistaTimeProperties.DisplayFormat.FormatType = FormatType.DateTime;

                dateEdit.Properties.VistaTimeProperties.EditFormat.FormatString = "HH:mm:ss";
                dateEdit.Properties.VistaTimeProperties.EditFormat.FormatType = FormatType.DateTime;

                dateEdit.Properties.VistaTimeProperties.Mask.EditMask = "HH:mm:ss";
            }
        }
        /// <summary>
        /// 设置日期格式
        /// </summary>
        /// <param name="fieldname">字段名称</param>
        /// <param name="date">控件</param>
        /// <param name="fieldtype">字段类型</param>
        /// <param name="formatdata">格式化字符串</param>
        public static void SetDateTimeFormatInfo(string fieldname, RepositoryItemDateEdit date, string fieldtype, string formatdata)
        {

            string format = "";
            // Grid-cell counterpart of the DateEdit overload above, applied to a repository item
            // shared by a column's cells.
            if (formatdata.ToUpper() == "YYYY-MM-DD")
            {
                format = "yyyy-MM-dd";
                date.DisplayFormat.FormatString = format;
                date.EditFormat.FormatString = format;
            }
            else
            {
                date.VistaDisplayMode = DevExpress.Utils.DefaultBoolean.True;
                date.VistaEditTime = DevExpress.Utils.DefaultBoolean.True;
                // "G" is overwritten a few lines below by GetFormatDataString, so the patterns
                // that take effect come from fieldtype and formatdata. For example, "YYYY-MM-DD
                // hh:mm:ss" with field type 5 becomes "yyyy-MM-dd HH:mm:ss".
                format = "G";
                date.DisplayFormat.FormatString = format;

                date.DisplayFormat.FormatType = FormatType.DateTime;
                date.DisplayFormat.FormatString = GetFormatDataString(fieldtype, formatdata);

                date.EditFormat.FormatString = format;
                date.EditFormat.FormatType = FormatType.DateTime;
                date.EditFormat.FormatString = GetFormatDataString(fieldtype, formatdata);
            }
        }

        public static void SetTimeFormatInfo(string fieldname, TimeEdit dateEdit, string fieldtype, string formatdata)
        {
            // Sets only the touch-style picker and tells the editor to show values with its edit
            // mask.
            dateEdit.Properties.TimeEditStyle = DevExpress.XtraEditors.Repository.TimeEditStyle.TouchUI;
            dateEdit.Properties.Mask.UseMaskAsDisplayFormat = true;
        }
        public static void SetTimeFormatInfo(string fieldname, RepositoryItemTimeEdit dateEdit, string fieldtype, string formatdata)
        {
            dateEdit.TimeEditStyle = DevExpress.XtraEditors.Repository.TimeEditStyle.TouchUI;
            dateEdit.Mask.UseMaskAsDisplayFormat = true;
        }
        /// <summary>
        /// 返回数字格式化字符串
        /// </summary>
        /// <param name="numpoint"></param>
        /// <returns></returns>
        public static string GetFormatNumericString(int numpoint)
        {
            // Example: numpoint 3 takes "000" and gives "{0:0.000}", a composite format for
            // String.Format, and 0 gives "{0:0.}". A negative value gives an empty string.
            // numpoint must not exceed 36, the length of the zero string, or Substring throws
            // outside any catch.
            string points = "000000000000000000000000000000000000";
            if (numpoint >= 0)
            {
                points = points.Substring(0, numpoint);
                return "{0:0." + points + "}";
            }
            return "";
        }

        /// <summary>
        /// 返回日期时间格式化字符串
        /// </summary>
        public static string GetFormatDataString(string fieldtype, string formatdata)
        {
            if (fieldtype == "5") //如果是日期类型
            {
                // Matching ignores case and spaces, and both recognised forms come out with
                // 24-hour HH. Any other pattern is returned unchanged and later used as a .NET
                // format string as it stands.
                if (formatdata.ToLower().Replace(" ", "") == "yyyy-mm-ddhh:mm:ss")
                    return "yyyy-MM-dd HH:mm:ss";
                else if (formatdata.ToLower().Replace(" ", "") == "yyyy-mm-dd")
                    return "yyyy-MM-dd";
                else
                    return formatdata;
            }
            else if (fieldtype == "7") // 如果是时间类型
            {
                // Time fields always get a fixed 24-hour pattern, whatever formatdata holds.
                return "HH:mm:ss";
            }
            else
                return formatdata;
        }


        /// <summary>
        /// 判断对象是否可以转换为Int类型
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool IsCanConvertToInt(object o)
        {
            try
            {
                // Convert.ToInt32 returns 0 for null, so null counts as convertible. A double such
                // as 3.7 is rounded and passes, while the string "3.7" throws FormatException and
                // gives false.
                int i = Convert.ToInt32(o);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断对象是否可以转换为Decimal类型
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool IsCanConvertToDecimal(object o)
        {
            try
            {
                // Null also passes here, since Convert.ToDecimal turns it into 0.
                decimal i = Convert.ToDecimal(o);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断对象是否可以转换为日期类型
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool IsCanConvertToDateTime(object o)
        {
            try
            {
                // Null passes as DateTime.MinValue; strings are parsed with the current culture's
                // date rules.
                DateTime i = Convert.ToDateTime(o);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 返回日期格式化字符串
        /// </summary>
        public static string FormatDateTime(string strDT, string formatdata)
        {
            try
            {
                // Text that cannot be parsed comes back unchanged, so the caller still has
                // something to show.
                DateTime dt = Convert.ToDateTime(strDT);
                return dt.ToString(GetFormatDataString("5", formatdata));
            }
            catch (Exception e)
            {
                return strDT;
            }
        }
        /// <summary>
        /// 返回日期格式化字符串
        /// </summary>
        public static string FormatTime(string strDT, string formatdata)
        {
            try
            {
                DateTime dt = Convert.ToDateTime(strDT);
                // Uses the date rules (field type "5") rather than the fixed time pattern, so the
                // output follows formatdata.
                return dt.ToString(GetFormatDataString("5", formatdata));
            }
            catch (Exception e)
            {
                return strDT;
            }
        }
        /// <summary>
        /// 返回浮点类型格式化字符串
        /// </summary>
        public static string FormatNumpoint(string str, int numpoint)
        {
            string formatstr = "0.00000000";
            // numpoint picks a prefix of "0.00000000": 2 gives "0.00", so "3.456" becomes "3.46".
            // A value above 8 makes Substring throw before the try starts, and that exception
            // reaches the caller.
            formatstr = formatstr.Substring(0, numpoint + 2);
            try
            {
                double dbvalue = PubFuncVoucher.ConvertToDouble(str);
                return dbvalue.ToString(formatstr);
            }
            catch (Exception e)
            {
                return formatstr;
            }
        }

        /// <summary>
        /// 分解列举类型的命名规则字符串，并将分解后的结果存储到两个数组中
        /// </summary>
        public static void SplitEnumTypeString(string strEnumTypeString, ref String[] strKey, ref String[] strValue)
        {
            // Expects keys joined by "{#}", then one "{##}", then values joined by "{#}". For
            // example, "A{#}B{##}1{#}2" gives keys [A, B] and values [1, 2]. The braces are
            // literal here because they do not form a regex quantifier.
            System.String[] strArray = System.Text.RegularExpressions.Regex.Split(strEnumTypeString, "{##}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            // With no "{##}", or with more than one, both ref arrays keep what the caller passed
            // in. The two arrays are not checked for equal length.
            if (strArray.Length == 2) //如果分隔后的结果符合要求
            {
                strKey = System.Text.RegularExpressions.Regex.Split(strArray[0], "{#}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                strValue = System.Text.RegularExpressions.Regex.Split(strArray[1], "{#}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }

        #region EBRefCtrl

        public static bool isNeedOutRef(string refId)
        {
            // ReturnReflist is called on every check, and the answer depends only on whether refId
            // is in that list.
            if (RefConfig.ReturnReflist().Contains(refId))
                return true;
            else
                return false;
        }

        public static bool isNeedEBRefCtrl(string refid,string fieldname, string fieldtype, string refertype, bool isenum)
        {
            // The tests run in this order. Enum fields and names longer than 7 characters that
            // start with "cdefine" are rejected first, then field types 4, 5 and 7. Only after
            // that does a refertype of 1, 5 or 7 give true. For example, "cdefine1" with refertype
            // "1" gives false, while a name of exactly "cdefine" is not caught by the prefix test.
            if (isenum)
                return false;
            else if (fieldname.Length > 7 && fieldname.Substring(0, 7) == "cdefine") //不显示自定义项，这是是业务类型的特殊情况
                return false;
            else if (fieldtype == "4" || fieldtype == "5" || fieldtype == "7")
            {
                return false;
            }
            else if (refertype == "1" || refertype == "5" || refertype == "7")
            {
                return true;
            }
            else
                return false;
        }
        #endregion


        #region 消息框

        /// <summary>
        /// 根据命令源，返回当前正在查看的单据的窗口
        /// </summary>
        public static HeadCell GetHeadCellByControl(Object obj)
        {
            // Looks at most two levels up: the object itself, its Parent or its grandparent must
            // be a HeadCell. A non-Control argument, or a control with no parent, throws
            // NullReferenceException on the Parent access instead of reaching the logged error
            // below.
            if (obj is HeadCell)
                return obj as HeadCell;
            else if (((obj as System.Windows.Forms.Control).Parent) is HeadCell)
                return (obj as System.Windows.Forms.Control).Parent as HeadCell;
            else if (((obj as System.Windows.Forms.Control).Parent.Parent) is HeadCell)
                return (obj as System.Windows.Forms.Control).Parent.Parent as HeadCell;
            else
            {
                // Logged before the throw, so the failure is in the error log even if a caller
                // swallows the exception.
                Logger.LogErr("传入的对象不能转化为HeadCell");
                throw new Exception("传入的对象不能转化为HeadCell");
            }
        }
        //标准对话框

        public static System.Windows.Forms.DialogResult MsgBox(System.String text)
        {
            // The shorter overloads all forward to the four-argument one, passing a null owner,
            // MsgCaption or the OK button where a value is not given.
            return MsgBox(null, text, MsgCaption, System.Windows.Forms.MessageBoxButtons.OK);
        }

        public static System.Windows.Forms.DialogResult MsgBox(System.Windows.Forms.IWin32Window owner, System.String text)
        {
            return MsgBox(owner, text, MsgCaption, System.Windows.Forms.MessageBoxButtons.OK);
        }

        public static System.Windows.Forms.DialogResult MsgBox(System.String text, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return MsgBox(null, text, MsgCaption, buttons);
        }

        public static System.Windows.Forms.DialogResult MsgBox(System.Windows.Forms.IWin32Window owner, System.String text, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return MsgBox(owner, text, MsgCaption, buttons);
        }

        public static System.Windows.Forms.DialogResult MsgBox(System.Windows.Forms.IWin32Window owner, System.String text, System.String caption, System.Windows.Forms.MessageBoxButtons buttons)
        {
            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons);
        }

        #endregion

        /// <summary>
        /// 转化自由项
        /// </summary>
        /// <param name="cFreeField"></param>
        /// <returns></returns>
        public static string GetFreeUDID(string cFreeField)
        {
            // Comparison ignores case. An unknown field name shows a message box and returns an
            // empty string instead of throwing, so callers must test for "". A null name throws at
            // ToLower.
            if (cFreeField.ToLower() == "cfree1")
                return "20";
            else if (cFreeField.ToLower() == "cfree2")
                return "21";
            else if (cFreeField.ToLower() == "cfree3")
                return "28";
            else if (cFreeField.ToLower() == "cfree4")
                return "29";
            else if (cFreeField.ToLower() == "cfree5")
                return "30";
            else if (cFreeField.ToLower() == "cfree6")
                return "31";
            else if (cFreeField.ToLower() == "cfree7")
                return "32";
            else if (cFreeField.ToLower() == "cfree8")
                return "33";
            else if (cFreeField.ToLower() == "cfree9")
                return "34";
            else if (cFreeField.ToLower() == "cfree10")
                return "35";
            else
            {
                MsgBox("根据free字段获取UDID错误。cFreeField=" + cFreeField);
                return "";
            }
        }
        public static string GetAreaData(string level,string parentCode)
        {
            // Request body: level is always sent, and parentCode only when it is non-empty, so a
            // top-level query leaves the key out.
            Dictionary<string, Object> bizContent = new Dictionary<string, object>();

            bizContent.Add("level", level);
            if (!string.IsNullOrEmpty(parentCode))
            {
                bizContent.Add("parentCode", parentCode);
            }

            string url = "/bill/query/region";
            // Posts to the region query path with an empty first argument and returns the string
            // it gets back unchanged; parsing is left to the caller.
            return HttpHelper.HttpHelper.OMSPostReturnJson("", url, bizContent);

        }
    }

    /// <summary>
    /// Holds a service reply as three strings: code, message and data, with the data payload kept
    /// as text.
    /// </summary>
    public class ResultMsg
    {
        public ResultMsg() { }
        public string code { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }
}
