/*
 * Builds a select statement from the reference configuration node's fields, table and condition
 * attributes, and appends the caller's Condition with 'and' when it is not blank. It posts the SQL
 * as SqlStr to the common/query endpoint under OriUrl and returns the resulting table.
 */
using System.Collections.Generic;
using System.Data;

namespace SelsaRo.U8.OrderCenter.RefCtrl
{
    public partial class EBRefCtrl
    {
        /// <summary>
        /// 按参照配置（fields、table、condition）及外部条件Condition组成SQL，经 OriUrl/common/query 取数
        /// </summary>
        private DataTable GetDataFromDB()
        {
            string sql = "select " + mConfigXMLNode.Attributes["fields"].Value + " from " + mConfigXMLNode.Attributes["table"].Value
                + " where " + mConfigXMLNode.Attributes["condition"].Value;
            if (!string.IsNullOrWhiteSpace(Condition))
            {
                sql = sql + " and " + Condition;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("SqlStr", sql);
            return new Common().GetDT(OriUrl + "/common/query", dic, mConfigXMLNode, m_Helper);
        }
    }
}
