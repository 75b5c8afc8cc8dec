/*
 * Holds sensitive-column permissions keyed by data source and field, plus an admin flag.
 */
using System.Collections.Generic;

namespace SelsaRo.U8.OrderCenter.CommonCls.Model
{
    /// <summary>
    /// 敏感字段权限：colDic的键为"数据源.字段名"，值为登录返回sensDataAuths中的权限值
    /// </summary>
    public class AuthCol
    {
        public Dictionary<string, object> colDic { get; set; }
        public bool isAdmin { get; set; }
    }
}
