/*
 * Builds the toolbar's buttons from an XML file under ConfigFiles in the startup folder. It picks
 * the toolbar element for the form code and enum type, falling back to the form code's toolbar
 * that has no enum type. Each item becomes a button enabled by admin rights or the user's
 * authorization codes. Every button click is forwarded to ItemCommonClick. InitMenu builds all
 * items, while Init builds only those named in btnfilter.
 */
using DevExpress.XtraBars;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
namespace SelsaRo.U8.OrderCenter
{
    public partial class RibbonToolBar
    {
        /// <summary>
        /// 按功能菜单号cFormCode和枚举类型enumType生成工具栏按钮；
        /// 非管理员没有按钮权限编码时按钮不可用，配置为不显示的按钮隐藏。
        /// </summary>
        public void InitMenu()
        {
            BuildMenu(null);
        }

        /// <summary>
        /// 只生成btnfilter中列出的按钮（'a','b'形式）
        /// </summary>
        public void Init()
        {
            // A filter like "'Add', 'save'" becomes [add, save], and item names are lowercased
            // before the check, so matching ignores case. A null or empty filter gives a list
            // holding only "", so only items with an empty name pass.
            BuildMenu((btnfilter ?? "").ToLower().Split(',').Select(s => s.Trim().Trim('\'')).ToList());
        }

        private void BuildMenu(List<string> names)
        {
            // 按钮配置：ConfigFiles\SelsaRo.U8.OrderCenter.RibbonToolBarSet.xml
            string pathxml = System.Windows.Forms.Application.StartupPath + "\\ConfigFiles\\SelsaRo.U8.OrderCenter.RibbonToolBarSet.xml";
            // A missing file or a missing toolbar for the form code leaves the bar unchanged,
            // without an error.
            if (!File.Exists(pathxml))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(pathxml);
            // 先取该枚举类型的按钮，没有时取该菜单号的默认按钮
            XmlNode bar = doc.SelectSingleNode("/root/toolbar[@formcode=\"" + cFormCode + "\" and @enumtype=\"" + enumType + "\"]")
                ?? doc.SelectSingleNode("/root/toolbar[@formcode=\"" + cFormCode + "\" and not(@enumtype)]");
            if (bar == null)
            {
                return;
            }
            barMain.BeginInit();
            foreach (XmlElement node in bar.SelectNodes("item"))
            {
                string name = node.GetAttribute("name");
                if (names != null && !names.Contains(name.ToLower()))
                {
                    continue;
                }
                BarButtonItem item = new BarButtonItem(barMain, node.GetAttribute("caption"));
                item.Name = name;
                item.Id = barMain.GetNewItemId();
                string authCode = node.GetAttribute("authcode");
                // Enabled when the user is admin, the item has no authcode, or authCodes contains
                // the code; for a non-admin with null authCodes every coded item is disabled.
                item.Enabled = bAdmin || authCode == "" || (authCodes != null && authCodes.Contains(authCode));
                if (node.GetAttribute("visible") == "false")
                {
                    item.Visibility = BarItemVisibility.Never;
                }
                // 有修改按钮权限才能修改
                if (name == "modify")
                {
                    // bEnableModify follows the modify button's permission; if the built set has
                    // no modify item, it keeps its previous value.
                    bEnableModify = item.Enabled;
                }
                item.ItemClick += new ItemClickEventHandler(Item_ItemClick);
                barTop.LinksPersistInfo.Add(new LinkPersistInfo(item));
            }
            barMain.EndInit();
        }

        private void Item_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ItemCommonClick != null)
            {
                ItemCommonClick(sender, e);
            }
        }
    }
}
