/*
 * Builds an edit flag for each of four card types. Admins get all four; other users get only the
 * types whose code appears in authCodes.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 卡片编辑权限：键为卡片类型名称，值为是否可编辑
    /// </summary>
    public class AuthCardEdit
    {
        //卡片类型及其编辑权限码（复核、财审、打印、发货）
        private static readonly Dictionary<string, string> cardAuthCodes = new Dictionary<string, string>
        {
            { "cReview", "ECORDER0120" },
            { "fReview", "ECORDER0230" },
            { "printVoucher", "ECORDER0320" },
            { "sendVoucher", "ECORDER0720" }
        };

        public Dictionary<string, bool> CardAndAuthEdit { get; set; }

        public AuthCardEdit(List<string> authCodes, bool bAdmin)
        {
            CardAndAuthEdit = new Dictionary<string, bool>();
            foreach (KeyValuePair<string, string> item in cardAuthCodes)
            {
                // A null authCodes counts as no codes. For example, a non-admin holding only
                // ECORDER0230 gets fReview true and the other three false.
                CardAndAuthEdit.Add(item.Key, bAdmin || (authCodes != null && authCodes.Contains(item.Value)));
            }
        }
    }
}
