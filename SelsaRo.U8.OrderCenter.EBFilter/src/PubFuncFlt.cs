/*
 * Static helpers behind a filter panel whose fields are HeadCell objects. SetCellInfoByNode fills
 * a cell's CellInfo from a config XML node. SetValueAndText and SetCellValue push strings into the
 * DevExpress editor that matches the cell's CellRefType, and GetValue and GetCtrlValByType read
 * them back as normalized strings. GetCellWhere, AddParaToDic and GetCellConditionDic turn those
 * read-back values into SQL fragments or condition maps, escaping text with EscapeSqlValue and
 * normalizing numbers with SqlNumberValue. WriteXml and ReadXml cache DataTables as XML under the
 * startup folder. Static OriUrl, m_Helper and m_DicCondition are shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelsaRo.U8.OrderCenter.RefCtrl;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data;
using SelsaRo.U8.OrderCenter.HttpHelper;
using System.Xml;
using System.Data.SqlClient;
using DevExpress.Utils;
using System.IO;
using System.Globalization;
using SelsaRo.U8.OrderCenter.CommonCls;
using log4net;

namespace SelsaRo.U8.OrderCenter.EBFilter
{
    public class PubFuncFlt
    {
        /// <summary>
        /// Resolved once, when the type initializes, from the executable's folder, so all four
        /// config files are expected under a ConfigFiles subfolder beside it.
        /// </summary>
        public readonly static string strConfigFilePath = System.Windows.Forms.Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";

        public readonly static string strFltItemPath = System.Windows.Forms.Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltItemSet.xml";

        public readonly static string strBMConfigPath = System.Windows.Forms.Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.BatchModifySet.xml";

        public readonly static string strHeadCellsConfigPath = System.Windows.Forms.Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.HeadCells.xml";

        /// <summary>
        /// Base address for GetQueryUrl; if it is never set, string concatenation treats null as
        /// empty and the query URL becomes just "/common/query".
        /// </summary>
        public static string OriUrl { get; set; }

        public readonly static string StartupPath = System.Windows.Forms.Application.StartupPath;

        public readonly static string VoucherHeadTemplate = "voucherHeadTemplate";//模板类型单据头
        public readonly static string VoucherBodyTemplate = "voucherBodyTemplate";//模板类型单据体

        /// <summary>
        /// Path and ConfigPath are relative segments with a backslash on both ends, shaped for the
        /// StartupPath + path + fileName concatenation that WriteXml and ReadXml perform.
        /// </summary>
        public readonly static string Path = @"\SelectFieldInfo" + @"\";

        public readonly static string ConfigPath = @"\" + "ConfigFiles" + @"\";

        /// <summary>
        /// Declared without an initializer, so it is null until assigned.
        /// </summary>
        public static Dictionary<string, XmlDocument> m_DicCondition;

        /// <summary>
        /// Goes through value.ToString(), so a null value throws inside the try and yields
        /// valueDefault. Convert.ToInt32(string) trims surrounding whitespace, so " 7 " gives 7,
        /// but "12.5" or "abc" fall back to the default.
        /// </summary>
        public static int ConvertToInt32(object value, int valueDefault)
        {
            try
            {
                return Convert.ToInt32(value.ToString());
            }
            catch (Exception)
            {
                return valueDefault;
            }
        }

        /// <summary>
        /// Same conversion with 0 as the fallback, so 0 can mean either a real zero or an
        /// unparsable value.
        /// </summary>
        public static int ConvertToInt32(object value)
        {
            return ConvertToInt32(value, 0);
        }

        public static HttpHelper.HttpHelper m_Helper { get; set; }

        /// <summary>
        /// Convert.ToBoolean(string) accepts only "true" or "false", ignoring case and surrounding
        /// whitespace; "1", "0" and "" all throw and return valueDefault.
        /// </summary>
        public static bool ConvertToBoolean(object value, bool valueDefault)
        {
            try
            {
                return Convert.ToBoolean(value.ToString());
            }
            catch (Exception)
            {
                return valueDefault;
            }
        }

        /// <summary>
        /// The null check gives the same false that the catch would produce.
        /// </summary>
        public static bool ConvertToBoolean(object value)
        {
            if (value == null)
                return false;
            return ConvertToBoolean(value, false);
        }

        /// <summary>
        /// Convert.ToString on a null object returns an empty string, so valueDefault is reached
        /// only when the value's own ToString throws.
        /// </summary>
        public static string ConvertToString(object value, string valueDefault)
        {
            try
            {
                return Convert.ToString(value);
            }
            catch (Exception)
            {
                return valueDefault;
            }
        }

        public static string ConvertToString(object value)
        {
            return ConvertToString(value, "");
        }

        /// <summary>
        /// Whitespace counts as a value here: " " returns true, while null and "" return false.
        /// </summary>
        public static bool HasValue(object value)
        {
            if (value != null && value.ToString() != "")
                return true;
            else
                return false;
        }

        /// <summary>
        /// A DataTable can belong to only one DataSet, so passing a table that already sits in a
        /// DataSet makes Tables.Add throw. GetXml emits the data without a schema.
        /// </summary>
        public static string GetDataTableXML(System.Data.DataTable dt)
        {
            DataSet nDataSet = new DataSet();
            nDataSet.Tables.Add(dt);
            return nDataSet.GetXml();
        }

        /// <summary>
        /// Never returns null: a null node or a missing attribute both give "", which lets
        /// SetCellInfoByNode assign results without checks.
        /// </summary>
        public static string GetAttrText(XmlNode node, string fieldName)
        {
            if (node == null)
                return "";
            XmlAttribute atxx = node.Attributes[fieldName];
            if (atxx == null)
                return "";
            else
                return atxx.InnerText;
        }

        /// <summary>
        /// Instance method, unlike the rest of the class. DataAdapter.Fill opens a closed
        /// connection and closes it again, so the caller may pass the connection either open or
        /// closed.
        /// </summary>
        public System.Data.DataTable GetDataTable(System.Data.SqlClient.SqlConnection conn, string sql, string tablename)
        {
            SqlCommand cd = new SqlCommand(sql, conn);
            SqlDataAdapter da = new SqlDataAdapter(sql, conn);
            #region 动态适应数据库
            DataTable dt = new DataTable();
            da.Fill(dt);
            da.Dispose();
            #endregion
            dt.TableName = tablename;
            return dt;
        }

        /// <summary>
        /// Maps the reftype attribute codes one-to-one as listed. Any other string, including ""
        /// and null, falls to Text, so a node without reftype produces a plain text cell.
        /// </summary>
        public static CellRefType ConvertToRefType(string strType)
        {
            switch (strType)
            {
                case "1":
                    return CellRefType.Refer;
                case "11":
                    return CellRefType.PopRefer;
                case "2":
                    return CellRefType.Date;
                case "21":
                    return CellRefType.DateTime;
                case "7":
                    return CellRefType.Time;
                case "3":
                    return CellRefType.Number;
                case "4":
                    return CellRefType.Enum;
                case "23":
                    return CellRefType.CheckBox;
                case "24":
                    return CellRefType.CheckCombo;
                default:
                    return CellRefType.Text;
            }
        }

        /// <summary>
        /// Replaces any existing SuperTip on the control with a new one whose only content is desc.
        /// </summary>
        public static void SetToolTip(BaseControl ctrl, string desc)
        {
            SuperToolTip tip = new SuperToolTip();
            SuperToolTipSetupArgs tipArgs = new SuperToolTipSetupArgs();
            tipArgs.Contents.Text = desc;
            tip.Setup(tipArgs);
            ctrl.SuperTip = tip;
        }

        /// <summary>
        /// Leaves the cell untouched when the cell or its CellInfo is null. A null node makes every
        /// attribute "" through GetAttrText, so the cell becomes a non-enum Text cell with empty
        /// settings.
        /// </summary>
        public static void SetCellInfoByNode(HeadCell cell, XmlNode node)
        {
            if (cell == null || cell.cellInfo == null)
                return;
            cell.cellInfo.EdtName = GetAttrText(node, "name");//节点名
            cell.cellInfo.Caption = GetAttrText(node, "caption");//显示文本
            cell.cellInfo.RefId = GetAttrText(node, "refid");//参照ID
            string nReftype = GetAttrText(node, "reftype");
            cell.cellInfo.RefType = ConvertToRefType(nReftype);//单元格类型
            cell.cellInfo.FieldType = GetAttrText(node, "fieldtype");//类型
            cell.cellInfo.RepalceCompareLogic = GetAttrText(node, "repalcecomparelogic");//是否替代比较逻辑
            cell.cellInfo.DescValue = GetAttrText(node, "descvalue");//描述
            cell.cellInfo.DefaultValue = GetAttrText(node, "defaultvalue");//默认值
            cell.cellInfo.RangeInput = GetAttrText(node, "rangeinput");//范围录入
            cell.cellInfo.MultSelect = GetAttrText(node, "multselect");//多选
            cell.cellInfo.FieldName = GetAttrText(node, "fieldname");//数据库字段名
            // Enum ("4") and CheckCombo ("24") are the only types treated as enumerations.
            if (cell.cellInfo.RefType == CellRefType.Enum || cell.cellInfo.RefType == CellRefType.CheckCombo)
            {
                cell.cellInfo.IsEnum = true;
            }
            else
            {
                cell.cellInfo.IsEnum = false;
            }

            if (cell.cellInfo.IsEnum)
            {
                // For enum and check-combo cells the node must have an "enum" child element.
                // SelectSingleNode returns null when it is missing, and reading InnerText would
                // then throw.
                XmlNode enumNode = node.SelectSingleNode("enum");//下拉框表达式
                cell.cellInfo.EnumExpression = enumNode.InnerText.Trim();
            }
            cell.cellInfo.IsCustomSql = GetAttrText(node, "iscustomsql");//是否自定义sql
            // Only the exact string "1" turns bPara on; "true", "yes" or a missing attribute all
            // leave it false.
            string nodePara = GetAttrText(node, "ispara");
            if (nodePara == "1")
            {
                cell.cellInfo.bPara = true;
            }
            else
            {
                cell.cellInfo.bPara = false;
            }
            cell.cellInfo.Operator = GetAttrText(node, "operator");//运算符
            //使用 bheader 区分单据体和单据头
            cell.cellInfo.bheader = GetAttrText(node, "bheader");
        }
        /// <summary>
        /// A cell is a range cell only when RangeInput is exactly "1". Every Ctrl2 read or write in
        /// this class is gated on this check.
        /// </summary>
        private static bool IsRangeInput(HeadCell cell)
        {
            if (cell == null || cell.cellInfo == null)
                return false;
            return cell.cellInfo.RangeInput == "1";
        }

        /// <summary>
        /// Writes editor values only and sets no display text or return value, unlike
        /// SetValueAndText.
        /// </summary>
        private static void SetValue(HeadCell cell, string strValue1, string strValue2)
        {
            SetCellValue(cell.Ctrl1, cell.RefType, strValue1);
            if (IsRangeInput(cell))
                SetCellValue(cell.Ctrl2, cell.RefType, strValue2);
        }

        /// <summary>
        /// Ctrl2 with strValue2, strText2 and strRet2 is written only for range cells; for single
        /// cells those arguments are ignored.
        /// </summary>
        public static void SetValueAndText(HeadCell cell, string strValue1, string strValue2, string strText1, string strText2,string strRet1,string strRet2)
        {
            if (cell == null)
                return;
            SetCellTextAndValue(cell.Ctrl1, cell.RefType, strText1, strValue1,strRet1);
            if (IsRangeInput(cell))
                SetCellTextAndValue(cell.Ctrl2, cell.RefType, strText2, strValue2,strRet2);
        }

        /// <summary>
        /// The order of the three calls matters. For types other than Refer and PopRefer,
        /// SetCellRetVal writes strRet as the editor value, overwriting strValue. The catch
        /// discards any exception, so a failure in one step silently skips the steps after it.
        /// </summary>
        public static void SetCellTextAndValue(System.Windows.Forms.Control ctrl, CellRefType type, string strText, string strValue,string strRet)
        {
            try
            {
                if (ctrl == null)
                    return;
                SetCellText(ctrl, type, strText);
                SetCellValue(ctrl, type, strValue);
                SetCellRetVal(ctrl, type, strRet);//设置返回值
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Reference controls keep the return value in its own property. Any other type stores it
        /// as the editor value, so with a Text cell, value "A" and return "B", the editor ends up
        /// showing "B".
        /// </summary>
        private static void SetCellRetVal(System.Windows.Forms.Control ctrl, CellRefType type, string strRet)
        {
            if (ctrl == null)
                return;
            if (type == CellRefType.PopRefer)
            {
                PopRefCtrl popCtrl = ctrl as PopRefCtrl;
                if (popCtrl != null)
                {
                    popCtrl.ReturnValue = strRet;
                }
            }
            else if (type == CellRefType.Refer)
            {
                EBRefCtrl refCtrl = ctrl as EBRefCtrl;
                if (refCtrl != null)
                {
                    refCtrl.ReturnValue = strRet;
                }
            }
            else
            {
                SetCellValue(ctrl, type, strRet);
            }

        }

        /// <summary>
        /// Only the two reference control types carry a separate display text. For every other type
        /// the call does nothing, because their shown text comes from the value.
        /// </summary>
        private static void SetCellText(System.Windows.Forms.Control ctrl, CellRefType type, string strText)
        {
            try
            {
                if (ctrl == null)
                    return;
                if (type == CellRefType.PopRefer)
                {
                    PopRefCtrl popCtrl = ctrl as PopRefCtrl;
                    if (popCtrl != null)
                    {
                        popCtrl.DisplayText = strText;
                    }
                }
                else if (type == CellRefType.Refer)
                {
                    EBRefCtrl refCtrl = ctrl as EBRefCtrl;
                    if (refCtrl != null)
                    {
                        refCtrl.DisplayText = strText;
                    }
                }
            }
            catch (Exception ex)
            { }

        }

        /// <summary>
        /// Each branch uses an "as" cast, so a control whose class does not match the declared type
        /// is left unchanged without error.
        /// </summary>
        private static void SetCellValue(System.Windows.Forms.Control ctrl, CellRefType type, string strVal)
        {
            try
            {
                if (ctrl == null)
                    return;
                if (type == CellRefType.Text)
                {
                    TextEdit edt = ctrl as TextEdit;
                    if (edt != null)
                    {
                        edt.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.Refer)
                {
                    EBRefCtrl refCtrl = ctrl as EBRefCtrl;
                    if (refCtrl != null)
                    {
                        refCtrl.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.PopRefer)
                {
                    PopRefCtrl popCtrl = ctrl as PopRefCtrl;
                    if (popCtrl != null)
                    {
                        popCtrl.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.Date)
                {
                    DateEdit dEdt = ctrl as DateEdit;
                    if (dEdt != null)
                    {
                        dEdt.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.DateTime)
                {
                    DateEdit dEdt = ctrl as DateEdit;
                    if (dEdt != null)
                    {
                        dEdt.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.Number)
                {
                    CalcEdit calEdt = ctrl as CalcEdit;
                    if (calEdt != null)
                    {
                        calEdt.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.Enum)
                {
                    ImageComboBoxEdit ImgComEdt = ctrl as ImageComboBoxEdit;
                    if (ImgComEdt != null)
                    {
                        ImgComEdt.EditValue = strVal;
                    }
                }
                else if (type == CellRefType.CheckBox)
                {//设置checkBox
                    CheckEdit checkEdt = ctrl as CheckEdit;
                    // Mirrors the reverse mapping in GetCtrlValByType: "1" is checked, "0" is
                    // unchecked, and anything else, including "", is indeterminate.
                    if (strVal == "1")
                    {
                        checkEdt.CheckState = CheckState.Checked;
                    }
                    else if (strVal == "0")
                    {
                        checkEdt.CheckState = CheckState.Unchecked;
                    }
                    else
                    {
                        checkEdt.CheckState = CheckState.Indeterminate;
                    }
                }
                else if (type == CellRefType.CheckCombo)
                {
                    DevExpress.XtraEditors.CheckedComboBoxEdit cc = new DevExpress.XtraEditors.CheckedComboBoxEdit();
                    cc = ctrl as CheckedComboBoxEdit;
                    //设置CheckCombo全不选
                    if (string.IsNullOrEmpty(strVal))
                    {
                        // A null or empty value clears every item.
                        foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in cc.Properties.GetItems())
                        {
                            item.CheckState = CheckState.Unchecked;
                        }
                    }
                    else
                    {
                        // Items not listed are unchecked too, so earlier selections do not
                        // survive. For "01, 03", Split gives "01" and " 03"; trimming lets " 03"
                        // match an item whose value is "03".
                        foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in cc.Properties.GetItems())
                        {
                            // An item is checked when its value is one of the comma-separated
                            // values in strVal.
                            if (Array.Exists(strVal.Split(','), v => v.Trim() == item.Value.ToString()))
                            {
                                item.CheckState = CheckState.Checked;
                            }
                            else
                            {
                                item.CheckState = CheckState.Unchecked;
                            }
                        }
                    }
                }
                else
                {
                    // Time and any other type without its own branch get the value as plain
                    // control text.
                    ctrl.Text = strVal;

                }
            }
            catch (Exception ex)
            {
                // ctrl cannot be null here, because a null control returns before anything can
                // throw. Any failure while setting the value blanks the control's text.
                ctrl.Text = "";
            }

        }

        /// <summary>
        /// A null cell yields four empty strings. Otherwise the first control is always read, and
        /// the second only for range cells; for other cells strValue2 and strReturn2 stay "".
        /// </summary>
        public static void GetValue(HeadCell cell, out string strValue1, out string strValue2,
             out string strReturn1, out string strReturn2)
        {
            if (cell == null)
            {
                strValue1 = "";
                strValue2 = "";
                strReturn1 = "";
                strReturn2 = "";
                return;
            }
            strValue1 = GetCtrlValByType(cell.Ctrl1, cell.RefType);
            strReturn1 = GetCtrlRetValByType(cell.Ctrl1, cell.RefType);
            strValue2 = "";
            strReturn2 = "";
            if (IsRangeInput(cell))
            {
                strValue2 = GetCtrlValByType(cell.Ctrl2, cell.RefType);
                strReturn2 = GetCtrlRetValByType(cell.Ctrl2, cell.RefType);
            }

            // Date cells are widened to whole days. A day d becomes "d 00:00:00" as the start and
            // "d 23:59:59" as the end, so an upper bound includes the whole last day. A single,
            // non-range date also gets the 00:00:00 suffix.
            if (cell.RefType == CellRefType.Date)
            {
                if (!string.IsNullOrEmpty(strValue1))
                {
                    strValue1 = strValue1 + " 00:00:00";
                    strReturn1 = strReturn1 + " 00:00:00";
                }
                if (!string.IsNullOrEmpty(strValue2))
                {
                    strValue2 = strValue2 + " 23:59:59";
                    strReturn2 = strReturn2 + " 23:59:59";
                }
            }
        }

        /// <summary>
        /// 获取单个输入框的值
        /// </summary>
        /// <param name="cell">CELL</param>
        /// <param name="isFirstCtrl">取第一个输入框的值</param>
        /// <returns></returns>
        public static string GetCellCtrlValue(HeadCell cell, bool isFirstCtrl = true)
        {
            // Asking for the second control of a non-range cell returns "" without touching Ctrl2.
            if (cell == null)
            {
                return "";
            }
            else if (isFirstCtrl)
            {
                return GetCtrlValByType(cell.Ctrl1, cell.RefType);
            }
            else if (!IsRangeInput(cell))
            {
                return "";
            }
            return GetCtrlValByType(cell.Ctrl2, cell.RefType);
        }
        /// <summary>
        /// Returns null rather than "" when a reference control fails the cast. Callers either test
        /// with IsNullOrWhiteSpace or map null to "", as GetCellConditionDic does.
        /// </summary>
        private static string GetCtrlRetValByType(Control ctrl, CellRefType type)
        {
            if (type == CellRefType.PopRefer)
            {
                PopRefCtrl val = ctrl as PopRefCtrl;
                if (val == null)
                    return null;
                return val.ReturnValue;
            }
            else if (type == CellRefType.Refer)
            {
                EBRefCtrl val = ctrl as EBRefCtrl;
                if (val == null)
                    return null;
                return val.ReturnValue;
            }
            else
                return GetCtrlValByType(ctrl, type);
        }

        /// <summary>
        /// The outs are cleared first and then overwritten by GetValue. Only reference types have a
        /// display text of their own; for every other type the text simply repeats the value.
        /// </summary>
        public static void GetValueAndText(HeadCell cell, out string strValue1, out string strValue2,
            out string strText1, out string strText2, out string strRetrun1, out string strRetrun2)
        {
            strValue1 = "";
            strValue2 = "";
            strText1 = "";
            strText2 = "";
            strRetrun1 = "";
            strRetrun2 = "";
            GetValue(cell, out strValue1, out strValue2, out strRetrun1, out strRetrun2);
            if (cell.RefType == CellRefType.PopRefer || cell.RefType == CellRefType.Refer)
            {
                strText1 = GetCtrlTextByType(cell.Ctrl1, cell.RefType);
                strText2 = "";
                if (IsRangeInput(cell))
                    strText2 = GetCtrlTextByType(cell.Ctrl2, cell.RefType);

            }
            else
            {
                strText1 = strValue1;
                strText2 = strValue2;
            }
        }
        /// <summary>
        /// A reference-type control that fails the cast yields "". Other types fall back to the
        /// normalized value string.
        /// </summary>
        public static string GetCtrlTextByType(Control ctrl, CellRefType type)
        {
            if (type == CellRefType.PopRefer)
            {
                PopRefCtrl val = ctrl as PopRefCtrl;
                if (val == null)
                    return "";
                else
                    return val.DisplayText;
            }
            else if (type == CellRefType.Refer)
            {
                EBRefCtrl val = ctrl as EBRefCtrl;
                if (val == null)
                    return "";
                else
                    return val.DisplayText;
            }
            else
                return GetCtrlValByType(ctrl, type);
        }
        /// <summary>
        /// Converts each editor to a string for storage and SQL. null always becomes "", and each
        /// type has its own normalization, so SetCellValue can take these strings back.
        /// </summary>
        public static string GetCtrlValByType(Control ctrl, CellRefType type)
        {
            object retVal = null;

            if (type == CellRefType.Text)
            {
                // Text values are trimmed, so "  abc " is returned as "abc".
                retVal = ctrl is TextEdit ? (ctrl as TextEdit).EditValue : null;
                if (retVal != null)
                {
                    string val = retVal.ToString();
                    retVal = val.Trim();
                }

            }
            else if (type == CellRefType.Refer)
            {
                retVal = ctrl is EBRefCtrl ? (ctrl as EBRefCtrl).EditValue : null;
            }
            else if (type == CellRefType.PopRefer)
            {
                retVal = ctrl is PopRefCtrl ? (ctrl as PopRefCtrl).EditValue : null;
            }
            else if (type == CellRefType.Date)
            {
                retVal = ctrl is DateEdit ? ((ctrl as DateEdit).EditValue) : null;
                if (retVal == null || retVal.ToString() == "")
                {
                    retVal = "";
                }
                else
                {
                    // The DateTime property is formatted rather than EditValue itself, so the
                    // result has a fixed yyyy-MM-dd shape whatever the editor holds.
                    retVal = (ctrl as DateEdit).DateTime.ToString("yyyy-MM-dd");
                }

            }
            else if (type == CellRefType.DateTime)
            {
                // A control that is not a DateEdit gives "" here, and the DateTime formatting
                // below is skipped.
                retVal = ctrl is DateEdit ? ((ctrl as DateEdit).EditValue) : "";
                if (retVal == null || retVal.ToString() == "")
                {
                    retVal = "";
                }
                else
                {
                    retVal = (ctrl as DateEdit).DateTime.ToString("yyyy-MM-dd HH:mm:ss");
                }

            }
            else if (type == CellRefType.Number)
            {
                retVal = ctrl is CalcEdit ? (ctrl as CalcEdit).EditValue : null;
            }
            else if (type == CellRefType.Enum)
            {
                retVal = ctrl is ImageComboBoxEdit ? (ctrl as ImageComboBoxEdit).EditValue : null;
            }
            else if (type == CellRefType.CheckBox)
            {
                //获取checkBox
                retVal = (ctrl as CheckEdit).CheckState;
                // CheckState names are lowercased and mapped: Checked gives "1", Unchecked gives
                // "0", and Indeterminate gives "". This matches what SetCellValue accepts.
                switch (retVal.ToString().ToLower())
                {
                    case "checked":
                        retVal = "1";
                        break;
                    case "unchecked":
                        retVal = "0";
                        break;
                    case "indeterminate":
                        retVal = string.Empty;
                        break;
                }

            }
            else if (type == CellRefType.Text) //text类型
            {
                retVal = (ctrl as TextEdit).EditValue;
            }
            else if (type == CellRefType.CheckCombo)
            {
                // The checked-combo text lists items separated by ", ". Collapsing that to ","
                // turns "A, B" into "A,B", a form that SetCellValue can split back and the SQL
                // builders can consume.
                retVal = (ctrl as CheckedComboBoxEdit).EditValue;
                string valStr = retVal == null ? "" : retVal.ToString();
                if (!string.IsNullOrEmpty(valStr))
                {
                    retVal = valStr.Replace(", ", ",");
                }
            }
            else
            {
                // Time and other types read the control's Text; a null control yields "".
                retVal = ctrl == null ? null : ctrl.Text;
            }
            string strRet = retVal == null ? "" : retVal.ToString();
            return strRet;
        }

        /// <summary>
        /// Only reference types read DisplayText. For every other type retVal is the control
        /// object, so the result is the control's ToString() output rather than its edit value.
        /// </summary>
        public static string GetCtrlDisplayValByType(Control ctrl, CellRefType type)
        {
            object retVal = null;
            if (type == CellRefType.Refer)
            {
                retVal = ctrl is EBRefCtrl ? (ctrl as EBRefCtrl).DisplayText : null;
            }
            else if (type == CellRefType.PopRefer)
            {
                retVal = ctrl is PopRefCtrl ? (ctrl as PopRefCtrl).DisplayText : null;
            }
            else
            {
                retVal = ctrl;
            }
            string strRet = retVal == null ? "" : retVal.ToString();
            return strRet;
        }

        /// <summary>
        /// Uses only the first return value, so a range cell's upper bound is ignored, and a blank
        /// value adds nothing. The dictionary is keyed by the FieldName template, so adding the
        /// same cell again replaces its earlier condition. Because it is passed by ref, a null
        /// dictionary is created here and handed back.
        /// </summary>
        public static void AddParaToDic(HeadCell cell, ref Dictionary<string, string> ParaCoditionDic, CmpEnum cmp = CmpEnum.Equal)
        {
            string value1, value2;
            string Return1;
            string Return2;
            GetValue(cell, out value1, out value2, out Return1, out Return2);
            if (string.IsNullOrWhiteSpace(Return1))
                return;
            if (ParaCoditionDic == null)
            {
                ParaCoditionDic = new Dictionary<string, string>();
            }
            string condition = "";
            // Enum cells take a ready-made clause from dicItemSql, keyed by the selected value; an
            // empty dicItemSql leaves condition "", and nothing is added.
            if (cell.cellInfo.IsEnum)
            {
                if (cell.dicItemSql.Count > 0)
                {
                    condition = cell.dicItemSql[Return1];
                }
            }
            else
            {
                // Example: FieldName "qty [###]", cmp Greater, RepalceCompareLogic "1", Number
                // value "5". The operator " > " is prefixed to "5", and the result is "qty  > 5".
                // Without RepalceCompareLogic "1", only the value replaces [###].
                string repalceCompareLogic = CovertCmpEnumToString(cmp);
                string strValue = cell.cellInfo.RepalceCompareLogic == "1" ? repalceCompareLogic + GetSqlValue(cell.cellInfo, Return1) : GetSqlValue(cell.cellInfo, Return1);
                condition = cell.cellInfo.FieldName.Replace("[###]", strValue);

            }
            if (!string.IsNullOrWhiteSpace(condition))
            {
                ParaCoditionDic[cell.cellInfo.FieldName] = condition;
            }

        }
        /// <summary>
        /// Returns null when neither return value has text; otherwise a map with the cellInfo and
        /// both return values. A non-range cell always has value2 "".
        /// </summary>
        public static Dictionary<string, object> GetCellConditionDic(HeadCell cell, CmpEnum intCompare = CmpEnum.Equal)
        {
            string strValue1, strValue2, strReturn1, strReturn2;
            GetValue(cell, out strValue1, out strValue2, out strReturn1, out strReturn2);
            CellInfo cellInfo = cell.cellInfo;
            if (strReturn1 == null)
                strReturn1 = "";
            if (strReturn2 == null)
                strReturn2 = "";
            if (strReturn1 == "" && strReturn2 == "")
                return null;
            Dictionary<string, object> ConditionDic = new Dictionary<string, object> { 
            {"cellInfo",cellInfo},{"value1",strReturn1},{"value2",strReturn2}
            };
            return ConditionDic;
        }
        /// <summary>
        /// 获取单元格的条件
        /// </summary>
        /// <param name="sbWhere"></param>
        /// <param name="cell"></param>
        public static void GetCellWhere(StringBuilder sbWhere, HeadCell cell, CmpEnum intCompare = CmpEnum.Equal)
        {
            // Works from return values, not display text. Each fragment this produces starts with
            // " AND ", so sbWhere must already hold the leading part of the condition.
            string strValue1, strValue2, strReturn1, strReturn2;
            GetValue(cell, out strValue1, out strValue2, out strReturn1, out strReturn2);
            if (cell.cellInfo.RangeInput == "1")//范围输入
            {
                GetRangeCellWhere(sbWhere, cell, strReturn1, strReturn2);
            }
            else
            {//单输入
                GetOneCellWhere(sbWhere, cell, intCompare, strReturn1);
            }
        }

        /// <summary>
        /// 获取范围输入的条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="cell"></param>
        private static void GetRangeCellWhere(StringBuilder sb, HeadCell cell,
            string strValue1, string strValue2)
        {
            // A range may be open on one side: a blank bound is skipped, and only when both are
            // blank is nothing appended.
            CellInfo cellInfo = cell.cellInfo;
            if (string.IsNullOrWhiteSpace(strValue1) && (string.IsNullOrWhiteSpace(strValue2)))
                return;
            // When FieldName differs from EdtName, or IsCustomSql is "1", FieldName is treated as
            // a SQL template rather than a column name.
            if (cellInfo.FieldName != cellInfo.EdtName || cellInfo.IsCustomSql == "1")
            {//自定义的情况
                // Each bound is looked up separately in dicItemSql and appended as its own AND
                // clause, provided the mapped clause is not blank.
                if (cellInfo.RefType == CellRefType.Enum && cellInfo.IsCustomSql == "1")
                {
                    if (!string.IsNullOrWhiteSpace(strValue1) && cell.dicItemSql.Count > 0 && !string.IsNullOrWhiteSpace(cell.dicItemSql[strValue1]))
                        sb.Append(" AND " + cell.dicItemSql[strValue1]);
                    if (!string.IsNullOrWhiteSpace(strValue2) && cell.dicItemSql.Count > 0 && !string.IsNullOrWhiteSpace(cell.dicItemSql[strValue2]))
                        sb.Append(" AND " + cell.dicItemSql[strValue2]);
                }
                else
                {
                    // Example: template "amt between [###1] and [###2]" on a Number cell with 10
                    // and 20 gives " AND amt between 10 and 20". A blank bound replaces its
                    // placeholder with "", because SqlNumberValue and EscapeSqlValue pass empty
                    // input through. Quoting text values is left to the template.
                    sb.Append(" AND " + cellInfo.FieldName.Replace("[###1]", GetSqlValue(cellInfo, strValue1)).Replace("[###2]", GetSqlValue(cellInfo, strValue2)));
                }

            }
            else
            {
                // Plain column: number bounds are normalized and left unquoted, and other bounds
                // are escaped and quoted. For example, "iQty" with bounds "3" and "" gives " AND
                // iQty >= 3".
                if (cellInfo.RefType == CellRefType.Number)
                {
                    if (!string.IsNullOrWhiteSpace(strValue1))
                    {
                        sb.Append(" AND " + cellInfo.FieldName + " >= " + SqlNumberValue(strValue1) ?? "");
                    }
                    if (!string.IsNullOrWhiteSpace(strValue2))
                    {
                        sb.Append(" AND " + cellInfo.FieldName + " <= " + SqlNumberValue(strValue2) ?? "");
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(strValue1))
                    {
                        sb.Append(" AND " + cellInfo.FieldName + " >= '" + EscapeSqlValue(strValue1) + "'");
                    }
                    if (!string.IsNullOrWhiteSpace(strValue2))
                    {
                        sb.Append(" AND " + cellInfo.FieldName + " <= '" + EscapeSqlValue(strValue2) + "'");
                    }
                }


            }

        }


        /// <summary>
        /// 获取单个输入的条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="cell"></param>
        private static void GetOneCellWhere(StringBuilder sb, HeadCell cell, CmpEnum intCompare, string strValue)
        {
            CellInfo cellInfo = cell.cellInfo;
            string strOp = CovertCmpEnumToString(intCompare);
            // A blank value adds nothing, whatever intCompare is.
            if (string.IsNullOrWhiteSpace(strValue))
                return;
            if (cellInfo.EdtName != cellInfo.FieldName || cellInfo.IsCustomSql == "1")
            {//自定义的情况
                // An Enum cell uses its dicItemSql entry for the selected value. An Enum cell with
                // an empty dicItemSql falls through to the template branch below.
                if (cellInfo.RefType == CellRefType.Enum && cell.dicItemSql.Count > 0)
                {
                    string val = cell.dicItemSql[strValue].Trim();
                    if (!string.IsNullOrWhiteSpace(val))
                        sb.Append(" AND " + val);
                }
                else
                {
                    // Example: template "cCode in ([###])" with "a,b'c" gives " AND cCode in
                    // ('a','b''c')". Remove drops the trailing comma. Parts are not trimmed, so
                    // "a, b" yields the quoted item "' b'".
                    if (cellInfo.FieldType == "string")
                    {
                        string[] vals = strValue.Split(",".ToCharArray());
                        StringBuilder sbVal = new StringBuilder();
                        foreach (string str in vals)
                        {
                            sbVal.Append("'" + EscapeSqlValue(str) + "',");
                        }
                        sb.Append(" AND " + cellInfo.FieldName.Replace("[###]", sbVal.Remove(sbVal.Length - 1, 1).ToString()));
                    }
                    else
                    {
                        // Only whether Operator is empty matters. Its text is never inserted; the
                        // operator comes from intCompare.
                        if(cellInfo.Operator != "")
                        {
                            sb.Append(" AND " + cellInfo.FieldName.Replace("[###]", CovertCmpEnumToString(intCompare) + GetSqlValue(cellInfo, strValue)));
                        }
                        else sb.Append(" AND " + cellInfo.FieldName.Replace("[###]", GetSqlValue(cellInfo, strValue)));
                    }
                }

            }
            else
            {

                // Example: FieldName "iQty", GreaterEqual and "5" give " AND iQty >= 5". Like has
                // no operator of its own in CovertCmpEnumToString, so on a Number cell it compares
                // with " = ".
                if (cellInfo.RefType == CellRefType.Number)
                {
                    sb.Append(" AND " + cellInfo.FieldName + strOp + SqlNumberValue(strValue) ?? "");
                }
                else
                {
                    // Like is handled here because CovertCmpEnumToString has no Like case. A comma
                    // list becomes an OR group: "ab,cd" on column f gives " AND (f like '%ab%' OR
                    // f like '%cd%')".
                    if (intCompare == CmpEnum.Like)
                    {
                        if (strValue.Contains(","))
                        {
                            string[] vals = strValue.Split(",".ToCharArray());
                            sb.Append(" AND (");
                            for (int i = 0; i < vals.Length; i++)
                            {
                                if (i != 0)
                                {
                                    sb.Append(" OR ");
                                }
                                sb.Append(cellInfo.FieldName + " like '%" + EscapeSqlValue(vals[i]) + "%'");
                            }
                            sb.Append(")");
                        }
                        else
                        {
                            sb.Append(" AND " + cellInfo.FieldName + " like '%" + EscapeSqlValue(strValue) + "%'");
                        }
                    }
                    else
                    {
                        // Other comparisons quote the escaped value. Equal with a'b gives " AND f
                        // =  'a''b'".
                        sb.Append(" AND " + cellInfo.FieldName + strOp + " '" + EscapeSqlValue(strValue) + "'");
                    }

                }

            }

        }

        /// <summary>
        /// Doubling single quotes keeps the value inside its SQL string literal: a'b becomes a''b.
        /// null is passed back unchanged.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Blank input is returned unchanged. Otherwise the value is parsed first with the
        /// invariant culture, then with the current one, and written back in invariant form.
        /// NumberStyles.Float excludes thousands separators, so under a comma-decimal culture "1,5"
        /// becomes "1.5". decimal keeps its scale, so "12.50" stays "12.50". Unparsable text throws
        /// FormatException, and the WHERE builders do not catch it.
        /// </summary>
        private static string SqlNumberValue(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return value;
            decimal number;
            if (decimal.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || decimal.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            throw new FormatException("Invalid number: " + value);
        }

        /// <summary>
        /// Number values come back normalized and unquoted; all others are only escaped, so the
        /// surrounding quotes must come from the caller or the template.
        /// </summary>
        private static string GetSqlValue(CellInfo cellInfo, string value)
        {
            if (cellInfo.RefType == CellRefType.Number)
                return SqlNumberValue(value);
            return EscapeSqlValue(value);
        }

        /// <summary>
        /// Every operator is padded with spaces on both sides. Equal, Like and any value not listed
        /// here map to " = ".
        /// </summary>
        private static string CovertCmpEnumToString(CmpEnum intCompare)
        {
            string strOp;
            if (intCompare == CmpEnum.Greater)
            {
                strOp = " > ";
            }
            else if (intCompare == CmpEnum.Less)
            {
                strOp = " < ";
            }
            else if (intCompare == CmpEnum.GreaterEqual)
            {
                strOp = " >= ";
            }
            else if (intCompare == CmpEnum.LessEqual)
            {
                strOp = " <= ";
            }
            else if (intCompare == CmpEnum.NotEqual)
            {
                strOp = " <> ";
            }
            else
            {
                strOp = " = ";
            }
            return strOp;
        }
        public static string GetQueryUrl()
        {
            return OriUrl + "/common/query";
        }

        /// <summary>
        /// The parameter hides the static Path field, so the argument is used exactly as given, not
        /// combined with StartupPath. Any exception, such as an invalid path or denied access,
        /// returns null.
        /// </summary>
        public static DirectoryInfo FolderCreate(string Path)
        {
            try
            {
                if (!Directory.Exists(Path))
                    return Directory.CreateDirectory(Path);
                else
                    return new DirectoryInfo(Path);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// path must be a segment with backslashes on both ends, and fileName must have no
        /// extension. "\SelectFieldInfo\" and "x" give StartupPath\SelectFieldInfo\x.xml.
        /// WriteSchema embeds the column definitions that ReadXml needs. Exceptions from
        /// dt.WriteXml itself are not caught here.
        /// </summary>
        public static bool WriteXml(string fileName, string path, DataTable dt)
        {
            if (CreateCacheFile(fileName, path))
            {
                dt.WriteXml(StartupPath + path + fileName + ".xml", XmlWriteMode.WriteSchema);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// A missing file gives an empty, column-less table instead of an error. DataTable.ReadXml
        /// rebuilds the columns from the schema that WriteXml embeds.
        /// </summary>
        public static DataTable ReadXml(string fileName, string path)
        {
            DataTable dt = new DataTable();
            if (File.Exists(StartupPath + path + fileName + ".xml"))
            {
                dt.ReadXml(StartupPath + path + fileName + ".xml");
            }
            return dt;

        }
        /// <summary>
        /// Creates the folder and an empty file only when missing; an existing file is left as it
        /// is, and true is returned. On failure it shows a message box, which needs a UI context,
        /// and returns false, so WriteXml skips writing.
        /// </summary>
        private static bool CreateCacheFile(string fileName, string path)
        {
            try
            {
                fileName += ".xml";
                path = StartupPath + path;
                //判断是否已存在该文件夹
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                //判断上述文件是否存在
                if (File.Exists(path + fileName))
                {
                    return true;
                }
                //不存在则创建上述文件
                FileStream fs = File.Create(path + fileName);
                // The stream is closed at once so that the later dt.WriteXml call can open the
                // same file.
                fs.Close();
                return true;
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
                return false;
            }
        }
    }
}
