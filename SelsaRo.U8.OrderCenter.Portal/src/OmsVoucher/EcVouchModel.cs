/*
 * Describes a voucher layout as a tree of plain objects: a root group holds a list of containers,
 * and each container holds a list of controls. Two trees are defined. EcVoucherEntity reaches
 * controls through one container level, ContainersItem0, while EcVoucherEntityBody goes through
 * two, ContainersItemBody and then ContainersItem1. Every group-like class carries the same eleven
 * scalar properties and differs only in the type of its child list. No type here has logic or
 * initializes its list, so an absent list stays null and must be checked before iterating.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.Portal.OmsVoucher
{
    /// <summary>
    /// Every property of ControlsItem is a string, including the i-prefixed and b-prefixed values.
    /// Numbers and yes/no values therefore arrive as text, and a caller that needs them as values
    /// must parse them and handle null or empty strings.
    /// </summary>
    public class ControlsItem
    {
        public string id { get; set; }

        public string cSubId { get; set; }

        public string iBillId { get; set; }

        public string cFieldName { get; set; }

        public string cName { get; set; }

        public string cCaption { get; set; }

        public string cShowCaption { get; set; }

        public string iBillEntityId { get; set; }

        public string iBillTplGroupId { get; set; }

        public string iTplId { get; set; }

        /// <summary>
        /// iOrder is a string here, so ordering by it is textual: "10" sorts before "9" unless the
        /// value is parsed to a number first.
        /// </summary>
        public string iOrder { get; set; }

        public string iMaxLength { get; set; }

        public string iFieldType { get; set; }

        public string bEnum { get; set; }

        public string cEnumString { get; set; }

        public string pubts { get; set; }

        public string isDeleted { get; set; }

        public string bMustSelect { get; set; }

        public string bHidden { get; set; }

        public string cRefType { get; set; }

        public string cRefId { get; set; }

        public string cRefRetId { get; set; }

        public string cDataRule { get; set; }

        public string iFunctionType { get; set; }

        public string bSplit { get; set; }

        public string bExtend { get; set; }

        public string iNumPoint { get; set; }

        public string bCanModify { get; set; }

        public string cSourceType { get; set; }

        public string iMaxShowLen { get; set; }

        public string cMemo { get; set; }

        public string iColWidth { get; set; }

        public string cSumType { get; set; }

        public string iAlign { get; set; }

        public string bNeedSum { get; set; }

        public string bShowIt { get; set; }

        public string bFixed { get; set; }

        public string bFilter { get; set; }

        public string cDefaultValue { get; set; }

        public string cFormatData { get; set; }

        public string cUserId { get; set; }

        public string iTabIndex { get; set; }

        public string bIsNull { get; set; }

        public string bPrintCaption { get; set; }

        public string bJointQuery { get; set; }

        public string bPrintUpCase { get; set; }

        public string bSelfDefine { get; set; }

        public string cSelfDefineType { get; set; }

        public string cDataSourceName { get; set; }

        public string cOrder { get; set; }

        public string bCheck { get; set; }

        public string cControlType { get; set; }

        public string cEnumType { get; set; }

        public string refReturn { get; set; }

        public string bShowInRowAuth { get; set; }

        public string iRowAuthBillId { get; set; }

        public string cStyle { get; set; }

        public string bRowAuthControlled { get; set; }

        public string bVmExclude { get; set; }

        public string bRowAuthDim { get; set; }

        public string sysid { get; set; }

        public string tenant_id { get; set; }

        public string isprint { get; set; }

        public string multiple { get; set; }

        public string isshoprelated { get; set; }

        public string depends { get; set; }

        public string iSystem { get; set; }

        public string auth_level { get; set; }

        public string cDefineName { get; set; }
    }

    /// <summary>
    /// ContainersItem1 is the innermost group of the body tree and the one that holds controls.
    /// </summary>
    public class ContainersItem1
    {
        public int groupId { get; set; }

        /// <summary>
        /// parentId is only a number; nothing here checks it against the enclosing group's groupId,
        /// since nesting is expressed by the child lists alone.
        /// </summary>
        public int parentId { get; set; }

        public string cName { get; set; }

        public int iOrder { get; set; }

        public string bMain { get; set; }

        public string cCode { get; set; }

        public string cDataSourceName { get; set; }

        public string cControlType { get; set; }

        public string cGroupCode { get; set; }

        public string cAlign { get; set; }

        /// <summary>
        /// iCols reads 0 when not supplied, and nothing here keeps it positive, so code dividing by
        /// it must guard against 0.
        /// </summary>
        public int iCols { get; set; }

        public List<ControlsItem> controls { get; set; }
    }

    /// <summary>
    /// ContainersItemBody is the middle level of the body tree: it holds ContainersItem1 groups,
    /// not controls.
    /// </summary>
    public class ContainersItemBody
    {
        public int groupId { get; set; }

        public int parentId { get; set; }

        public string cName { get; set; }

        public int iOrder { get; set; }

        public string bMain { get; set; }

        public string cCode { get; set; }

        public string cDataSourceName { get; set; }

        public string cControlType { get; set; }

        public string cGroupCode { get; set; }

        public string cAlign { get; set; }

        public int iCols { get; set; }

        /// <summary>
        /// Each entry here is itself a container, so controls sit one list deeper than in the
        /// EcVoucherEntity tree.
        /// </summary>
        public List<ContainersItem1> containers { get; set; }
    }

    /// <summary>
    /// EcVoucherEntityBody is the root of the three-level tree: root, then ContainersItemBody, then
    /// ContainersItem1, then controls.
    /// </summary>
    public class EcVoucherEntityBody
    {
        public int groupId { get; set; }

        public int parentId { get; set; }

        public string cName { get; set; }

        public int iOrder { get; set; }

        public string bMain { get; set; }

        public string cCode { get; set; }

        public string cDataSourceName { get; set; }

        public string cControlType { get; set; }

        public string cGroupCode { get; set; }

        public string cAlign { get; set; }

        public int iCols { get; set; }

        public List<ContainersItemBody> containers { get; set; }
    }

    /// <summary>
    /// ContainersItem0 has the same members as ContainersItem1 but sits in the EcVoucherEntity tree
    /// directly under the root.
    /// </summary>
    public class ContainersItem0
    {
        public int groupId { get; set; }

        public int parentId { get; set; }

        public string cName { get; set; }

        public int iOrder { get; set; }

        public string bMain { get; set; }

        public string cCode { get; set; }

        public string cDataSourceName { get; set; }

        public string cControlType { get; set; }

        public string cGroupCode { get; set; }

        public string cAlign { get; set; }

        public int iCols { get; set; }

        public List<ControlsItem> controls { get; set; }
    }

    /// <summary>
    /// EcVoucherEntity is the root of the two-level tree: root, then ContainersItem0, then
    /// controls.
    /// </summary>
    public class EcVoucherEntity
    {
        public int groupId { get; set; }

        public int parentId { get; set; }

        public string cName { get; set; }

        public int iOrder { get; set; }

        public string bMain { get; set; }

        public string cCode { get; set; }

        public string cDataSourceName { get; set; }

        public string cControlType { get; set; }

        public string cGroupCode { get; set; }

        public string cAlign { get; set; }

        public int iCols { get; set; }

        public List<ContainersItem0> containers { get; set; }
    }
}
