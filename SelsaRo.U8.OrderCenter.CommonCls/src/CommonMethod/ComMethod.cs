/*
 * Dictionary helpers that always return a new dictionary and leave their inputs unchanged.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.CommonMethod
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public static class ComMethod
    {
        /// <summary>
        /// 复制字典，原字典之后的修改（如Clear）不影响副本
        /// </summary>
        public static Dictionary<string, string> DeepCopy(Dictionary<string, string> dic)
        {
            // The copy uses the default string comparer, not the source dictionary's comparer.
            // Since keys and values are immutable strings, this shallow copy is fully independent
            // of the original.
            return new Dictionary<string, string>(dic);
        }

        /// <summary>
        /// 合并两个字典，键相同时取第二个字典的值
        /// </summary>
        public static Dictionary<string, string> MergeDictionary(Dictionary<string, string> first, Dictionary<string, string> second)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(first);
            foreach (KeyValuePair<string, string> item in second)
            {
                // The indexer overwrites instead of throwing on a duplicate key. For example,
                // first {a:1, b:2} merged with second {b:3} gives {a:1, b:3}.
                result[item.Key] = item.Value;
            }
            return result;
        }
    }
}
