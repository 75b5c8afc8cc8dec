/*
 * Describes voucher entities as flat field lists. EcVouchModelTrade, EcVouchModelOrder and
 * EcVouchModelOperation each carry entity-level settings plus a List<FieldsItem>, with no nested
 * containers. EcVouchModelOrder and EcVouchModelOperation have identical members, while
 * EcVouchModelTrade lacks cForeignKey, cParentCode and childrenField. None of the types has logic
 * or initializes its list, so a missing fields list is null.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.OmsVoucher
{
    /// <summary>
    /// Unlike ControlsItem, FieldsItem types ids, lengths, widths and order as int, so they can't
    /// hold null or text and read 0 when absent. Most b-prefixed values stay strings, but
    /// bVmExclude is an int here.
    /// </summary>
    public class FieldsItem
    {
        public string cFieldName { get; set; }

        public string cItemName { get; set; }

        public string cCaption { get; set; }

        public string cShowCaption { get; set; }


        public int iBillEntityId { get; set; }

        public int iBillTplGroupId { get; set; }

        public string cFormatData { get; set; }

        public int iTplId { get; set; }

        public int iMaxLength { get; set; }

        public int iFieldType { get; set; }

        public string bEnum { get; set; }

        public string cEnumString { get; set; }

        public string cEnumType { get; set; }

        public string bMustSelect { get; set; }

        public string bHidden { get; set; }

        public string cRefType { get; set; }

        public string cRefRetId { get; set; }

        public string bSplit { get; set; }

        public string bExtend { get; set; }

        public string bCanModify { get; set; }

        public int iMaxShowLen { get; set; }

        public int iColWidth { get; set; }

        public string bNeedSum { get; set; }

        public string bShowIt { get; set; }

        public string bFilter { get; set; }

        public string bIsNull { get; set; }

        public string bPrintCaption { get; set; }

        public string bJointQuery { get; set; }

        public string bPrintUpCase { get; set; }

        public string bSelfDefine { get; set; }

        public string cTplGroupName { get; set; }

        public string bMain { get; set; }

        public string cDataSourceName { get; set; }

        public string cControlType { get; set; }

        public int bVmExclude { get; set; }

        public int iOrder { get; set; }

        public string isshoprelated { get; set; }

        public int iSystem { get; set; }

        /// <summary>
        /// authLevel is spelled differently from auth_level in ControlsItem, so the two don't match
        /// when mapped by property name.
        /// </summary>
        public int authLevel { get; set; }
    }

    public class EcVouchModelTrade
    {
        public string cCode { get; set; }

        public string cEntityName { get; set; }

        public string cType { get; set; }

        public string bIsNull { get; set; }

        public string cDataSourceName { get; set; }

        public string cPrimaryKey { get; set; }

        public int iBillEntityId { get; set; }

        public string bMain { get; set; }

        public string cControlType { get; set; }

        public List<FieldsItem> fields { get; set; }
    }

    public class EcVouchModelOrder
    {
        public string cCode { get; set; }

        public string cEntityName { get; set; }

        public string cType { get; set; }

        public string bIsNull { get; set; }

        public string cDataSourceName { get; set; }

        public string cPrimaryKey { get; set; }

        public string cForeignKey { get; set; }

        public int iBillEntityId { get; set; }

        public string bMain { get; set; }

        public string cParentCode { get; set; }

        public string cControlType { get; set; }

        /// <summary>
        /// childrenField is a string, not a list; this class holds no child entities of its own,
        /// only the fields list.
        /// </summary>
        public string childrenField { get; set; }

        public List<FieldsItem> fields { get; set; }
    }

    /// <summary>
    /// EcVouchModelOperation has the same members as EcVouchModelOrder; the two differ only in type
    /// name.
    /// </summary>
    public class EcVouchModelOperation
    {
        public string cCode { get; set; }

        public string cEntityName { get; set; }

        public string cType { get; set; }

        public string bIsNull { get; set; }

        public string cDataSourceName { get; set; }

        public string cPrimaryKey { get; set; }

        public string cForeignKey { get; set; }

        public int iBillEntityId { get; set; }

        public string bMain { get; set; }

        public string cParentCode { get; set; }

        public string cControlType { get; set; }

        public string childrenField { get; set; }

        public List<FieldsItem> fields { get; set; }
    }
}
