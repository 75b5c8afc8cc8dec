/*
 * Static reference settings shared across the process. IsPopBill is a settable flag, ReturnReflist
 * rereads the config file on every call, and GetHeadDataReflist returns two fixed reference ids.
 */
using System.Collections.Generic;
using System.Xml;

namespace SelsaRo.U8.OrderCenter.CommonCls.Config
{
    /// <summary>
    /// 参照配置
    /// </summary>
    public static class RefConfig
    {
        /// <summary>
        /// 是否从单据弹出（转单）
        /// </summary>
        public static bool IsPopBill { get; set; }

        /// <summary>
        /// 本地配置的参照：ConfigFiles\SelsaRo.U8.OrderCenter.RefCtrlSet.xml 中各filter的refid，
        /// 这些参照的字段、表及返回字段取自该配置
        /// </summary>
        public static List<string> ReturnReflist()
        {
            List<string> refIds = new List<string>();
            string pathxml = System.Windows.Forms.Application.StartupPath + "\\ConfigFiles\\SelsaRo.U8.OrderCenter.RefCtrlSet.xml";
            // A missing file gives an empty list instead of an error, but a file that exists and
            // isn't valid XML makes Load throw.
            if (!System.IO.File.Exists(pathxml))
            {
                return refIds;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(pathxml);
            // The XPath selects only filter elements that have a refid attribute, so the attribute
            // lookup below always finds it. Duplicate refids are kept.
            foreach (XmlNode node in doc.SelectNodes("/root/filters/filter[@refid]"))
            {
                refIds.Add(node.Attributes["refid"].Value);
            }
            return refIds;
        }

        /// <summary>
        /// 按表头数据过滤的参照：仓库按表头店铺，业务员按表头部门
        /// </summary>
        public static List<string> GetHeadDataReflist()
        {
            // A new list is built on every call, so callers can change it without affecting later
            // calls.
            return new List<string>() { "aa_warehouseref", "ucf-staff-center.bd_staff_outer_ref" };
        }
    }
}
