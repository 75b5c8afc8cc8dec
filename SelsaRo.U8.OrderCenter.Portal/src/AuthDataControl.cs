/*
 * Makes template fields read-only for users who are not admins. The column rights come from
 * HttpHelper.AuthColInfo. Each row of the template describes one field. When the rights dictionary
 * maps a field's key to "1", that row's canmodify is set to "false". The table is changed in place
 * and the same instance is returned.
 */
using System;
using System.Linq;
using SelsaRo.U8.OrderCenter.CommonCls.Model;
using SelsaRo.U8.OrderCenter.HttpHelper;
using System.Windows.Forms;
using System.Data;

namespace SelsaRo.U8.OrderCenter.Portal
{
    public class AuthDataControl
    {
        /// <summary>
        /// 处理数据权限
        /// </summary>
        /// <param name="dtHeadTemplate"></param>
        /// <returns></returns>
        public static DataTable AuthColHandle(DataTable dtHeadTemplate)
        {
            // authCol is read once from a static shared by the HttpHelper layer, so it must be
            // loaded before this runs.
            SelsaRo.U8.OrderCenter.CommonCls.Model.AuthCol authCol = HttpHelper.HttpHelper.AuthColInfo;
            string strDataSourceName = "cDataSourceName";
            // An empty template, or one without cDataSourceName, skips all rights handling and
            // comes back untouched.
            if (dtHeadTemplate.Rows.Count > 0 && dtHeadTemplate.Columns.Contains(strDataSourceName))
            {
                if (dtHeadTemplate.Rows[0][strDataSourceName] != null)
                {
                    strDataSourceName = dtHeadTemplate.Rows[0][strDataSourceName].ToString();
                }
                // The key looked up is this fixed prefix, a dot and the row's fieldname, e.g.
                // fieldname "buyer" gives "ec.ec_tradeorder.TradeOrder.buyer".
                strDataSourceName = "ec.ec_tradeorder.TradeOrder";
                // Admins and users with no rights dictionary keep every field editable.
                if (!authCol.isAdmin && authCol.colDic != null)
                {
                    for (int k = 0; k < dtHeadTemplate.Rows.Count; k++)
                    {
                        if (dtHeadTemplate.Rows[k]["fieldname"] == null)
                        {
                            continue;
                        }
                        if (authCol.colDic.ContainsKey(strDataSourceName + "." + dtHeadTemplate.Rows[k]["fieldname"].ToString()))
                        {
                            if (authCol.colDic[strDataSourceName + "." + dtHeadTemplate.Rows[k]["fieldname"].ToString()] != null
                                && authCol.colDic[strDataSourceName + "." + dtHeadTemplate.Rows[k]["fieldname"].ToString()].ToString() == "1")
                            {
                                // Only the value "1" locks a field; any other value, or a missing
                                // key, leaves canmodify as the template had it.
                                dtHeadTemplate.Rows[k]["canmodify"] = "false";
                            }
                        }
                    }
                }
            }
            return dtHeadTemplate;
        }
    }
}
