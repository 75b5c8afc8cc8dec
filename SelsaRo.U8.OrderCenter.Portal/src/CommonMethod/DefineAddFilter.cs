/*
 * Keeps the local filter configuration files in step with the user-defined fields of the
 * order-audit list. AddCtrToXml loads the field rows from a local XML cache, filling that cache
 * from the server the first time. FilterXmlHandle then rewrites one item node per "define" field
 * in FltItemSet.xml, with attributes chosen by control type. NeenAddOfCard adds a matching
 * advanced-query entry to six filters in FltCtrlSet.xml. The three add methods separately toggle
 * fixed checkbox items in FltCtrlSet.xml. Each write deletes the existing node before creating it,
 * so a rerun replaces an entry instead of adding another one beside it.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CommonMethod
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using SelsaRo.U8.OrderCenter.CommonCls.CommonMethod;
    using SelsaRo.U8.OrderCenter.Portal.OmsBill;
    using SelsaRo.U8.OrderCenter.Portal.OmsFilter;

    public class DefineAddFilter
    {
        /// <summary>
        /// Loads the user-defined field rows and applies them to both filter XML files; any
        /// exception is logged and swallowed, so callers never see a failure.
        /// </summary>
        public void AddCtrToXml()
        {
            try
            {
                #region 读取自定义过滤条件，本地没有时从服务端获取并保存
                System.Data.DataTable tb = new System.Data.DataTable();
                // The cached table is read from the SelectFieldInfo folder under the key
                // ec_tradeorderlist_auditfilterDt; the write below uses the same key and folder,
                // so the next run finds it.
                tb = CardFormFunc.ReadXml("ec_tradeorderlist_auditfilterDt", "\\SelectFieldInfo\\");
                // An empty cache table means the fields were never fetched. The view model
                // supplies the grid filter id, which selects the filter definition that is
                // converted and saved locally.
                if (tb.Rows.Count == 0)
                {
                    string gridFilterId = string.Empty;
                    string str = PubFuncYH.OmsGetViewAndModelRetrunJson("ec_tradeorderlist_audit");
                    OmsListCloum omsTestListCloum = new OmsListCloum(str);
                    gridFilterId = omsTestListCloum.GetGFilterId();//取得自定义过滤ID.

                    FilterDataHandle filterDateHandle = new FilterDataHandle(PubFuncYH.GetFilterInfo("ec_tradeorderlist_audit", gridFilterId));
                    tb = filterDateHandle.GetSoulutionComData();
                    CardFormFunc.WriteXml("ec_tradeorderlist_auditfilterDt", "\\SelectFieldInfo\\", tb);
                }
                #endregion

                // Runs for both a cached and a freshly fetched table.
                FilterXmlHandle(tb);//处理自定义过滤条件
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace is not written.
                WriteLogMsg.Write("添加自定义过滤条件出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds FltItemSet.xml entries from the rows. One try wraps the whole loop, so an
        /// exception on one row stops every row after it and is only logged.
        /// </summary>
        private void FilterXmlHandle(DataTable dtHeadTml)
        {
            try
            {
                // Null or empty input leaves both XML files untouched.
                if (dtHeadTml == null || dtHeadTml.Rows.Count == 0) return;
                // The path is built from the executable's folder, so the file read and written is
                // the one beside the installed program.
                string strXmlFilter = Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltItemSet.xml";
                foreach (DataRow dr in dtHeadTml.Rows)
                {
                    // Only rows whose itemName contains "define" are treated as custom fields; a
                    // DBNull name converts to an empty string and is skipped here as well.
                    if (dr["itemName"] == null || !dr["itemName"].ToString().Contains("define"))//自定义项item 只处理包含define的数据
                        continue;

                    #region 先删除
                    // The old node is removed before the ctrlType check, so when the table has no
                    // ctrlType column the node is only deleted, not recreated.
                    XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilter, "/root/filter/items/item[@name=\"" + dr["itemName"] + "\"]");
                    #endregion
                    // A DBNull ctrlType passes this test, and because its string is empty it falls
                    // through to the plain-text branch.
                    if (dtHeadTml.Columns.Contains("ctrlType") && dr["ctrlType"] != null)
                    {
                        #region 日期类型
                        // Date fields use reftype 2, rangeinput 1 and the descvalue
                        // WeekBefore[####]Today; every other branch uses rangeinput 0 and [####].
                        if (dr["ctrlType"].ToString().ToLower() == "datepicker")
                        {
                            Dictionary<string, string> dt = new Dictionary<string, string>();
                            dt.Add("name", dr["itemName"].ToString());
                            dt.Add("caption", dr["cShowCaption"].ToString());
                            dt.Add("fieldname", dr["itemName"].ToString());
                            dt.Add("reftype", "2");
                            dt.Add("refid", "");
                            dt.Add("pointbit", "-1");
                            dt.Add("fieldclass", "");
                            dt.Add("iscommon", "1");
                            dt.Add("mustinput", "0");
                            dt.Add("rangeinput", "1");
                            dt.Add("multselect", "0");
                            dt.Add("ispara", "0");
                            dt.Add("descvalue", "WeekBefore[####]Today");
                            dt.Add("commoncaption", "");
                            dt.Add("defaultvalue", "");
                            dt.Add("returnfield", "");
                            dt.Add("iscustomsql", "0");
                            dt.Add("isfacilitycondition", "1");
                            dt.Add("format", "yyyy-MM-dd");
                            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilter, "/root/filter/items", "item", "", dt);
                        }
                        #endregion
                        else if (dr["ctrlType"].ToString().ToLower() == "select")
                        {
                            #region 枚举
                            // Enumerations use reftype 4. The item node must be created before the
                            // enum child below, because that child is attached to it by matching
                            // its name attribute.
                            Dictionary<string, string> dt = new Dictionary<string, string>();
                            dt.Add("name", dr["itemName"].ToString());
                            dt.Add("caption", dr["cShowCaption"].ToString());
                            dt.Add("fieldname", dr["itemName"].ToString());
                            dt.Add("reftype", "4");
                            dt.Add("refid", "");
                            dt.Add("pointbit", "-1");
                            dt.Add("fieldclass", "");
                            dt.Add("iscommon", "1");
                            dt.Add("mustinput", "0");
                            dt.Add("rangeinput", "0");
                            dt.Add("multselect", "0");
                            dt.Add("ispara", "0");
                            dt.Add("descvalue", "[####]");
                            dt.Add("commoncaption", "");
                            dt.Add("defaultvalue", "");
                            dt.Add("returnfield", "");
                            dt.Add("iscustomsql", "0");
                            dt.Add("isfacilitycondition", "1");
                            dt.Add("format", "yyyy-MM-dd");
                            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilter, "/root/filter/items", "item", "", dt);

                            // enumArray is parsed by FilterDataHandle into a table whose rows
                            // carry a value column.
                            string enmustr = dr["enumArray"].ToString();
                            DataTable tbenm = FilterDataHandle.GetEnumArryData(enmustr);
                            string res = string.Empty;

                            if (tbenm != null && tbenm.Rows.Count > 0)
                            {
                                foreach (DataRow dritme in tbenm.Rows)
                                {
                                    // Each value is prefixed with {#}, then the whole list is
                                    // repeated after {##}. For values A and B the result is
                                    // {#}A{#}B{##}{#}A{#}B; with no values it is just {##}.
                                    res += "{#}" + dritme["value"].ToString();
                                }
                            }
                            res += "{##}" + res;
                            // The enum node is created under the item just added, located by its
                            // name attribute, with res as its content.
                            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilter, "/root/filter/items/item[@name =\"" + dr["itemName"].ToString() + "\"]", "enum", res, "enumtype", "");
                            #endregion
                        }
                        else if (dr["ctrlType"].ToString().ToLower() == "refer")
                        {
                            #region 用户参照
                            // References use reftype 11 and take refid from cRefType; this is the
                            // only branch with a non-empty refid.
                            Dictionary<string, string> dt = new Dictionary<string, string>();
                            dt.Add("name", dr["itemName"].ToString());
                            dt.Add("caption", dr["cShowCaption"].ToString());
                            dt.Add("fieldname", dr["itemName"].ToString());
                            dt.Add("reftype", "11");
                            dt.Add("refid", dr["cRefType"].ToString());
                            dt.Add("pointbit", "-1");
                            dt.Add("fieldclass", "");
                            dt.Add("iscommon", "1");
                            dt.Add("mustinput", "0");
                            dt.Add("rangeinput", "0");
                            dt.Add("multselect", "0");
                            dt.Add("ispara", "0");
                            dt.Add("descvalue", "[####]");
                            dt.Add("commoncaption", "");
                            dt.Add("defaultvalue", "");
                            dt.Add("returnfield", "");
                            dt.Add("iscustomsql", "0");
                            dt.Add("isfacilitycondition", "1");
                            dt.Add("format", "yyyy-MM-dd");
                            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilter, "/root/filter/items", "item", "", dt);
                            #endregion
                        }
                        else
                        {
                            #region 普通文本类型
                            // Any other control type becomes a plain text field with reftype 0;
                            // this is the only branch that sets returnfield, to tid.
                            Dictionary<string, string> dt = new Dictionary<string, string>();
                            dt.Add("name", dr["itemName"].ToString());
                            dt.Add("caption", dr["cShowCaption"].ToString());
                            dt.Add("fieldname", dr["itemName"].ToString());
                            dt.Add("reftype", "0");
                            dt.Add("refid", "");
                            dt.Add("pointbit", "-1");
                            dt.Add("fieldclass", "");
                            dt.Add("iscommon", "1");
                            dt.Add("mustinput", "0");
                            dt.Add("rangeinput", "0");
                            dt.Add("multselect", "0");
                            dt.Add("ispara", "0");
                            dt.Add("descvalue", "[####]");
                            dt.Add("commoncaption", "");
                            dt.Add("defaultvalue", "");
                            dt.Add("returnfield", "tid");
                            dt.Add("iscustomsql", "0");
                            dt.Add("isfacilitycondition", "1");
                            dt.Add("format", "yyyy-MM-dd");
                            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilter, "/root/filter/items", "item", "", dt);
                            #endregion
                        }
                        // Advanced-query entries are added only for rows that reached one of the
                        // type branches above.
                        NeenAddOfCard(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write("处理自定义项出现异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Adds the field as an advitem carrying only name and caption to the UnApprovedDoc,
        /// UnFinApprovedDoc, PrintDoc, UnShippedDoc, ShippedDoc and AllDoc filters, deleting each
        /// filter's old entry first.
        /// </summary>
        private void NeenAddOfCard(DataRow dr)
        {
            string strXmlFilterCard = Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";
            #region 高级查询
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/advitem[@name=\"" + dr["itemName"].ToString() + "\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnFinApprovedDoc\"]/items/advitem[@name=\"" + dr["itemName"].ToString() + "\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"PrintDoc\"]/items/advitem[@name=\"" + dr["itemName"].ToString() + "\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnShippedDoc\"]/items/advitem[@name=\"" + dr["itemName"].ToString() + "\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"ShippedDoc\"]/items/advitem[@name=\"" + dr["itemName"].ToString() + "\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items/advitem[@name=\"" + dr["itemName"].ToString() + "\"]");
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("name", dr["itemName"].ToString());
            dict.Add("caption", dr["cShowCaption"].ToString());
            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items", "advitem", "", dict);
            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnFinApprovedDoc\"]/items", "advitem", "", dict);
            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"PrintDoc\"]/items", "advitem", "", dict);
            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnShippedDoc\"]/items", "advitem", "", dict);
            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"ShippedDoc\"]/items", "advitem", "", dict);
            XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items", "advitem", "", dict);
            #endregion
        }
        /// <summary>
        /// The item is removed from UnApprovedDoc and AllDoc and re-added only when isShow is
        /// false, so passing true leaves the checkbox out and passing false puts it in.
        /// </summary>
        public void addIsNotShowEcShipTradeUnShipStatusCheck(bool isShow)
        {
            string strXmlFilterCard = Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";

            #region 高级查询
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items/item[@name=\"isNotShowEcShipTradeUnShipStatus\"]");
            if (!isShow)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("name", "isNotShowEcShipTradeUnShipStatus");
                dict.Add("caption", "包含菜鸟未审");
                XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items", "item", "", dict);
                XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items", "item", "", dict);
            }
            #endregion
        }
        /// <summary>
        /// Adds the lock checkbox when isShow is true. The entry is named isLocknew under
        /// UnApprovedDoc and isLocknewAll under AllDoc; the deletions use the same per-filter
        /// names, so each run replaces the entry.
        /// </summary>
        public void addTradeLock(bool isShow)
        {
            string strXmlFilterCard = Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";

            #region 高级查询
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/item[@name=\"isLocknew\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items/item[@name=\"isLocknewAll\"]");
            if (isShow)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("name", "isLocknew");
                dict.Add("caption", "已锁定");
                XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items", "item", "", dict);

                Dictionary<string, string> dictAll = new Dictionary<string, string>();
                dictAll.Add("name", "isLocknewAll");
                dictAll.Add("caption", "已锁定");
                XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items", "item", "", dictAll);
            }
            #endregion
        }
        /// <summary>
        /// Same delete-then-add pattern with the name LockType in both filters; only the caption
        /// differs, 业务锁定 in UnApprovedDoc and 已锁定 in AllDoc.
        /// </summary>
        public void addTradeBusinessLock(bool isShow)
        {
            string strXmlFilterCard = Application.StartupPath + @"\ConfigFiles\SelsaRo.U8.OrderCenter.FltCtrlSet.xml";

            #region 高级查询
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items/item[@name=\"LockType\"]");
            XMLNewHelper.DeleteXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items/item[@name=\"LockType\"]");
            if (isShow)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("name", "LockType");
                dict.Add("caption", "业务锁定");
                XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"UnApprovedDoc\"]/items", "item", "", dict);
                Dictionary<string, string> dictAll = new Dictionary<string, string>();
                dictAll.Add("name", "LockType");
                dictAll.Add("caption", "已锁定");
                XMLNewHelper.CreateXmlNodeByXPath(strXmlFilterCard, "/root/filter[@filterid =\"AllDoc\"]/items", "item", "", dictAll);
            }
            #endregion
        }
    }
}
