/*
 * TreeConvertList resets childrenItems and walks the array depth first, so each node is listed
 * before its descendants and right after its parent's earlier children.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 树形参照数据：把嵌套的children节点展开为带parent的列表，供TreeList按id/parent绑定
    /// </summary>
    public class TreeHelper
    {
        public List<TreeItem> childrenItems { get; set; }

        public class TreeItem
        {
            public string id { get; set; }
            public string parent { get; set; }
            public string code { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// treeJson为节点数组，节点含id、code、name及子节点children
        /// </summary>
        public void TreeConvertList(string treeJson)
        {
            childrenItems = new List<TreeItem>();
            // Top-level nodes get a null parent. For example, [{id:1, children:[{id:2}]}] yields
            // (1, null) and then (2, 1).
            AddNodes(JArray.Parse(treeJson), null);
        }

        private void AddNodes(JArray nodes, string parentId)
        {
            foreach (JToken node in nodes)
            {
                TreeItem item = new TreeItem();
                item.id = (string)node["id"];
                item.parent = parentId;
                item.code = (string)node["code"];
                item.name = (string)node["name"];
                childrenItems.Add(item);
                // A missing or non-array children value ends the branch. Ids are not checked for
                // duplicates, so two nodes with the same id both appear in the list.
                if (node["children"] is JArray)
                {
                    AddNodes((JArray)node["children"], item.id);
                }
            }
        }
    }
}
